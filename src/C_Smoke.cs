/*
 * Plays a one-shot smoke effect: RunEffect shows the sprite and sets the inherited Run flag, and
 * each Update advances AnimProgress, fades this sprite and all particles by one alpha curve, moves
 * and scales the particles, and spawns more while AnimProgress is below 1. Particles are child
 * GameObjects kept in Particles and destroyed with their materials when they pass y 20 or when the
 * run ends at AnimProgress 2.3.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Smoke : C_FadeEffect
{
	public struct CustomSpriteParticle
	{
		public GameObject ParticleObject;
		public Vector2 Velocity;
		public float Scale;
		public float Angle;
	}
	
	public Sprite ParticleSprite;
	
	List<CustomSpriteParticle> Particles = new List<CustomSpriteParticle>();
	
	public int Frequence;
	public float MinScale;
	public float MaxScale;
	public Vector2 MinVelocity;
	public Vector2 MaxVelocity;
	public float MinAngle;
	public float MaxAngle;
	
	// Use this for initialization
	void Start () 
	{
		GetComponent<SpriteRenderer>().enabled = false;
		Color color = GetComponent<SpriteRenderer>().color;
		color.a = 0;
		GetComponent<SpriteRenderer>().color = color;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!Run)
			return;
		
		// AnimProgress reaches 1 after 0.8 s and the 2.3 cutoff after about 1.84 s.
		float FrameRateChanger = Time.deltaTime / 0.8f;
		
		AnimProgress += FrameRateChanger;
		if (AnimProgress > 2.3f)
		{
			GetComponent<SpriteRenderer>().enabled = false;
			AnimProgress = 0;
			Run = false;
			
			for (int i = 0; i < Particles.Count; i++)
			{
				// Reading .material gave each particle its own material instance, so that instance
				// is destroyed along with the object.
				Destroy(Particles[i].ParticleObject.GetComponent<SpriteRenderer>().material);
				Destroy(Particles[i].ParticleObject);
			}
			Particles.Clear();
			
			return;
		}
		
		// Prog rises to 1, falls back to 0 at AnimProgress 2 and stays clamped at 0 until 2.3;
		// alpha is its square, e.g. AnimProgress 1.5 gives Prog 0.5 and alpha 0.25.
		float Prog = AnimProgress;
		if (AnimProgress > 1.0f)
			Prog = 2.0f - AnimProgress;
		
		if (Prog < 0)
			Prog = 0;
		
		Color Col = GetComponent<SpriteRenderer>().color;
		Col.a = Mathf.Pow(Prog, 2.0f);
		GetComponent<SpriteRenderer>().color = Col;
		
		
		for (int i = 0; i < Particles.Count; i++)
		{
			Particles[i].ParticleObject.transform.position += (Vector3) Particles[i].Velocity;
			Particles[i].ParticleObject.GetComponent<SpriteRenderer>().color = Col;
			Particles[i].ParticleObject.transform.Rotate(new Vector3(0, 0, Particles[i].Angle));
			
			float ParticleScale = Mathf.Pow(Prog + 0.3f, 1) * Particles[i].Scale;
			
			Particles[i].ParticleObject.transform.localScale = new Vector3(ParticleScale, ParticleScale, 1);
		}
		
		// Runs backwards so RemoveAt cannot shift an unvisited particle into the current index.
		for (int i = Particles.Count - 1; i >= 0; i--)
		{
			if (Particles[i].ParticleObject.transform.position.y > 20)
			{
				Destroy(Particles[i].ParticleObject.GetComponent<SpriteRenderer>().material);
				Destroy(Particles[i].ParticleObject);
				Particles.RemoveAt(i);
			}
		}

		// Equals AnimProgress × (2 − AnimProgress); at 0.5 it is 0.75, so Frequence 4 spawns 3
		// particles that frame.
		float FreqenceProg = (AnimProgress - 1) * (1 - AnimProgress) + 1;
		if (AnimProgress < 1)
		{
			for (int i = 0; i < Frequence * FreqenceProg; i++)
			{
				Vector2 vel = Vector2.zero;
				vel.x = Random.Range(MinVelocity.x, MaxVelocity.x);
				vel.y = Random.Range(MinVelocity.y, MaxVelocity.y);

				// Scale grows with the vertical distance from this object: PosY −20 doubles it, 0
				// leaves it unchanged, 16 gives 1.8×.
				float PosY = Random.Range(-20.0f, 16.0f);

				Particles.Add(GenerateParticle(new Vector3(Random.Range(-11.0f, 11.0f), transform.position.y + PosY, -5), Random.Range(MinScale, MaxScale) * (Mathf.Abs(PosY / 20.0f) + 1), vel));
			}
		}
	}

	public override void RunEffect()
	{
		GetComponent<SpriteRenderer>().enabled = true;
		
		AnimProgress = 0;
		
		Run = true;
	}

	CustomSpriteParticle GenerateParticle(Vector3 position, float scale, Vector2 velocity)
	{
		GameObject Particle = new GameObject("particle");
		Particle.AddComponent<SpriteRenderer>();
		Particle.GetComponent<SpriteRenderer>().sortingOrder = 80;
		Particle.GetComponent<SpriteRenderer>().sprite = ParticleSprite;
		
		// Material alpha is forced to 1 here; the renderer color set in each Update carries the
		// fade.
		Particle.GetComponent<SpriteRenderer>().material.renderQueue = 10100;
		Color Col = GetComponent<SpriteRenderer>().color;
		Col.a = 1;
		Particle.GetComponent<SpriteRenderer>().material.color = Col;
		
		Particle.transform.position = position;
		Particle.transform.parent = transform;
		Particle.transform.localScale = new Vector3(0, 0, 1);
		CustomSpriteParticle custom;
		custom.ParticleObject = Particle;
		custom.Velocity = velocity;
		custom.Scale = scale;
		custom.Angle = Random.Range(MinAngle, MaxAngle);
		
		return custom;
	}
}
