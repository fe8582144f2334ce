/*
 * Plays a one-shot shader animation: RunEffect shows the sprite and restarts it, and Update
 * advances _AnimTime.
 */
using UnityEngine;

public class C_Bricks : C_FadeEffect
{

	void Start()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}

	void Update()
	{
		if (Run == false)
			return;

		AnimProgress += Time.deltaTime / 0.8f ;
		// Progress grows by 1/0.8 per second, so it passes 2 after 1.6 seconds and the sprite is
		// hidden again.
		if (AnimProgress > 2.0f)
		{
			GetComponent<SpriteRenderer>().enabled = false;
			AnimProgress = 0.0f;
			Run = false;
		}
		else
		{
			GetComponent<SpriteRenderer>().material.SetFloat("_AnimTime", AnimProgress);
		}
	}

	public override void RunEffect()
	{
		GetComponent<SpriteRenderer>().enabled = true;
		AnimProgress = 0.0f;
		Run = true;
	}
}
