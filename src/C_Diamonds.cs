/*
 * Plays a shader-driven sprite effect: RunEffect shows the sprite, and Update feeds AnimProgress
 * to the material's _AnimTime until it passes 2.
 */
using UnityEngine;

public class C_Diamonds : C_FadeEffect
{
	// Use this for initialization
	void Start ()
    {
        this.GetComponent<SpriteRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!Run)
        {
            return;
        }

        // Advancing 1.25 units per second, a run lasts 1.6 seconds.
        this.AnimProgress += Time.deltaTime / 0.8f;

        if (AnimProgress > 2f)
        {
            this.GetComponent<SpriteRenderer>().enabled = false;
            AnimProgress = 0;
            Run = false;
            return;
        }
        
        this.GetComponent<SpriteRenderer>().material.SetFloat("_AnimTime", AnimProgress);
    }

    public override void RunEffect()
    {
        this.GetComponent<SpriteRenderer>().enabled = true;
        AnimProgress = 0;
        Run = true;
    }
}
