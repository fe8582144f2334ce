/*
 * Moves a point along a chain of cubic Bézier curves in coordinates relative to the parent,
 * alternating its targets near PointLeft and PointRight, and drops Marker copies that shrink and
 * fade as a trail. Each Update eases Speed toward TargetSpeed and asks MoveMarker to step one
 * speed's length along the current curve. When that step fails, Update calls SetTargetPoint to
 * start a new curve from the current position and heading. Nothing moves while the camera's
 * C_PlatformController reports Stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_SoulController : MonoBehaviour {

	public GameObject Marker;
	public GameObject MarkerGlow;
	public float Speed;
	public float MinSpeed = 0.04f;
	public float MaxSpeed = 0.04f;
	public float TargetSpeed;
	public float Error = 0.01f;
	public float MinimalSpacing = 7.0f;
	public Rect Area = new Rect(new Vector2(0, 8), new Vector2(8, 6));
	public bool Free = true;
	public bool LeftPoint = true;

	Vector2 StartPoint;
	Vector2 StartDirect;
	Vector2 TargetPoint;
	Vector2 TargetDirect;

	public GameObject PointLeft;
	public GameObject PointRight;
	
	public Vector2 CurrentPosition;
	public Vector2 CurrentDirect;

	public List<GameObject> Markers = new List<GameObject>();
	
	float CurrentParam;

	GameObject MainCamera;

	public Color GlowColor;
	
	// Use this for initialization
	void Start () 
	{
		MainCamera = GameObject.Find("MainCamera");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (MainCamera.GetComponent<C_PlatformController>().Stop)
			return;

		// Change speed

		Speed = Speed * 0.5f + TargetSpeed * 0.5f;

		// Check if move

		if (MoveMarker())
		{
			if (Free)
			{
				GameObject New = (GameObject) Instantiate (Marker);
				New.transform.position = transform.parent.position + new Vector3(CurrentPosition.x, CurrentPosition.y, 0);
				Markers.Add (New);
			}
		}
		else 
		{

			// Set new target point

			if (LeftPoint)
			{
				LeftPoint = false;
				// Targets sit one unit above each point, half a unit right of PointLeft or half a
				// unit left of PointRight, as offsets from the parent.
				SetTargetPoint((Vector2) (PointLeft.transform.position - transform.parent.position) + new Vector2(0.5f, 1));
			}
			else 
			{
				LeftPoint = true;
				SetTargetPoint((Vector2) (PointRight.transform.position - transform.parent.position) + new Vector2(-0.5f, 1));
			}
		}

		// Update markers

		Color Col = Color.white;
		float ScaleFactor = 0;
		for (int i = Markers.Count - 1; i >= 0; i-- )
		{
			Col = Markers[i].GetComponent<SpriteRenderer>().color;
			ScaleFactor = Markers[i].transform.localScale.x;

			// Alpha and scale each drop by 1.5 per second, so a marker starting at 1 is removed
			// after about 0.67 s.
			Col.a -= 0.03f * Time.deltaTime * 50;
			ScaleFactor -= 0.03f * Time.deltaTime * 50;

			if (Col.a <= 0 || ScaleFactor <= 0)
			{
				Destroy(Markers[i]);
				Markers.RemoveAt(i);
			}
			else
			{
				Markers[i].GetComponent<SpriteRenderer>().color = Col;
				Markers[i].transform.localScale = new Vector3(ScaleFactor, ScaleFactor, 1);
			}
		}
	}

	public void End()
	{
		for (int i = Markers.Count - 1; i >= 0; i--)
		{
			Destroy(Markers[i]);
		}
	}
	
	public Vector3 GetPosition()
	{
		return transform.parent.position + new Vector3(CurrentPosition.x, CurrentPosition.y, 1);
	}
	
	public void SetTargetPoint(Vector2 target)
	{
		// Set current point and params

		StartPoint = CurrentPosition;
		float Dist = (target - StartPoint).magnitude;
		// Control points lie a third of the chord length from each end; the start one follows
		// CurrentDirect, so the new curve leaves along the old heading.
		StartDirect = StartPoint + CurrentDirect * Dist / 3.0f;

		// Set target point and params randomly

		TargetPoint = target;
		// The magnitude lies between 1.50 and 1.6416 radians, a range that contains π/2, and the
		// sign is random; e.g. CurrentDirect (1,0) turned by π/2 gives (0,1).
		float Angle = Random.Range(1.50f, 1.6415926f) * ((Random.Range(0, 100) < 50) ? 1 : -1);  

		TargetDirect.x = Mathf.Cos(Angle) * CurrentDirect.x - Mathf.Sin(Angle) * CurrentDirect.y;
		TargetDirect.y = Mathf.Sin(Angle) * CurrentDirect.x + Mathf.Cos(Angle) * CurrentDirect.y;

		TargetDirect *= Dist / 3.0f;
		TargetDirect += TargetPoint;

		CurrentPosition = StartPoint;
		CurrentParam = 0;
		TargetSpeed = Random.Range(MinSpeed, MaxSpeed);
	}

	bool MoveMarker()
	{
		float MinParam = CurrentParam;
		float MaxParam = 1;

		float MidParam = (MinParam + MaxParam) / 2;

		Vector2 NewPoint = GetPointOnCurve(MaxParam);

		float Dist = (NewPoint - CurrentPosition).magnitude;
		// Step length is Speed per 1/50 s: at 60 fps with Speed 0.04 it is about 0.033.
		float FrameRateChanger = Time.deltaTime * 50;

		if (Dist < Speed * FrameRateChanger)
			return false;

		int DeadLockStop = 20;
		// Bisects the curve parameter between CurrentParam and 1 for a point whose straight-line
		// distance matches the step within Error; this relies on distance growing along the curve,
		// and it gives up after 20 halvings.
		while (Mathf.Abs(Dist - Speed * FrameRateChanger) > Error)
		{
			NewPoint = GetPointOnCurve(MidParam);
			Dist = (NewPoint - CurrentPosition).magnitude;
			if (Dist > Speed * FrameRateChanger)
			{
				MaxParam = MidParam;
				MidParam = (MinParam + MaxParam) / 2;
			}
			else
			{
				MinParam = MidParam;
				MidParam = (MinParam + MaxParam) / 2;
			}

			DeadLockStop--;
			if (DeadLockStop == 0)
				return false;
		}

		CurrentDirect = NewPoint - CurrentPosition;
		CurrentDirect.Normalize();

		CurrentPosition = NewPoint;
		CurrentParam = MidParam;

		return true;
	}

	Vector2 GetPointOnCurve(float param)
	{
		// Cubic Bernstein form: param 0 returns StartPoint and param 1 returns TargetPoint.
		return  StartPoint  * Mathf.Pow(param, 0) * Mathf.Pow(1 - param, 3) * 1.0f +
				StartDirect * Mathf.Pow(param, 1) * Mathf.Pow(1 - param, 2) * 3.0f + 
				TargetDirect* Mathf.Pow(param, 2) * Mathf.Pow(1 - param, 1) * 3.0f + 
				TargetPoint * Mathf.Pow(param, 3) * Mathf.Pow(1 - param, 0) * 1.0f;
	}

	Vector2 GetRandomPoint()
	{
		float Dist = 0;
		Vector2 Point = CurrentPosition;

		int DeadLockStop = 10;
		while (Dist < MinimalSpacing)
		{
			Point = new Vector2(Random.Range(Area.xMin, Area.xMax), Random.Range(Area.yMin, Area.yMax));
			Dist = (Point - CurrentPosition).magnitude;

			DeadLockStop--;
			if (DeadLockStop == 0)
			{
				// Once the tenth draw is reached, CurrentPosition mirrored through Area's center
				// is returned; with the default Area, centered at (4,11), position (1,9) gives
				// (7,13).
				return Area.center * 2 - CurrentPosition;
			}
		}

		return Point;
	}
}
