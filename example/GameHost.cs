using System;
using System.Globalization;
using System.Linq;
using ChartboostSDK;
using GooglePlayGames;
using OnePF;
using UnityEngine;

/// <summary>
/// Plays the engine's part: creates in code the objects the scripts find by name or are handed in
/// public fields, with blank placeholder sprites, registers the placeholder resources, runs frames
/// of 1/60 s and carries out typed commands.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Set in Build. It is the parent of the player, every screen and every effect, and InView
	/// measures y relative to it.
	/// </summary>
	public GameObject Camera;
	public C_MenuSystem Menu;
	public C_PlatformController Platforms;
	public C_BackgroundMovement Background;
	public C_Storage Storage;

	/// <summary>
	/// Each character becomes a 40x50 blank glyph in hud_elements, named by the character itself.
	/// Spelled reads a glyph's last character back as its letter, so every name must end with the
	/// letter it stands for.
	/// </summary>
	const string Font0 = "abcdefghijklmnopqrstuvwxyz0123456789_!-";
	/// <summary>
	/// These glyphs are named "f_" plus the character and are 60x80. Their last character is still
	/// the letter, and '_' reads back as a space.
	/// </summary>
	const string Font1 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";

	/// <summary>
	/// Empties the engine and the services, then builds the game; its scripts start in the first
	/// frame.
	/// </summary>
	public static GameHost Create()
	{
		EngineHost.Reset();
		OpenIAB.Reset();
		Chartboost.Reset();
		// Must come before Build, which adds achievements to the Instance this call replaces.
		PlayGamesPlatform.Reset();
		GameHost game = new GameHost();
		game.Build();
		return game;
	}

	public void Frames(int count)
	{
		// A count of zero or less runs no frame.
		for (int i = 0; i < count; i++)
			EngineHost.Frame();
	}

	public void Wait(float seconds)
	{
		// Rounds to whole frames. At 1/60 s, 0.5 gives 30 frames, 0.005 gives 0, and a negative
		// wait runs none.
		Frames((int)Math.Round(seconds / Time.deltaTime));
	}

	/// <summary>
	/// Carries out one command and answers what it printed followed by the state line.
	/// </summary>
	public string Run(string command)
	{
		// Repeated spaces are dropped. A blank command leaves words empty, and words[0] would then
		// throw, so Program skips blank lines before calling.
		string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string output = string.Empty;
		float x, y;
		KeyCode key;
		// Each case checks its argument count and parse, and on any mismatch jumps to default,
		// which prints the usage. An unknown first word lands there too.
		switch (words[0])
		{
		case "wait":
			// The seconds are parsed by Number with the invariant culture, so "0.5" is read the
			// same in any locale.
			if (words.Length < 2 || !Number(words[1], out x))
				goto default;
			Wait(x);
			break;
		case "tap":
			// Two numbers mean a point and one word means an object name. "tap 1 2" touches x 1, y
			// 2. "tap btn_play" looks the object up. "tap 3 q" or any other count prints the
			// usage.
			if (words.Length == 3 && Number(words[1], out x) && Number(words[2], out y))
				Tap(x, y);
			else if (words.Length != 2)
				goto default;
			else if (!Tap(words[1]))
				output = words[1] + " is not in view\n";
			break;
		case "swipe":
			// Only DY is checked here. The name is checked when Swipe looks it up.
			if (words.Length < 3 || !Number(words[2], out y))
				goto default;
			if (!Swipe(words[1], y))
				output = words[1] + " is not in view\n";
			break;
		case "key":
			// Enum.TryParse also accepts a number such as "27" for any enum, so the first
			// character must be a letter. Case is ignored, so "key escape" gives KeyCode.Escape.
			if (words.Length < 2 || !Enum.TryParse(words[1], true, out key) || !char.IsLetter(words[1], 0))
				goto default;
			Input.PressKey(key);
			// The key is set before the frame runs, so the scripts can see it in that frame.
			Frames(1);
			break;
		case "pause":
			// Pause and resume send the message without running a frame.
			EngineHost.SendApplicationPause(true);
			break;
		case "resume":
			EngineHost.SendApplicationPause(false);
			break;
		case "show":
			if (words.Length < 2)
				goto default;
			output = Show(words[1]) + "\n";
			break;
		default:
			output = "commands: wait S, tap NAME, tap X Y, swipe NAME DY, key A|F|Escape, pause, resume, show NAME\n";
			break;
		}
		// The state line is appended even after the usage line or a not-in-view message.
		return output + State();
	}

	public string State()
	{
		SaveData data = SaveLoad.Data;
		// A null SaveLoad.Data shows souls, best and height as 0.
		return Menu.CurrentScreen + " score " + Menu.CurrentScore + " souls " + (data == null ? 0 : data.TotalSouls)
			+ " best " + (data == null ? 0 : data.BestScore) + " height " + (data == null ? 0 : data.BestHeight);
	}

	/// <summary>
	/// Touches a point given in world units from the view's centre: a Began frame, an Ended frame,
	/// then a frame without touch.
	/// </summary>
	public void Tap(float x, float y)
	{
		Touch(x, y, TouchPhase.Began);
		Touch(x, y, TouchPhase.Ended);
		// Cleared before the last frame, so that frame and later commands run with no touch.
		Input.Clear();
		Frames(1);
	}

	/// <summary>
	/// Touches the named object where it is, if that is in view.
	/// </summary>
	public bool Tap(string name)
	{
		Vector2 at;
		// A missing or off-screen object is not touched; Run reports either case as not in view.
		if (!InView(name, out at))
			return false;
		Tap(at.x, at.y);
		return true;
	}

	/// <summary>
	/// Touches the object, moves dy world units over a few frames and lifts.
	/// </summary>
	public bool Swipe(string name, float dy)
	{
		Vector2 at;
		if (!InView(name, out at))
			return false;
		float x = at.x;
		float y = at.y;
		Touch(x, y, TouchPhase.Began);
		// Five equal Moved steps. With dy 10 the finger passes y+2, y+4 and so on up to y+10, then
		// ends at y+10. The swipe takes eight frames in all, and x never changes.
		for (int step = 1; step <= 5; step++)
			Touch(x, y + dy * step / 5, TouchPhase.Moved);
		Touch(x, y + dy, TouchPhase.Ended);
		Input.Clear();
		Frames(1);
		return true;
	}

	/// <summary>
	/// The object's place in world units from the view's centre, if it exists and is in view.
	/// </summary>
	bool InView(string name, out Vector2 at)
	{
		GameObject target = GameObject.Find(name);
		at = Vector2.zero;
		if (target == null)
			return false;
		// Only y is taken relative to the camera; x is used as the world x.
		at = new Vector2(target.transform.position.x, target.transform.position.y - Camera.transform.position.y);
		// The view is 32 units tall and 32·W/H wide, around the camera. On a 1080x1920 screen, |x|
		// may be up to 9 and |y| up to 16.
		return Mathf.Abs(at.x) <= 16f * Screen.width / Screen.height && Mathf.Abs(at.y) <= 16;
	}

	/// <summary>
	/// C_MenuSystem maps pixel (px, py) to x = px/W*32*R - 16*R, y = py/H*32 - 16 (R = W/H); this
	/// maps back.
	/// </summary>
	void Touch(float x, float y, TouchPhase phase)
	{
		// The cast comes first, or the integer division would give 0 on any portrait screen.
		float ratio = (float)Screen.width / Screen.height;
		// On 1080x1920 (ratio 0.5625), x 0, y 2 gives px = (0+9)/18·1080 = 540 and py =
		// (2+16)/32·1920 = 1080.
		Input.SetTouch(new Vector2((x + 16 * ratio) / (32 * ratio) * Screen.width, (y + 16) / 32 * Screen.height), phase);
		// Each phase gets its own frame, so Began and Ended are never seen in the same frame.
		Frames(1);
	}

	public string Show(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
			return "no object " + name;
		SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
		// An object without a SpriteRenderer reports only its position.
		string text = name + " at " + target.transform.position + (renderer == null ? "" : renderer.enabled ? " shown" : " hidden");
		C_TextBox box = target.GetComponent<C_TextBox>();
		if (box != null)
			text += " text \"" + Spelled(box) + "\"";
		return text;
	}

	/// <summary>
	/// The text a text box's letters spell, read from their glyphs.
	/// </summary>
	public static string Spelled(C_TextBox box)
	{
		string text = string.Empty;
		// Only children named "letter" count, read in child order; all other children are skipped.
		for (int i = 0; i < box.transform.childCount; i++)
		{
			Transform letter = box.transform.GetChild(i);
			if (letter.name == "letter" && letter.gameObject != null)
			{
				string glyph = letter.GetComponent<SpriteRenderer>().sprite.name;
				// The glyph's last character is the letter, because Build names glyphs by the
				// character itself or by "f_" plus it.
				char c = glyph[glyph.Length - 1];
				text += c == '_' ? ' ' : c;
			}
		}
		return text;
	}

	static bool Number(string word, out float value)
	{
		// NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding spaces
		// but no thousands separator. So "1e1" gives 10 and "1,5" fails.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// ------------------------------------------------------------------
	// The scene
	// ------------------------------------------------------------------

	static Sprite Blank(string name, float width, float height)
	{
		// The pivot is the centre, so an object's position is the middle of its sprite.
		Sprite sprite = Sprite.Create(new Texture2D((int)width, (int)height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static Sprite[] Blanks(string name, int count)
	{
		// Names run from name_0 to name_{count-1}; for example, Blanks("hint", 10) gives hint_0 to
		// hint_9, each 100x100.
		return Enumerable.Range(0, count).Select(i => Blank(name + "_" + i, 100, 100)).ToArray();
	}

	/// <summary>
	/// An object of the scene: tagged so that EnterGameplay, which deactivates every active
	/// "Untagged" object, leaves it in place.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
	{
		GameObject obj = new GameObject(name);
		obj.tag = "GameController";
		foreach (Type type in components)
			obj.GetType().GetMethod("AddComponent").MakeGenericMethod(type).Invoke(obj, null);
		if (parent != null)
			obj.transform.parent = parent.transform;
		// The parent is set first, so x and y are relative to the parent.
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj;
	}

	static GameObject MakeSprite(string name, GameObject parent, float x, float y, float width = 100, float height = 100)
	{
		GameObject obj = Make(name, parent, x, y, typeof(SpriteRenderer));
		obj.GetComponent<SpriteRenderer>().sprite = Blank(name, width, height);
		return obj;
	}

	/// <summary>
	/// Buttons are 2 x 2 units at scale 1 (200 pixels at 0.005 units a half-pixel).
	/// </summary>
	static GameObject MakeButton(string name, GameObject parent, float x, float y, bool shown = true)
	{
		GameObject button = MakeSprite(name, parent, x, y, 200, 200);
		// A hidden button still exists and has its place; only its renderer is off.
		button.GetComponent<SpriteRenderer>().enabled = shown;
		return button;
	}

	static GameObject MakeText(string name, GameObject parent, float x, float y, string text, int font = 0)
	{
		GameObject obj = Make(name, parent, x, y, typeof(C_TextBox));
		C_TextBox box = obj.GetComponent<C_TextBox>();
		box.Text = text;
		box.Font = font;
		box.Size = 1;
		box.TextColor = Color.white;
		return obj;
	}

	static Color Theme(int i, float shade)
	{
		Color[] colors = { new Color(0.5f, 0.1f, 0.05f), new Color(0.3f, 0.3f, 0.35f), new Color(0.1f, 0.2f, 0.5f), new Color(0.1f, 0.4f, 0.15f), new Color(0.35f, 0.35f, 0.35f), new Color(0.4f, 0.1f, 0.5f) };
		Color c = colors[i] * shade;
		// Multiplying also scales alpha (shade 1.5 would give 1.5), so alpha is set back to 1.
		// Shade 0.5 on (0.5, 0.1, 0.05) gives (0.25, 0.05, 0.025). The index must be 0 to 5.
		c.a = 1;
		return c;
	}

	void Build()
	{
		// hud_elements gets the glyphs of both fonts: 39 here and 53 below.
		foreach (char c in Font0)
			Resources.Add("hud_elements", Blank(c.ToString(), 40, 50));
		foreach (char c in Font1)
			Resources.Add("hud_elements", Blank("f_" + c, 60, 80));
		Resources.Add("fire", Blank("fire_bow", 100, 100));
		// Each of the themes 0 to 5 gets its own folder, from 0/background1 to 5/background1, with
		// the same four sprite names. This matches the six entries of Menu.Backgrounds and of the
		// Background colours.
		for (int theme = 0; theme < 6; theme++)
		{
			string path = theme + "/background1";
			Resources.Add(path, Blank("background_0", 512, 1020));
			Resources.Add(path, Blank("background_1", 512, 1020));
			Resources.Add(path, Blank("rare_0", 512, 1020));
			Resources.Add(path, Blank("bridge_0", 800, 200));
		}
		Resources.Add("M_BackgroundGlow", new Material { name = "M_BackgroundGlow" });
		Resources.Add("M_WriteDepth", new Material { name = "M_WriteDepth" });

		PlayGamesPlatform games = PlayGamesPlatform.Instance;
		SaveData names = new SaveData();
		// Ids come from a fresh SaveData's names. A name such as "lost soul" gives
		// achievement_lost_soul, titled "Lost soul". Every name must be non-empty, since name[0]
		// is read.
		foreach (string name in names.CharactersNames)
			games.AddAchievement("achievement_" + name.Replace(' ', '_'), char.ToUpper(name[0]) + name.Substring(1));
		// Circle names are trimmed first, so " Limbo " gives achievement_limbo, titled "Limbo
		// circle".
		foreach (string name in names.CircleNames)
			games.AddAchievement("achievement_" + name.Trim().ToLower(), name.Trim() + " circle");

		Camera = Make("MainCamera", null, 0, 0, typeof(Camera), typeof(C_Storage), typeof(C_MenuSystem), typeof(C_PlatformController), typeof(C_BackgroundMovement));
		// Overrides the GameController tag that Make set; MainCamera is still not "Untagged".
		Camera.tag = "MainCamera";
		Camera.transform.position = new Vector3(0, 0, -10);
		for (int i = 0; i < 5; i++)
			Camera.AddComponent<AudioSource>();
		// The four scripts share the camera object, so they share its transform.
		Storage = Camera.GetComponent<C_Storage>();
		Menu = Camera.GetComponent<C_MenuSystem>();
		Platforms = Camera.GetComponent<C_PlatformController>();
		Background = Camera.GetComponent<C_BackgroundMovement>();

		GameObject player = MakeSprite("player", Camera, 0, 0, 200, 200);
		player.transform.localPosition = new Vector3(0, 0, -6);
		for (int i = 0; i < 6; i++)
			player.AddComponent<AudioSource>();
		GameObject glow = MakeSprite("player_glow", player, 0, 0, 200, 200);
		glow.AddComponent<C_PlayerSpin>().SpinValue = 3;

		// 1800x3200 pixels is 18x32 units at the button scale of 100 pixels a unit. That exactly
		// covers a 9:16 view.
		GameObject dim = MakeSprite("dim", Camera, 0, 0, 1800, 3200);
		dim.AddComponent<C_SetRenderQueue>().RenderQueue = 4000;
		MakeSprite("splash", Camera, 0, 0, 1800, 3200);
		GameObject wifi = MakeSprite("wifi_warning", Camera, 0, 0, 1600, 1600);
		// x -80 and the x -200 below lie far beyond the view's half-width, so InView reports these
		// objects not in view where they are put.
		wifi.transform.position = new Vector3(-80, 0, 8);
		MakeSprite("RIP", Camera, -200, 0);
		MakeSprite("marker", Camera, -200, 0, 40, 40);
		MakeText("circle_label", Camera, -200, 0, "circle i");

		GameObject main = BuildMain();
		GameObject hud = BuildHud();
		GameObject souls = BuildSouls();
		GameObject afterGame = BuildAfterGame();
		GameObject cappuccino = BuildCappuccino();
		GameObject store = BuildStore();
		GameObject video = BuildVideo();

		Menu.AllScreens = new[] { store, video, main, hud, souls, afterGame, cappuccino };
		Menu.StorePanel = store;
		Menu.Dim = dim;
		Menu.WiFiWarnning = wifi;
		// These Finds work only because BuildSouls and BuildAfterGame have already made the
		// objects; run before them, they would give null.
		Menu.ButtonRetry = GameObject.Find("btn_retry");
		Menu.HintSouls = GameObject.Find("HintSouls");
		Menu.Backgrounds = new[] { 0, 1, 2, 3, 4, 5 };
		// Nine colours each: back fire runs from (1, 0, 0) to (1, 0.8, 0), and front fire from (1,
		// 1, 0) to (1, 1, 0.8).
		Menu.BackFireColors = Enumerable.Range(0, 9).Select(i => new Color(1, 0.1f * i, 0)).ToArray();
		Menu.FrontFireColors = Enumerable.Range(0, 9).Select(i => new Color(1, 1, 0.1f * i)).ToArray();
		Menu.RedDisabled = new Color(0.3f, 0.1f, 0.1f);
		Menu.YellowDisabled = new Color(0.3f, 0.3f, 0.1f);
		Menu.CharacterSprites = Blanks("character", 27);
		Menu.CharacterGlowSprites = Blanks("character_glow", 27);
		// Must come after Menu is set and after M_WriteDepth is registered, since BuildEffects
		// uses both.
		BuildEffects();

		// The same six hues at half, full and one-and-a-half brightness.
		Background.BackgroundColors = Enumerable.Range(0, 6).Select(i => Theme(i, 0.5f)).ToArray();
		Background.BackColors = Enumerable.Range(0, 6).Select(i => Theme(i, 1f)).ToArray();
		Background.FrontColors = Enumerable.Range(0, 6).Select(i => Theme(i, 1.5f)).ToArray();
		Background.NumOfSlices = 3;
		Background.MinDepth = 5;
		Background.MaxDepth = 20;
		Background.InitPosition = 6;
		Background.InitScale = 1;
		Background.PositionDiff = 1;
		Background.ScaleDiff = 0.1f;
		Background.MinVelocity = 0.1f;
		Background.MaxVelocity = 0.3f;
		Background.MinVelocityDiff = 0.01f;
		Background.MaxVelocityDiff = 0.03f;
		Background.RareBackgroundPropability = 0.05f;
		Background.BridgesMinDistance = 20;
		Background.BridgesMaxDistance = 40;
		Background.BridgeScale = 1;
		Background.WaterElementsVelocity = 0.02f;
		Background.Dim = dim;

		Platforms.SpikeSprites = Blanks("spikes", 40);
		Platforms.HoleSprites = Blanks("hole", 10);
		Platforms.HolderSprites = Blanks("holder", 6);
		Platforms.HolderGlowSprites = Blanks("holder_glow", 6);
		Platforms.GlowSpikeSprites = Blanks("glow_spikes", 40);
		Platforms.GlowHoleSprites = Blanks("glow_hole", 10);
		Platforms.GlowBorderSprites = Blanks("glow_border", 40);
		Platforms.LabelSprites = Enumerable.Range(0, 6).Select(i => Blank("label_" + i, 517.5f, 100)).ToArray();
		Platforms.PlatformHoleEnd = Blank("hole_end", 50, 100);
		Platforms.PerfectHole = Blank("perfect_hole", 50, 100);
		Platforms.SpikesScale = 1;
		Platforms.SpikeWidth = 0.5f;
		Platforms.CircleHeight = 10;
		Platforms.DropPropability = 0.5f;
		Sprite[] hints = Blanks("hint", 10);
		// The ten sprites fill Hint2 to Hint11 in order, so HintN gets hint_{N-2}.
		Platforms.Hint2Sprite = hints[0];
		Platforms.Hint3Sprite = hints[1];
		Platforms.Hint4Sprite = hints[2];
		Platforms.Hint5Sprite = hints[3];
		Platforms.Hint6Sprite = hints[4];
		Platforms.Hint7Sprite = hints[5];
		Platforms.Hint8Sprite = hints[6];
		Platforms.Hint9Sprite = hints[7];
		Platforms.Hint10Sprite = hints[8];
		Platforms.Hint11Sprite = hints[9];
	}

	GameObject MakeScreen(string name)
	{
		// Each screen starts 100 units left of the camera, outside the view, so none can be tapped
		// while it is there.
		GameObject screen = Make(name, Camera, -100, 0);
		return screen;
	}

	GameObject BuildMain()
	{
		GameObject screen = MakeScreen("screen_main");
		MakeButton("btn_play", screen, 0, 2);
		MakeButton("btn_leaderboards", screen, -3.5f, -6);
		MakeButton("btn_souls", screen, 0, -6);
		MakeButton("btn_cappuccino", screen, 3.5f, -6);
		MakeButton("btn_no_ads", screen, 0, -10);
		MakeSprite("notification", screen, 4.3f, -5.2f, 60, 60).AddComponent<C_FocusAnim3>();
		return screen;
	}

	GameObject BuildHud()
	{
		GameObject screen = MakeScreen("screen_hud");
		MakeButton("btn_pause_hud", screen, 7, 14);
		// Hidden at first; the yes and no sound buttons share the place (0, -4).
		MakeButton("btn_resume_hud", screen, 0, 4, false);
		MakeButton("btn_home_hud", screen, 0, 0, false);
		MakeButton("btn_yes_sound_hud", screen, 0, -4, false);
		MakeButton("btn_no_sound_hud", screen, 0, -4, false);
		MakeText("score_counter_hud", screen, 0, 13, "0");
		MakeText("drops_counter_hud", screen, -6, 14, "0");
		Platforms.PerfectLabel = MakeText("perfect_label", screen, 0, 9, "perfect");
		Platforms.PerfectBonusValue = MakeText("perfect_bonus_value", screen, 0, 8, "x2");
		Platforms.PerfectBonus = MakeText("perfect_bonus", screen, 5, 12, "bonus -1");
		// Five bars at x -8, -7.4, -6.8, -6.2 and -5.6; the full bar follows at -5.
		Platforms.Bars = Enumerable.Range(0, 5).Select(i => MakeSprite("bar_" + i, screen, -8 + i * 0.6f, 12, 50, 50)).ToArray();
		Platforms.FullBar = MakeSprite("full_bar", screen, -5, 12, 50, 50);
		GameObject hint = MakeSprite("hint_hud", screen, 0, 6.23f, 600, 300);
		MakeSprite("hint_arrow", hint, 0, 0);
		MakeSprite("hint_text", hint, 0, 0);
		MakeSprite("hint_hand", hint, 0, -3).AddComponent<C_FocusAnim2>();
		Platforms.HintHud = hint;
		return screen;
	}

	GameObject BuildSouls()
	{
		GameObject screen = MakeScreen("screen_souls");
		MakeText("best_counter", screen, -4, 13, "0");
		MakeText("drops_counter", screen, 4, 13, "0");
		// The hint and both unlock buttons sit at local x -100, 100 units left of the screen's own
		// place.
		MakeSprite("HintSouls", screen, -100, 6, 200, 200).AddComponent<C_FocusAnim>();
		GameObject unlock0 = MakeButton("btn_unlock_0", screen, -100, 6);
		MakeText("btn_unlock_label_0", unlock0, 0, 0, "0");
		GameObject unlock1 = MakeButton("btn_unlock_1", screen, -100, 6);
		MakeText("btn_unlock_label_1", unlock1, 0, 0, "0");
		Menu.Btn_Rate = MakeButton("btn_rate", screen, 2, 6, false);
		Menu.Btn_Like = MakeButton("btn_like", screen, 2, 6, false);
		MakeButton("btn_home_s", screen, -5.4f, -12);
		MakeButton("btn_achievements", screen, -1.8f, -12);
		MakeButton("btn_store", screen, 1.8f, -12);
		MakeButton("btn_get_all", screen, 5.4f, -12);
		MakeSprite("btn_scroll", screen, 0, -1, 1800, 1800);
		Menu.circle_0 = BuildCircle(screen, 0);
		Menu.circle_1 = BuildCircle(screen, 1);
		return screen;
	}

	/// <summary>
	/// One circle of the souls screen: its name and number, the enabled and disabled backdrops,
	/// three characters with their names and fire rings, and the two condition lines.
	/// </summary>
	GameObject BuildCircle(GameObject screen, int k)
	{
		// Circle k sits 30 units above circle k-1, so circle_1 is at y 30, beyond the 16-unit
		// half-height of a view centred on circle_0.
		GameObject circle = Make("circle_" + k, screen, 0, 30 * k);
		MakeSprite("enabled_circle_" + k, circle, 0, 0, 1600, 1600);
		MakeSprite("disabled_circle_" + k, circle, 20, 0, 1600, 1600);
		Set("circle_name_" + k, MakeText("circle_name_" + k, circle, 0, 8, "Limbo", 1));
		Set("circle_number_" + k, MakeText("circle_number_" + k, circle, 0, 6.5f, "circle i"));
		for (int c = 0; c < 3; c++)
		{
			// Puts the three characters at x -4, 0 and 4.
			float x = (c - 1) * 4;
			GameObject red = Make("fire_red_" + c + "_" + k, circle, x, -2, typeof(SpriteRenderer), typeof(C_Fire));
			GameObject yellow = Make("fire_yellow_" + c + "_" + k, circle, x, -2, typeof(SpriteRenderer), typeof(C_Fire));
			red.GetComponent<C_Fire>().RenderQueue = 3000;
			yellow.GetComponent<C_Fire>().RenderQueue = 3002;
			// The names match C_MenuSystem's public fields; for example, fire_red_2_1 is the red
			// fire of character 2 in circle 1.
			Set("fire_red_" + c + "_" + k, red);
			Set("fire_yellow_" + c + "_" + k, yellow);
			Set("character" + c + "_" + k, MakeSprite("character" + c + "_" + k, circle, x, -2, 300, 400));
			Set("character_" + c + "_name_" + k, MakeText("character_" + c + "_name_" + k, circle, x, -5, "sinner"));
		}
		Set("condition_0_" + k, MakeText("condition_0_" + k, circle, 0, -8, " "));
		Set("condition_1_" + k, MakeText("condition_1_" + k, circle, 0, -9, " "));
		return circle;
	}

	void Set(string field, GameObject value)
	{
		// GetField gives null for a name with no public field, and SetValue then throws. The names
		// built in BuildCircle must therefore agree with C_MenuSystem's.
		typeof(C_MenuSystem).GetField(field).SetValue(Menu, value);
	}

	GameObject BuildAfterGame()
	{
		GameObject screen = MakeScreen("screen_after_game");
		MakeText("score_label_ag", screen, 0, 9, "score");
		MakeText("score_counter_ag", screen, 0, 7, "0");
		MakeText("best_counter_ag", screen, -4, 4, "0");
		MakeText("drops_counter_ag", screen, 4, 4, "0");
		MakeButton("btn_best", screen, -4, 4);
		MakeButton("btn_total", screen, 4, 4);
		MakeButton("btn_share_it", screen, 0, -2);
		// This button and btn_like_it start about 200 units left, out of view.
		MakeButton("btn_goto_souls", screen, -200, -2);
		MakeButton("btn_retry", screen, 0, -6);
		MakeButton("btn_rate_it", screen, -1.75f, -10);
		MakeButton("btn_like_it", screen, -200.75f, -10);
		MakeButton("btn_home", screen, 2.5f, -10);
		return screen;
	}

	GameObject BuildCappuccino()
	{
		GameObject screen = MakeScreen("screen_cappuccino");
		MakeButton("btn_www", screen, -4, 6);
		MakeButton("btn_more", screen, 0, 6);
		MakeButton("btn_twitter", screen, 4, 6);
		for (int i = 0; i < 3; i++)
			MakeButton("btn_play_now_" + i, screen, (i - 1) * 4, 0);
		return screen;
	}

	GameObject BuildStore()
	{
		GameObject store = Make("store_panel", Camera, 0, 0);
		// The world position is set after Make's local one, so the panel ends at (-30, 2.34), left
		// of the view.
		store.transform.position = new Vector3(-30, 2.34f, 0);
		string[] packs = { "00100", "00500", "01000", "05000", "10000", "50000" };
		for (int i = 0; i < packs.Length; i++)
			MakeButton("btn_currency_" + packs[i], store, i % 2 == 0 ? -2.4f : 2.4f, -0.9f - 3 * (i / 2));
		// y -200.9 puts this button far below the view.
		MakeButton("btn_video", store, -2.4f, -200.9f);
		MakeButton("btn_close", store, 5, 5);
		return store;
	}

	GameObject BuildVideo()
	{
		GameObject video = Make("background_video", Camera, -30, 0);
		MakeButton("btn_video_hud", video, -3, -4);
		MakeButton("btn_close_video", video, 3, -4);
		GameObject stripe = Make("video_stripe", video, 0, -8);
		for (int i = 0; i < 9; i++)
			MakeSprite("stripe_" + i, stripe, (i - 4) * 0.6f, 0, 50, 50);
		return video;
	}

	/// <summary>
	/// The transition effects, one per background theme; C_PlantGrow comes as a pair.
	/// </summary>
	void BuildEffects()
	{
		// Loads the material Build registered, so the registration must already have run.
		Material fire = (Material)Resources.Load("M_WriteDepth", typeof(Material));
		GameObject explosion = Make("fx_explosion", Camera, 0, 0, typeof(SpriteRenderer), typeof(C_Explosion));
		C_Explosion boom = explosion.GetComponent<C_Explosion>();
		boom.Color = "red";
		boom.BowSprite = Blank("fx_bow", 100, 100);
		boom.CircleSprite = Blank("fx_circle", 100, 100);
		boom.TopSprite = Blank("fx_top", 100, 100);
		boom.FireMaterial = fire;
		boom.RenderQueue = 3100;
		explosion.transform.localScale = new Vector3(20, 20, 1);

		GameObject bricks = Make("fx_bricks", Camera, 0, 0, typeof(SpriteRenderer), typeof(C_Bricks));
		GameObject bubbles = Make("fx_bubbles", Camera, 0, 0, typeof(SpriteRenderer), typeof(C_Bubbles));
		C_Bubbles bubble = bubbles.GetComponent<C_Bubbles>();
		bubble.ParticleSprite = Blank("fx_bubble", 100, 100);
		bubble.Frequence = 4;
		bubble.MinScale = 0.5f;
		bubble.MaxScale = 1.5f;
		bubble.MinVelocity = new Vector2(-0.05f, 0.1f);
		bubble.MaxVelocity = new Vector2(0.05f, 0.3f);

		GameObject fade = MakeSprite("fx_plant_fade", Camera, 0, 0, 1800, 3200);
		// Both plant halves share one fade sprite.
		GameObject left = PlantGrow("fx_plant_left", "left", fade);
		GameObject right = PlantGrow("fx_plant_right", "right", fade);

		GameObject smoke = Make("fx_smoke", Camera, 0, 0, typeof(SpriteRenderer), typeof(C_Smoke));
		C_Smoke puff = smoke.GetComponent<C_Smoke>();
		puff.ParticleSprite = Blank("fx_puff", 100, 100);
		puff.Frequence = 3;
		puff.MinScale = 0.5f;
		puff.MaxScale = 1.5f;
		puff.MinVelocity = new Vector2(-0.05f, 0.05f);
		puff.MaxVelocity = new Vector2(0.05f, 0.2f);
		puff.MinAngle = -2;
		puff.MaxAngle = 2;

		GameObject diamonds = Make("fx_diamonds", Camera, 0, 0, typeof(SpriteRenderer), typeof(C_Diamonds));

		// Indexed by theme 0 to 5. Only theme 3 has a front effect, the right-hand plant; the
		// other front slots are null.
		Menu.BackFadeEffects = new[] { explosion, bricks, bubbles, left, smoke, diamonds };
		Menu.FrontFadeEffects = new GameObject[] { null, null, null, right, null, null };
		// The null front slots are skipped, since only the right plant is added. Each of these
		// seven objects must have a component that GetComponent<C_FadeEffect> finds; otherwise the
		// assignment throws.
		foreach (GameObject effect in Menu.BackFadeEffects.Concat(new[] { right }))
			effect.GetComponent<C_FadeEffect>().MainCamera = Camera;
		// The same object as BackFadeEffects[0].
		Menu.CurrentFadeObject1 = explosion;
	}

	GameObject PlantGrow(string name, string side, GameObject fade)
	{
		GameObject obj = Make(name, Camera, 0, 0, typeof(SpriteRenderer), typeof(C_PlantGrow));
		C_PlantGrow plant = obj.GetComponent<C_PlantGrow>();
		plant.Color = side;
		plant.material = new Material { name = "M_Plant" };
		plant.texture = new Texture2D(256, 256);
		plant.MainColor = new Color(0.1f, 0.5f, 0.1f);
		plant.Fade = fade;
		return obj;
	}
}
