/*
 * Scrolls a layered parallax backdrop and a set of bridge sprites past the camera, and darkens a
 * dim overlay as the object descends. ResetBackground has to run first for a theme: it destroys
 * the old sprites, writes the theme colours into the loaded material, sorts the theme's sprites
 * into three pools, builds the columns and seeds them. After that, each Update spawns tiles below
 * the view, destroys tiles far above it, and shifts every column vertically. The shift uses a
 * speed that grows with depth and differs per column.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_BackgroundMovement : MonoBehaviour
{
	public Color CustomRedColor;
	public Color[] BackgroundColors;
	public Color[] BackColors;
	public Color[] FrontColors;

	public int CurrentTheme;
	public int NumOfSlices;
	public float MinDepth;
	public float MaxDepth;
	public float InitPosition;
	public float InitScale;
	public float PositionDiff;
	public float ScaleDiff;
	public float Velocity;
	public float VelocityDiff;
	public float MinVelocity;
	public float MinVelocityDiff;
	public float MaxVelocity;
	public float MaxVelocityDiff;
	public float BorderWidth;
	public float BorderScale;
	public float RareBackgroundPropability;
	public float BridgesMinDistance;
	public float BridgesMaxDistance;
	public float BridgeScale;
	public float WaterElementsVelocity;
	public GameObject Dim;

	private int LastGeneratedBackground;
	private int LastGeneratedRareBackground;
	private int LastGeneratedBridge;
	private float PixelSize = 0.01f;
	private int BackgroundPixHeight = 1020;
	private Material BackgroundMaterial;
	private List<Sprite> BackgroundSprites = new List<Sprite>();
	private List<Sprite> RareBackgroundSprites = new List<Sprite>();
	private List<Sprite> BridgeSprites = new List<Sprite>();
	private List<List<GameObject>> BackgroundObjects = new List<List<GameObject>>();
	private List<List<GameObject>> BridgeObjects = new List<List<GameObject>>();

	private void Start()
	{
		// ResetBackground writes the theme colours into this material, and every generated sprite
		// is assigned it.
		BackgroundMaterial = Resources.Load("M_BackgroundGlow", typeof(Material)) as Material;
	}
	private void Update()
	{
		// Gameplay is detected only by the menu screen name. Outside "screen_hud" the backdrop
		// drifts at minimum speed in the opposite direction.
		bool gameRunning = GetComponent<C_MenuSystem>().CurrentScreen == "screen_hud";

		// While the platform controller is stopped during gameplay, spawning, movement and dimming
		// all freeze.
		if (GetComponent<C_PlatformController>().Stop && gameRunning)
			return;

		while (AddBackground() == false) ;
		while (DeleteBackground() == false) ;
		// Bridges add or remove at most one object per column per frame. Background tiles are
		// repeated by the loops above until nothing more changes.
		AddBridge();
		DeleteBridge();

		//delta
		float cf = Time.deltaTime * 60.0f;

		//velocities
		if (gameRunning)
		{
			// Speed is interpolated linearly by depth. With MinVelocity 0.1 and MaxVelocity 0.5, y
			// = 0 gives 0.1 and y = -10000 gives 0.3, and the clamp lets it keep growing past y =
			// -20000 up to four times the maximum.
			Velocity = MinVelocity + (MaxVelocity - MinVelocity) * transform.position.y / (-20000);
			VelocityDiff = MinVelocityDiff + (MaxVelocityDiff - MinVelocityDiff) * transform.position.y / (-20000);

			Velocity = Mathf.Clamp(Velocity, MinVelocity, MaxVelocity * 4.0f);
			VelocityDiff = Mathf.Clamp(VelocityDiff, MinVelocityDiff, MaxVelocityDiff * 4.0f);
		}
		else
		{
			Velocity = MinVelocity;
			VelocityDiff = MinVelocityDiff;
		}

		// In menus the positive value moves tiles up, and during play the negative value moves
		// them down. Both are half speed, and the per-column difference is halved as well.
		float BackgroundVelocity = (!gameRunning) ? Velocity / 2.0f : -Velocity / 2.0f;
		VelocityDiff *= 0.5f;

		//add movement
		for (int i = 0; i < BackgroundObjects.Count; ++i)
			for (int j = 0; j < BackgroundObjects[i].Count; ++j)
				BackgroundObjects[i][j].transform.position += new Vector3(0.0f, (BackgroundVelocity - VelocityDiff * (i + 1)) * cf, 0.0f);

		// Bridge column i sits between background columns i and i+1, so its speed offset uses i +
		// 1.5 and it moves between their speeds. cf turns a 60 fps per-frame step into a
		// frame-rate independent one: at 30 fps cf is 2.
		for (int i = 0; i < BridgeObjects.Count; ++i)
		{
			for (int j = 0; j < BridgeObjects[i].Count; ++j)
			{
				BridgeObjects[i][j].transform.position += new Vector3(0.0f, BackgroundVelocity * cf - VelocityDiff * (i + 1.5f) * cf, 0.0f);
				//water walk
				if (CurrentTheme == 2)
					if (BridgeObjects[i][j].transform.position.y - transform.position.y > -17.0f)
					{
						// The sign of the horizontal scale decides direction, so mirrored bridges
						// drift left and unmirrored ones right. This happens only in theme 2, once
						// a bridge is less than 17 units below the camera.
						float deltaX = (BridgeObjects[i][j].transform.localScale.x / Mathf.Abs(BridgeObjects[i][j].transform.localScale.x)) * WaterElementsVelocity;
						BridgeObjects[i][j].transform.position += new Vector3(deltaX * cf, 0.0f, 0.0f);
					}
			}
		}
		
		//dim
		float level = -3 - transform.position.y / 301;
		// The level ramps from 0 at y = -903 to 1 at y = -1204. At y = -1053.5 the level is 0.5,
		// the colour is 75% front colour and 25% black, and the alpha is 0.5.
		level = Mathf.Clamp(level, 0.0f, 1.0f);
		if (GetComponent<C_MenuSystem>().CurrentScreen != "screen_hud")
			level = 0.0f;

		float power = Mathf.Pow(level, 2);
		Color dimColor = FrontColors[CurrentTheme] * (1.0f - power) + Color.black * power;
		dimColor.a = level;
		Dim.GetComponent<SpriteRenderer>().color = dimColor;
	}
	/// <summary>
	/// The steps depend on each other: old objects are destroyed before the lists are cleared, and
	/// sprites and columns must exist before GenerateInitBackground, which needs NumOfSlices of at
	/// least 3 because it indexes bridge column 1.
	/// </summary>
	public void ResetBackground(int nextTheme)
	{
		//Reset
		for (int i = 0; i < BackgroundObjects.Count; ++i)
		{
			for (int j = 0; j < BackgroundObjects[i].Count; ++j)
			{
				Object.Destroy(BackgroundObjects[i][j].GetComponent<SpriteRenderer>().material);
				Object.Destroy(BackgroundObjects[i][j]);
			}
			BackgroundObjects[i].Clear();
		}
		BackgroundObjects.Clear();
		for (int i = 0; i < BridgeObjects.Count; ++i)
		{
			for (int j = 0; j < BridgeObjects[i].Count; ++j)
			{
				Object.Destroy(BridgeObjects[i][j].GetComponent<SpriteRenderer>().material);
				Object.Destroy(BridgeObjects[i][j]);
			}
			BridgeObjects[i].Clear();
		}
		BridgeObjects.Clear();

		CurrentTheme = nextTheme;
		//COLORS
		BackgroundMaterial.SetColor("_BackgroundColor", BackgroundColors[CurrentTheme]);
		// These colours go into the single loaded material, so every sprite that uses it picks up
		// the new theme.
		BackgroundMaterial.SetColor("_BackColor", BackColors[CurrentTheme]);
		BackgroundMaterial.SetColor("_FrontColor", FrontColors[CurrentTheme]);
		//SPRITES

		BackgroundSprites.Clear();
		RareBackgroundSprites.Clear();
		BridgeSprites.Clear();

		// The resource path is the theme number plus "/background1", so theme 1 loads
		// "1/background1". A name containing "background" goes to that pool before the other
		// checks.
		Sprite[] sprites = Resources.LoadAll<Sprite>("" + CurrentTheme + "/background1");
		foreach (Sprite sprite in sprites)
		{
			if (sprite.name.Contains("background"))
				BackgroundSprites.Add(sprite);
			else if (sprite.name.Contains("rare"))
				RareBackgroundSprites.Add(sprite);
			else if (sprite.name.Contains("bridge"))
				BridgeSprites.Add(sprite);
		}

		//COLUMNS
		for (int i = 0; i < NumOfSlices; ++i)
			BackgroundObjects.Add(new List<GameObject>());
		// There is one bridge column between each pair of neighbouring background columns.
		for (int i = 0; i < NumOfSlices - 1; ++i)
			BridgeObjects.Add(new List<GameObject>());

		//CAMERA
		GetComponent<Camera>().backgroundColor = BackgroundColors[CurrentTheme];

		// Seeding leaves only one pair per column, so the loop below extends every column down
		// past the view at once.
		GenerateInitBackground();

		while (AddBackground() == false) ;
	}
	//BRIDGES

	private GameObject GenerateNewBridgeObj(Vector3 position, float scale, int sortingOrder)
	{
		//add bridge
		GameObject newObj = new GameObject("bridge");
		newObj.AddComponent<SpriteRenderer>();
		newObj.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
		// The pre-increment walks the pool in order starting from index 1 mod the count. With 3
		// sprites the indices go 1, 2, 0, 1.
		newObj.GetComponent<SpriteRenderer>().sprite = BridgeSprites[++LastGeneratedBridge % BridgeSprites.Count];
		newObj.GetComponent<SpriteRenderer>().material = BackgroundMaterial;
		// The shader reads depth from z, so sprites deeper in z get a different look from the same
		// material.
		newObj.GetComponent<SpriteRenderer>().material.SetFloat("_Depth", 1.0f + position.z);
		newObj.GetComponent<SpriteRenderer>().material.renderQueue = 0;
		newObj.transform.position = position;
		// Each seeded bridge is mirrored horizontally at random.
		newObj.transform.localScale = new Vector3((Random.Range(0.0f, 1.0f) < 0.5f) ? scale : -scale, scale, 1.0f);
		newObj.tag = "Player";

		return newObj;
	}
	private GameObject GenerateNewBackgroundObj(Vector3 position, float scale, int sortingOrder)
	{
		//add background
		GameObject newObj = new GameObject("background");
		newObj.AddComponent<SpriteRenderer>();
		newObj.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
		newObj.GetComponent<SpriteRenderer>().sprite = BackgroundSprites[++LastGeneratedBackground % BackgroundSprites.Count];
		//rare
		if (sortingOrder == 0 && Random.Range(0.0f, 1.0f) < RareBackgroundPropability)
			newObj.GetComponent<SpriteRenderer>().sprite = RareBackgroundSprites[++LastGeneratedRareBackground % RareBackgroundSprites.Count];

		newObj.GetComponent<SpriteRenderer>().material = BackgroundMaterial;
		newObj.GetComponent<SpriteRenderer>().material.SetFloat("_Depth", 1.0f + position.z);
		newObj.GetComponent<SpriteRenderer>().material.renderQueue = 0;
		newObj.transform.position = position;
		// Tiles on the left keep positive scale and tiles on the right are mirrored, so the pair
		// faces inward.
		newObj.transform.localScale = new Vector3((position.x < 0.0f) ? scale : -scale, Mathf.Abs(scale), 1.0f);
		newObj.tag = "Player";

		return newObj;
	}
	/// <summary>
	/// Copies a bridge's column settings and places the new one a random BridgesMinDistance to
	/// BridgesMaxDistance below it, with a fresh random mirror.
	/// </summary>
	private GameObject GenerateNewBridgeObj(GameObject pattern)
	{
		float scale = pattern.transform.localScale.x;
		float diff = -Random.Range(BridgesMinDistance, BridgesMaxDistance);
		GameObject newObj = new GameObject("bridge");
		newObj.AddComponent<SpriteRenderer>();
		newObj.GetComponent<SpriteRenderer>().sortingOrder = pattern.GetComponent<SpriteRenderer>().sortingOrder;
		newObj.GetComponent<SpriteRenderer>().sprite = BridgeSprites[++LastGeneratedBridge % BridgeSprites.Count];
		newObj.GetComponent<SpriteRenderer>().material = BackgroundMaterial;
		newObj.GetComponent<SpriteRenderer>().material.renderQueue = 0;
		newObj.transform.position = pattern.transform.position + new Vector3(0.0f, diff, 0.0f);
		newObj.GetComponent<SpriteRenderer>().material.SetFloat("_Depth", 1.0f + newObj.transform.position.z);
		newObj.transform.localScale = new Vector3((Random.Range(0.0f, 1.0f) < 0.5f) ? scale : -scale, Mathf.Abs(scale), 1.0f);
		newObj.tag = "Player";

		return newObj;
	}
	private GameObject GenerateNewBackgroundObj(GameObject pattern)
	{
		float scale = pattern.transform.localScale.x;
		// The tile height in world units is 1020 pixels × 0.01 = 10.2, times the scale. At scale
		// 0.9 the next tile goes 9.18 below its pattern.
		float diff = -BackgroundPixHeight * PixelSize * Mathf.Abs(scale);
		GameObject newObj = new GameObject("background");
		newObj.AddComponent<SpriteRenderer>();
		newObj.GetComponent<SpriteRenderer>().sortingOrder = pattern.GetComponent<SpriteRenderer>().sortingOrder;
		newObj.GetComponent<SpriteRenderer>().sprite = BackgroundSprites[++LastGeneratedBackground % BackgroundSprites.Count];
		//rare
		if (pattern.GetComponent<SpriteRenderer>().sortingOrder == 0 && Random.Range(0.0f, 1.0f) < RareBackgroundPropability)
			newObj.GetComponent<SpriteRenderer>().sprite = RareBackgroundSprites[++LastGeneratedRareBackground % RareBackgroundSprites.Count];

		newObj.GetComponent<SpriteRenderer>().material = pattern.GetComponent<SpriteRenderer>().material;
		newObj.GetComponent<SpriteRenderer>().material.renderQueue = 0;
		newObj.transform.position = pattern.transform.position + new Vector3(0.0f, diff, 0.0f);
		newObj.GetComponent<SpriteRenderer>().material.SetFloat("_Depth", 1.0f + newObj.transform.position.z);
		// The pattern's mirroring is kept, so a left tile stays left-facing.
		newObj.transform.localScale = new Vector3(scale, Mathf.Abs(scale), 1.0f);
		newObj.tag = "Player";

		return newObj;
	}
	private void GenerateInitBackground()
	{
		// This is the depth step between columns. With MinDepth 2, MaxDepth 12 and 6 slices,
		// colDepth is -2 and z runs 2, 4, … 12.
		float colDepth = (MinDepth - MaxDepth) / (NumOfSlices - 1);
		float deltaDepth = 0.0f;
		float slicesScale = InitScale;
		
		for (int i = 0; i < NumOfSlices; ++i)
		{
			deltaDepth = 0.0f;
			// In theme 1, column 1 is pulled half a step closer.
			if (CurrentTheme == 1 && i == 1)
				deltaDepth = colDepth / 2;

			// Each column gets a right tile at y 16 and a left tile at y 10. Sorting order -2i
			// draws column 0 in front, and the scale shrinks per column: with ScaleDiff 0.1 it
			// goes 1, 0.9, 0.81.
			BackgroundObjects[i].Add(GenerateNewBackgroundObj(new Vector3(InitPosition + PositionDiff * i, 16.0f, MinDepth - colDepth * i + deltaDepth), slicesScale, -i * 2));
			BackgroundObjects[i].Add(GenerateNewBackgroundObj(new Vector3(-InitPosition - PositionDiff * i, 10.0f, MinDepth - colDepth * i + deltaDepth), slicesScale, -i * 2));
			slicesScale *= 1.0f - ScaleDiff;
		}
		//BRIDGES
		BridgeObjects[0].Add(GenerateNewBridgeObj(new Vector3(0.0f, -Random.Range(-24, 16), MinDepth - colDepth * 0.5f), BridgeScale, -1));
		BridgeObjects[1].Add(GenerateNewBridgeObj(new Vector3(0.0f, -Random.Range(-24, 16), MinDepth - colDepth * 1.8f), BridgeScale * 0.9f, -3));
	}
	private void AddBridge()
	{
		// A bridge column is extended once its last bridge has risen above 25 units below the
		// camera. Empty columns are skipped.
		for (int k = 0; k < BridgeObjects.Count; ++k)
			if (BridgeObjects[k].Count > 0)
				if (BridgeObjects[k][BridgeObjects[k].Count - 1].transform.position.y - transform.position.y > -25.0f)
				{
					BridgeObjects[k].Add(GenerateNewBridgeObj(BridgeObjects[k][BridgeObjects[k].Count - 1]));
				}
	}
	private void DeleteBridge()
	{
		for (int k = 0; k < BridgeObjects.Count; ++k)
			if (BridgeObjects[k].Count > 0 && BridgeObjects[k][0].transform.position.y - transform.position.y > 25.0f)
			{
				Object.Destroy(BridgeObjects[k][0].GetComponent<SpriteRenderer>().material);
				Object.Destroy(BridgeObjects[k][0]);
				BridgeObjects[k].RemoveAt(0);
			}
	}
	//BACKGROUNDS
	private bool AddBackground()
	{
		// Returns false if any column grew, which makes Update and ResetBackground call again
		// until every column reaches below the view.
		bool generate = true;
		float delta = 0.0f;

		for (int k = 0; k < BackgroundObjects.Count; ++k)
		{
			// delta is half a tile height, so the test uses the lower edge of the last tile.
			delta = BackgroundPixHeight * PixelSize * Mathf.Abs(BackgroundObjects[k][BackgroundObjects[k].Count - 1].transform.localScale.x) / 2.0f;
			if (BackgroundObjects[k][BackgroundObjects[k].Count - 1].transform.position.y - delta - transform.position.y > -25.0f)
			{
				// Each new tile copies the tile two places back, which is the same side. The
				// second call sees the list already grown by one, so left and right alternate as
				// they did when seeded.
				BackgroundObjects[k].Add(GenerateNewBackgroundObj(BackgroundObjects[k][BackgroundObjects[k].Count - 2]));
				BackgroundObjects[k].Add(GenerateNewBackgroundObj(BackgroundObjects[k][BackgroundObjects[k].Count - 2]));
				generate = false;
			}
		}

		return generate;
	}
	private bool DeleteBackground()
	{
		bool delete = true;
		float delta = 0.0f;

		for (int k = 0; k < BackgroundObjects.Count; ++k)
		{
			delta = BackgroundPixHeight * PixelSize * Mathf.Abs(BackgroundObjects[k][0].transform.localScale.x) / 2.0f;
			// The column's first two tiles are the top left/right pair and are removed together.
			// RemoveAt(1) runs before RemoveAt(0) so the indices stay valid.
			if (BackgroundObjects[k][0].transform.position.y - delta - transform.position.y > 25.0f)
			{
				Object.Destroy(BackgroundObjects[k][1].GetComponent<SpriteRenderer>().material);
				Object.Destroy(BackgroundObjects[k][0].GetComponent<SpriteRenderer>().material);
				Object.Destroy(BackgroundObjects[k][1]);
				Object.Destroy(BackgroundObjects[k][0]);
				BackgroundObjects[k].RemoveAt(1);
				BackgroundObjects[k].RemoveAt(0);
				
				// Returns false after a removal so Update loops until no pair is more than 25
				// units above the camera.
				delete = false;
			}
		}

		return delete;
	}
}
