/*
 * Draws a fire effect from sprite circles around this object: two fixed circles beside it and
 * rings of small circles that orbit below each of them. Start loads the material and sprite first,
 * because every circle it then builds depends on them. It records each orbiting circle's angle,
 * radius and speed in parallel lists. Update moves those circles each frame, but only while the
 * menu on the object named MainCamera shows screen_souls; otherwise it hides every renderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class C_Fire : MonoBehaviour
{
	/// <summary>
	/// Render queue for this object's sprite; every generated circle uses one less.
	/// </summary>
	public int RenderQueue;

	private Sprite CircleSprite;
	private Material FireMaterial;

	/// <summary>
	/// Circles, Angles, Radiuses and Velocities are parallel lists: index i in each describes the
	/// same orbiting circle. Only GenerateMovingCircle adds to them, so their lengths stay equal.
	/// </summary>
	private List<GameObject> Circles = new List<GameObject>();
	private List<float> Angles = new List<float>();
	private List<float> Radiuses = new List<float>();
	private List<float> Velocities = new List<float>();

	private GameObject LeftCircle;
	private GameObject RightCircle;

	/// <summary>
	/// Widens each orbit arc by this many radians at both ends: the positive arc runs from π/6 −
	/// π/8 = π/24 to π/3 + π/8 = 11π/24.
	/// </summary>
	private float Width = (float)Math.PI / 8f;

	private bool IsVisible;

	private C_MenuSystem Menu;

	// Use this for initialization
	private void Start()
	{
		FireMaterial = Resources.Load ("M_WriteDepth", typeof(Material)) as Material;

		Sprite[] sprites = Resources.LoadAll<Sprite>("fire");

		foreach (Sprite sprite in sprites)
		{
			// If several sprites contain "bow", the last one found is kept.
			if (sprite.name.Contains("bow"))
			{
				CircleSprite = sprite;
			}
		}

		GetComponent<SpriteRenderer> ().material.renderQueue = RenderQueue;

		// "left" sits at +x and "right" at −x, both a quarter scale above the object; Update
		// recomputes the same offsets so the circles follow the object.
		Vector3 left = this.transform.position + new Vector3(this.transform.localScale.x / 1.2f, this.transform.localScale.x / 4f, 0f);
		Vector3 right = this.transform.position + new Vector3(-this.transform.localScale.x / 1.2f, this.transform.localScale.x / 4f, 0f);
		LeftCircle = GenerateCircle(left, this.transform.localScale.x / 4f);

		float scale = LeftCircle.transform.localScale.x;
		// Mirrors the first fixed circle whatever sign GenerateCircle chose, so the two fixed
		// circles face each other.
		LeftCircle.transform.localScale = new Vector3(-scale, Mathf.Abs(scale), 1f);
		RightCircle = GenerateCircle(right, this.transform.localScale.x / 4f);

		float angle = 0f;
		// Each loop lays out one ring, stepping by a random gap until the arc ends. The rings
		// differ in start offset, size, radius and speed. The ±1 x passed in only picks the mirror
		// sign, since Update replaces the position.
		angle = ((float)Math.PI / 6f) - Width + 0.01f;

		while (angle < ((float)Math.PI / 3f) + Width)
		{
			GenerateMovingCircle(new Vector3(1f, 0f, this.transform.position.z), this.transform.localScale.x * 0.025f, this.transform.localScale.x * 0.83f, angle, 0.005f);
			angle += UnityEngine.Random.Range((float)Math.PI / 12f, (float)Math.PI / 10f);
		}

		angle = ((float)Math.PI / 6f) - Width + 0.1f;

		while (angle < ((float)Math.PI / 3f) + Width)
		{
			GenerateMovingCircle(new Vector3(1f, 0f, this.transform.position.z), this.transform.localScale.x * 0.05f, this.transform.localScale.x * 0.75f, angle, 0.004f);
			angle += UnityEngine.Random.Range((float)Math.PI / 10f, (float)Math.PI / 8f);
		}

		angle = ((float)Math.PI / 6f) - Width + 0.15f;

		while (angle < ((float)Math.PI / 3f) + Width)
		{
			GenerateMovingCircle(new Vector3(1f, 0f, this.transform.position.z), this.transform.localScale.x * 0.03f, this.transform.localScale.x * 0.84f, angle, UnityEngine.Random.Range(0.006f, 0.008f));
			angle += UnityEngine.Random.Range((float)Math.PI / 8f, (float)Math.PI / 6f);
		}

		// Mirrors the rings above with negative angles, which Update orbits around right instead
		// of left.
		angle = -((float)Math.PI / 6f) + Width - 0.01f;

		while (angle > -((float)Math.PI / 3f) - Width)
		{
			GenerateMovingCircle(new Vector3(-1f, 0f, this.transform.position.z), this.transform.localScale.x * 0.025f, this.transform.localScale.x * 0.83f, angle, 0.005f);
			angle -= UnityEngine.Random.Range((float)Math.PI / 12f, (float)Math.PI / 10f);
		}

		angle = -((float)Math.PI / 6f) + Width - 0.1f;

		while (angle > -((float)Math.PI / 3f) - Width)
		{
			GenerateMovingCircle(new Vector3(-1f, 0f, this.transform.position.z), this.transform.localScale.x * 0.05f, this.transform.localScale.x * 0.75f, angle, 0.004f);
			angle -= UnityEngine.Random.Range((float)Math.PI / 10f, (float)Math.PI / 8f);
		}

		angle = -((float)Math.PI / 6f) + Width - 0.15f;

		while (angle > -((float)Math.PI / 3f) - Width)
		{
			GenerateMovingCircle(new Vector3(-1f, 0f, this.transform.position.z), this.transform.localScale.x * 0.03f, this.transform.localScale.x * 0.84f, angle, UnityEngine.Random.Range(0.006f, 0.008f));
			angle -= UnityEngine.Random.Range((float)Math.PI / 8f, (float)Math.PI / 6f);
		}

		IsVisible = (this.transform.position.y > -20 && this.transform.position.y < 20 && Mathf.Abs(this.transform.position.x) < 10);

		Menu = GameObject.Find("MainCamera").GetComponent<C_MenuSystem>();
	}

	// Update is called once per frame
	private void Update()
	{
		// Circles are not advanced while hidden, so their orbits pause on other screens.
		if (Menu.CurrentScreen != "screen_souls")
		{
			SetVisibility(false);

			return;
		}
		else
		{
			SetVisibility(true);
		}

		Vector3 left  = this.transform.position + new Vector3( this.transform.localScale.x / 1.2f, this.transform.localScale.x / 4f, 0f);
		Vector3 right = this.transform.position + new Vector3(-this.transform.localScale.x / 1.2f, this.transform.localScale.x / 4f, 0f);

		LeftCircle.transform.position  = left  + new Vector3(0f, 0f, -0.1f);
		RightCircle.transform.position = right + new Vector3(0f, 0f, -0.1f);

		for (int i = 0; i < Circles.Count; i++)
		{
			Vector3 center = Vector3.zero;

			// The angle's sign chooses the side. Positive angles grow and negative ones shrink, so
			// both move away from zero by a fixed amount per frame.
			if (Angles[i] > 0)
			{
				Angles[i] += Velocities[i];

				if (Angles[i] > ((float)Math.PI / 3f) + Width)
				{
					// Wraps by the arc length 5π/12: an angle just past 11π/24 ≈ 1.44 drops to
					// about π/24 ≈ 0.13 and restarts the arc.
					Angles[i] -= ((float)Math.PI / 6f) + Width * 2f;
				}

				center = left;
			}
			else if (Angles[i] < 0)
			{
				Angles[i] -= Velocities[i];

				if (Angles[i] < -((float)Math.PI / 3f) - Width)
				{
					Angles[i] += ((float)Math.PI / 6f) + Width * 2f;
				}

				center = right;
			}

			Circles[i].transform.position = GetPosition(center, Radiuses[i], Angles[i]);
		}
	}

	public void SetVisibility(bool value)
	{
		GetComponent<SpriteRenderer>().enabled = value;

		LeftCircle.GetComponent<SpriteRenderer>().enabled = value;
		RightCircle.GetComponent<SpriteRenderer>().enabled = value;

		for (int i = 0; i < Circles.Count; i++)
		{
			Circles[i].GetComponent<SpriteRenderer>().enabled = value;
		}
	}

	/// <summary>
	/// Angle 0 points straight down from center; a positive angle moves the point toward −x. Uses
	/// the same −0.1 z offset as the fixed circles.
	/// </summary>
	private Vector3 GetPosition(Vector3 center, float radius, float angle)
	{
		return new Vector3(center.x - radius * Mathf.Sin(angle), center.y - radius * Mathf.Cos(angle), center.z) + new Vector3(0f, 0f, -0.1f);
	}

	private GameObject GenerateCircle(Vector3 position, float scale)
	{
		GameObject circle = new GameObject("circle");
		circle.AddComponent<SpriteRenderer>();

		circle.GetComponent<SpriteRenderer>().material = FireMaterial;
		circle.GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder - 1;
		circle.GetComponent<SpriteRenderer>().sprite = CircleSprite;
		circle.GetComponent<SpriteRenderer>().material.renderQueue = RenderQueue - 1;
		circle.transform.position = position + new Vector3(0f, 0f, -0.1f);
		// The given scale is multiplied by 3.5, so with localScale.x = 2 the fixed circles get 2/4
		// × 3.5 = 1.75. A negative x mirrors circles placed at x ≤ 0.
		circle.transform.localScale = new Vector3(position.x > 0 ? scale * 3.5f : -scale * 3.5f, scale * 3.5f, 1f);

		return circle;
	}

	private void GenerateMovingCircle(Vector3 position, float scale, float radius, float angle, float velocity)
	{
		Circles.Add(GenerateCircle(position, scale));
		Angles.Add(angle);
		Radiuses.Add(radius);
		Velocities.Add(velocity);
	}
}
