using UnityEngine;


public class C_SetRenderQueue : MonoBehaviour {

	public int RenderQueue;

	// Use this for initialization
	void Start () 
	{
		// Renderer.material makes a per-renderer copy, so only this sprite's queue changes.
		GetComponent<SpriteRenderer> ().material.renderQueue = RenderQueue;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
