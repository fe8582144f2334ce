/*
 * Runs a bubble-style effect: after RunEffect it fades this object's sprite in and out over about
 * 2.3 seconds while spawning sprite particles that drift by random velocities and shrink as the
 * fade drops. Update drives everything from AnimProgress, spawning only in the first second,
 * moving and scaling the live particles each frame, and deleting those above world y 20, or all of
 * them when the run ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Bubbles : C_FadeEffect
{
    public Sprite ParticleSprite;
    /// <summary>
    /// Particles spawned per frame at the peak; the actual per-frame count is Frequence scaled by k
    /// below.
    /// </summary>
    public int Frequence;
    public float MinScale;
    public float MaxScale;
    public Vector2 MinVelocity;
    public Vector2 MaxVelocity;
    public float MinAngle;
    public float MaxAngle;

    /// <summary>
    /// Each entry owns its GameObject and the material instance its renderer made, so both are
    /// destroyed on removal.
    /// </summary>
    List<CustomSpriteParticle> Particles = new List<CustomSpriteParticle>();
    // Use this for initialization
    void Start ()
    {
        // Hidden with alpha 0 so nothing shows before RunEffect.
        this.GetComponent<SpriteRenderer>().enabled = false;
        Color col = GetComponent<SpriteRenderer>().color;
        col.a = 0;
        GetComponent<SpriteRenderer>().color = col;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!Run)
        {
            return;
        }

        this.AnimProgress += Time.deltaTime / 1f;

        if (AnimProgress > 2.3f)
        {
            this.GetComponent<SpriteRenderer>().enabled = false;
            AnimProgress = 0;
            Run = false;
            for (int i = 0; i < this.Particles.Count; i++)
            {
                Destroy(Particles[i].ParticleObject.GetComponent<SpriteRenderer>().material);
                Destroy(Particles[i].ParticleObject);
            }
            Particles.Clear();
            return;
        }
        
        // Alpha rises with progress to 1, then falls: 0.5 gives 0.5, 1.5 gives 0.5, and 2.1 gives
        // -0.1, which is clamped to 0.
        float alpha = AnimProgress;
        if (AnimProgress > 1f)
            alpha = 2f - AnimProgress;

        if (alpha < 0)
            alpha = 0;

        Color col = GetComponent<SpriteRenderer>().color;
        // The fifth power keeps the sprite faint most of the time: alpha 0.5 gives 0.03125.
        col.a = Mathf.Pow(alpha, 5);
        GetComponent<SpriteRenderer>().color = col;

        for (int i = 0; i < Particles.Count; i++)
        {
            Particles[i].ParticleObject.transform.position += (Vector3)Particles[i].Velocity * Time.deltaTime*40f;
            // Scale follows alpha cubed, so particles shrink to nothing by AnimProgress 2.
            float scale = Mathf.Pow(alpha, 3) * Particles[i].Scale;
            Particles[i].ParticleObject.transform.localScale = new Vector3(scale, scale, 1);
        }

        for (int i = Particles.Count - 1; i >= 0; i--)
        {
            if (Particles[i].ParticleObject.transform.position.y > 20)
            {
                Destroy(Particles[i].ParticleObject.GetComponent<SpriteRenderer>().material);
                Destroy(Particles[i].ParticleObject);
                Particles.RemoveAt(i);
            }
        }

        // k = 1 - (p - 1)^2 is 0 at start and 1 at p = 1; p = 0.5 gives 0.75, so Frequence 10
        // spawns 8 particles that frame, each with its base scale times 2.25.
        float k = (AnimProgress - 1) * (1 - AnimProgress) + 1;
        if (AnimProgress < 1)
        {
            for (int i = 0; i < Frequence * k; i++)
            {
                Vector2 velocity = Vector2.zero;
                velocity.x = Random.Range(MinVelocity.x, MaxVelocity.x);
                velocity.y = Random.Range(MinVelocity.y, MaxVelocity.y);
                // X is a world value in [-11, 11] not offset by this object; y lies up to 20 below
                // it.
                Particles.Add(GenerateParticle(new Vector3(Random.Range(-11f, 11), transform.position.y + Random.Range(-20f, 0f), -5), Random.Range(MinScale, MaxScale)*k*3, velocity));
            }
        }
    }
    // запускает анимацию мыльного пузыря
    public override void RunEffect()
    {
        this.GetComponent<SpriteRenderer>().enabled = true;
        AnimProgress = 0;
        Run = true;
    }

    CustomSpriteParticle GenerateParticle(Vector3 position, float scale, Vector2 velocity)//создание частиц
    {
        GameObject newObj = new GameObject("particle");
        newObj.AddComponent<SpriteRenderer>();
        newObj.GetComponent<SpriteRenderer>().sortingOrder = 80;
        newObj.GetComponent<SpriteRenderer>().sprite = ParticleSprite;
        newObj.GetComponent<SpriteRenderer>().material.renderQueue = 10100;
        Color col = GetComponent<SpriteRenderer>().color;
        col.a = 1;
        newObj.GetComponent<SpriteRenderer>().material.color = col;
        newObj.transform.position = position;
        newObj.transform.parent = this.transform;
        newObj.transform.localScale = new Vector3(0, 0, 1);

        CustomSpriteParticle resultParticle;
        resultParticle.ParticleObject = newObj;
        resultParticle.Velocity = velocity;
        resultParticle.Scale = scale;
        return resultParticle;
    }

    public struct CustomSpriteParticle
    {
        public GameObject ParticleObject;
        public Vector2 Velocity;
        public float Scale;
    }
}
