using UnityEngine;

public class C_FocusAnim3 : MonoBehaviour {
	//animation
	float animTime = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		animTime += Time.deltaTime * 10f;	

		float _scale = Mathf.Sin(animTime) / 25f;

		// Scale pulses between 0.96 and 1.04 with a period of 2π/10 ≈ 0.63 s, and z stays 1.
		this.transform.localScale = new Vector3(1f + _scale, 1f + _scale, 1f);
	}
}
