using UnityEngine;

public class C_PlayerSpin : MonoBehaviour {



	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// Throws unless the grandparent has a C_PlatformController; while its Stop is set the
		// figure holds still.
		if (transform.parent.transform.parent.gameObject.GetComponent<C_PlatformController>().Stop)
			return;

		// SpinValue is degrees per frame at 30 fps; at 60 fps each frame turns half as far.
		float FrameRateChanger = 30.0f * Time.deltaTime;
		transform.Rotate(new Vector3(0, 0, SpinValue * FrameRateChanger));
	}

	public float SpinValue;
}
