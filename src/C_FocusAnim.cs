using UnityEngine;

public class C_FocusAnim : MonoBehaviour {

	//animation
	float animTime = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Repeats every 3 s: three ±10° z-swings in the first second, then rest.
		animTime+=Time.deltaTime;
		if(animTime<1){
		// Reset first, because Rotate adds to the current rotation.
		this.transform.localRotation=new Quaternion(0f,0f,0f,1f);
		this.transform.Rotate(new Vector3(0,0, 10*Mathf.Sin(animTime*Mathf.PI*6)));
		}else{this.transform.localRotation=new Quaternion(0f,0f,0f,1f);}
	   if(animTime>3)
		{animTime=0;}
	}
}
