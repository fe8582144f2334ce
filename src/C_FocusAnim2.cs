using UnityEngine;

public class C_FocusAnim2 : MonoBehaviour
{
	public Vector3 dir = new Vector3(1, 0, 0);

	//animation
	float animTime = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		animTime+=Time.deltaTime * 10f;	
		// A step scaled to a 60 fps frame is added each frame, so the position sways along dir
		// with a period of about 0.63 s at any frame rate.
		this.transform.localPosition += dir*Mathf.Sin(animTime)/50 * Time.deltaTime * 60f;
	}
}
