/*
 * Exercises the storage component, text boxes, scrolling backgrounds, transition effects, soul
 * motion, small animations, board collision and obstacle generation. Most facts either build a
 * bare component after a fresh save folder and engine reset, or start the game through TestGame
 * and advance it frame by frame, then read positions, colours and saved values back. The storage
 * fact clears the cached save data before reading, so its getters can only pass on what the
 * setters wrote. Collision is checked on hand-built boards whose pieces sit at chosen x positions.
 * The private CreateNextObstacle is reached by reflection, and each result is fed back in as the
 * next input.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12 and 14 to 18, and the rules the runs rest on: storage, text boxes, backgrounds,
/// transition effects, soul motion and the small animations.
/// </summary>
public class PartsTests
{
	/// <summary>
	/// Gives a storage component on its own save folder with the scene reset. One frame is run
	/// after adding it, so callers see it as it is after its first frame.
	/// </summary>
	static C_Storage NewStorage()
	{
		TestGame.NewSaveFolder();
		EngineHost.Reset();
		C_Storage storage = new GameObject("storage").AddComponent<C_Storage>();
		EngineHost.Frame();
		return storage;
	}

	[Fact]
	public void StorageSettersAreSavedAndPurchasesSpendSouls()
	{
		C_Storage storage = NewStorage();
		storage.ChangeTotalSouls(100);
		storage.ChangeSoundIsOn(false);
		storage.SetLikeIt(true);
		storage.SetRateIt(true);
		storage.SetTutorial(true);
		storage.AddGameRun();
		storage.ChangeBestHeight(12);
		storage.ChangeCurrentCharacter(5);
		storage.ChangeNotification(true);
		storage.ChangeNoAds(true);
		storage.UnlockCharacter(6);
		// Character 3 costs 20 souls, as its condition text below states, so the 100 souls set
		// above should fall to 80.
		storage.BuyCharacter(3);
		storage.UnlockCircle(0);

		// With the cached data cleared, the getters below can only pass if the setters' changes
		// reached the save folder.
		SaveLoad.Data = null;
		Assert.Equal(80, storage.GetTotalSouls());
		Assert.False(storage.GetSoundIsOn());
		Assert.True(storage.GetLikeIt() && storage.GetRateIt() && storage.GetTutorial() && storage.GetNotification() && storage.GetNoAds());
		Assert.Equal(1, storage.GetGameRun());
		Assert.Equal(12, storage.GetBestHeight());
		Assert.Equal(5, storage.GetCurrentCharacter());
		// Character 0 is expected to be enabled without any unlock call, alongside the unlocked 6
		// and the bought 3.
		Assert.True(storage.IsCharacterEnable(6) && storage.IsCharacterEnable(3) && storage.IsCharacterEnable(0));
		Assert.True(storage.GetCircle(0));
		Assert.False(storage.GetCircle(1));
		Assert.Equal("cost of 20 souls", storage.GetConditionsDescription(3));
		Assert.Equal("Gluttony", storage.GetCircleNames(2));
	}

	[Fact]
	public void DaysInARowCountUpToThreeAndFallBackOnGaps()
	{
		C_Storage storage = NewStorage();
		// The count rises only on the first call on the day after the last call, and a repeat on
		// the same day answers 0. It stops at 3. A gap (104 to 110) or an earlier day lowers it by
		// one each time, reaching 0 at 50 and staying there at 60.
		Assert.Equal(0, storage.GetDayInRow(100));
		Assert.Equal(0, storage.GetDayInRow(100));
		Assert.Equal(1, storage.GetDayInRow(101));
		Assert.Equal(0, storage.GetDayInRow(101));
		Assert.Equal(2, storage.GetDayInRow(102));
		Assert.Equal(3, storage.GetDayInRow(103));
		Assert.Equal(3, storage.GetDayInRow(104));
		Assert.Equal(2, storage.GetDayInRow(110));
		Assert.Equal(1, storage.GetDayInRow(1));
		Assert.Equal(0, storage.GetDayInRow(50));
		Assert.Equal(0, storage.GetDayInRow(60));
	}

	/// <summary>
	/// Places the box at (x, 3) so its centring can be checked against x. One frame lets it lay its
	/// letters out as child objects.
	/// </summary>
	static C_TextBox TextBox(GameHost game, string text, int font, float x)
	{
		GameObject obj = new GameObject("box");
		obj.transform.position = new Vector3(x, 3, 0);
		C_TextBox box = obj.AddComponent<C_TextBox>();
		box.Text = text;
		box.Font = font;
		box.Size = 1;
		game.Frames(1);
		return box;
	}

	static Transform[] Letters(C_TextBox box)
	{
		return Enumerable.Range(0, box.transform.childCount).Select(i => box.transform.GetChild(i)).ToArray();
	}

	[Fact]
	public void TextBoxesSpellTheirTextCentredWithKerningAndLineBreaks()
	{
		GameHost game = TestGame.Start();
		C_TextBox box = TextBox(game, "Hi There", 0, 2);
		// Spelled reads the letters back, and the mixed-case input comes out lower case.
		Assert.Equal("hi there", GameHost.Spelled(box));
		Transform[] letters = Letters(box);
		// The space at index 2 is drawn with the sprite named "_", so it still counts as a letter
		// child.
		Assert.Equal("_", letters[2].GetComponent<SpriteRenderer>().sprite.name);
		// The midpoint of the first and last letters should sit near the box's x of 2.
		Assert.InRange((letters[0].position.x + letters[7].position.x) / 2, 1.8f, 2.2f);

		// The escaped text holds a backslash and n, which the box takes as a line break. The
		// result is four letters on two lines.
		box.SetText("ab\\ncd");
		game.Frames(1);
		letters = Letters(box);
		Assert.Equal(4, letters.Length);
		Assert.Equal(letters[0].position.y, letters[1].position.y);
		// At size 1 the second line sits 0.9 below the first and starts level with it.
		Assert.Equal(0.9f, letters[0].position.y - letters[2].position.y, 3);
		Assert.Equal(letters[0].position.x, letters[2].position.x, 3);

		box.SetColor(Color.black);
		Assert.All(letters, l => Assert.Equal(Color.black, l.GetComponent<SpriteRenderer>().color));

		Transform[] kerned = Letters(TextBox(game, "TT", 1, 0));
		Transform[] plain = Letters(TextBox(game, "AA", 1, 0));
		// With font 1 a plain pair advances 0.6, while the TT pair ends up only 0.1 apart, so that
		// pair is drawn 0.5 closer.
		Assert.Equal(0.6f, plain[1].position.x - plain[0].position.x, 3);
		Assert.Equal(0.1f, kerned[1].position.x - kerned[0].position.x, 3);
	}

	/// <summary>
	/// Background and bridge pieces carry the Player tag and are told apart by name.
	/// </summary>
	static GameObject[] Pieces(string name)
	{
		return GameObject.FindGameObjectsWithTag("Player").Where(o => o.name == name).ToArray();
	}

	[Fact]
	public void BackgroundsFollowTheCameraInPairsWithSpeedAndDimFromDepth()
	{
		GameHost game = TestGame.StartRun();
		C_BackgroundMovement background = game.Background;
		// At the start of a run, the camera and the glow material take the colours at index 1.
		Assert.Equal(background.BackgroundColors[1], game.Camera.GetComponent<Camera>().backgroundColor);
		Material glow = (Material)Resources.Load("M_BackgroundGlow", typeof(Material));
		Assert.Equal(background.FrontColors[1], glow.GetColor("_FrontColor"));

		// At a camera height of -1054.5 the dim sprite is expected to be half transparent.
		game.Camera.transform.position = new Vector3(0, -1054.5f, -10);
		game.Frames(1);
		Assert.Equal(0.5f, background.Dim.GetComponent<SpriteRenderer>().color.a, 2);
		float camera = game.Camera.transform.position.y;
		GameObject[] pieces = Pieces("background");
		// Pieces come in pairs and stay within 36 units of the camera, with some more than 20
		// below it and some more than 20 above it.
		Assert.True(pieces.Length % 2 == 0);
		Assert.All(pieces, p => Assert.InRange(p.transform.position.y - camera, -36f, 36f));
		Assert.Contains(pieces, p => p.transform.position.y - camera < -20);
		Assert.Contains(pieces, p => p.transform.position.y - camera > 20);

		float y = pieces[0].transform.position.y;
		game.Frames(1);
		Assert.True(pieces[0].transform.position.y < y);
		// A piece left behind is destroyed with its own material.
		Material left = pieces[0].GetComponent<SpriteRenderer>().material;
		game.Camera.transform.position = new Vector3(0, -10000, -10);
		game.Frames(1);
		Assert.Equal(0.2f, background.Velocity, 3);
		// A destroyed engine object compares equal to null, so this shows that both the piece and
		// its material are gone.
		Assert.True(pieces[0] == null && left == null);
		pieces = Pieces("background");

		// Back on the main screen the speed returns to its minimum, the dim clears, and pieces
		// move upward instead of down.
		game.Menu.CurrentScreen = "screen_main";
		game.Frames(1);
		Assert.Equal(background.MinVelocity, background.Velocity);
		Assert.Equal(0f, background.Dim.GetComponent<SpriteRenderer>().color.a);
		y = pieces[0].transform.position.y;
		game.Frames(1);
		Assert.True(pieces[0].transform.position.y > y);

		// More columns than three: the bridge columns past the first two stay empty.
		game.Camera.transform.position = new Vector3(0, 0, -10);
		background.NumOfSlices = 4;
		background.ResetBackground(2);
		// Takes the first bridge no more than 17 below the camera and checks that it moves
		// sideways in one frame.
		GameObject bridge = Pieces("bridge").First(b => b.transform.position.y - game.Camera.transform.position.y > -17);
		float x = bridge.transform.position.x;
		game.Frames(1);
		Assert.NotEqual(x, bridge.transform.position.x);

		int theme = game.Menu.CurrentBackground;
		// Key A moves to the next theme in a cycle of six, so theme 5 wraps to 0.
		game.Run("key A");
		Assert.Equal(game.Menu.Backgrounds[(theme + 1) % 6], background.CurrentTheme);
		// The flag is set by any exception thrown during the frames above.
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void EachTransitionEffectShowsPassesOneAndCleansUp()
	{
		GameHost game = TestGame.Start();
		foreach (GameObject obj in game.Menu.BackFadeEffects)
		{
			C_FadeEffect effect = obj.GetComponent<C_FadeEffect>();
			// Counts untagged objects before the effect, so that leftovers can be detected
			// afterwards.
			int untagged = GameObject.FindGameObjectsWithTag("Untagged").Length;
			// A second call while running starts over and leaves nothing of the first behind.
			effect.RunEffect();
			game.Frames(10);
			effect.RunEffect();
			float most = 0;
			int frames = 0;
			// Tracks the highest progress seen, with the loop capped at 600 frames so a stuck
			// effect cannot hang the test.
			for (; effect.IsAnimationRunning() && frames < 600; frames++)
			{
				game.Frames(1);
				most = System.Math.Max(most, effect.GetAnimProgress());
			}
			Assert.True(most > 1.9f, obj.name);
			// Frames become seconds at 60 per second, so 120 frames (2 s) falls inside the
			// accepted 1.5 to 2.4 s.
			Assert.InRange(frames / 60f, 1.5f, 2.4f);
			// Every effect except the plant one must have hidden its sprite when it ends.
			Assert.False(obj.GetComponent<SpriteRenderer>().enabled && !(effect is C_PlantGrow), obj.name);
			Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "particle");
			Assert.Equal(untagged, GameObject.FindGameObjectsWithTag("Untagged").Length);
		}
		// The effect at index 3 is the plant one, and all of its plant meshes are hidden after it
		// has run.
		Assert.All(game.Menu.BackFadeEffects[3].GetComponent<C_PlantGrow>().Plants, p => Assert.False(p.GetComponent<MeshRenderer>().enabled));

		// Strips are placed in the effect's own frame wherever the effect stands.
		GameObject plant = new GameObject("plant");
		plant.transform.position = new Vector3(4, 2, 0);
		plant.transform.localScale = new Vector3(2, 2, 1);
		plant.AddComponent<SpriteRenderer>();
		C_PlantGrow grow = plant.AddComponent<C_PlantGrow>();
		grow.material = new Material();
		grow.Fade = GameObject.Find("fx_plant_fade");
		game.Frames(1);
		// Strip 1 is expected at local x 3 with scale (0.7, 2, 1), even though the parent sits at
		// (4, 2) with scale 2.
		Assert.Equal(3f, grow.Plants[1].transform.localPosition.x, 3);
		Assert.Equal(new Vector3(0.7f, 2, 1), grow.Plants[1].transform.localScale);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void SoulsMoveBetweenTheHoleEndsLeavingFadingMarkersAndHoldWhileStopped()
	{
		GameHost game = TestGame.StartRun();
		// A drop chance of 1 lets boards carry souls. The loop releases boards on a pass until one
		// holds a soul.
		game.Platforms.DropPropability = 1;
		C_PlatformController.Platform board;
		while ((board = C_PlatformController.Platforms.FirstOrDefault(p => p.Soul != null)).Soul == null)
			TestGame.ReleaseWhen(game, 0);
		C_SoulController soul = board.Soul.GetComponent<C_SoulController>();
		for (int frame = 0; frame < 60; frame++)
		{
			// Boards are released as they come, so the run goes on.
			if (TestGame.Board(TestGame.NextBoard(game)).CheckCollision(game.Camera.transform.position) == 0)
				game.Tap(0, -10);
			game.Frames(1);
			float left = System.Math.Min(board.Objects[2].transform.position.x, board.Objects[3].transform.position.x);
			float right = System.Math.Max(board.Objects[2].transform.position.x, board.Objects[3].transform.position.x);
			// The soul must stay between the hole ends, pieces 2 and 3, with 3 units of slack on
			// each side.
			Assert.InRange(soul.GetPosition().x, left - 3, right + 3);
		}
		Assert.NotEmpty(soul.Markers);
		GameObject marker = soul.Markers[0];
		float alpha = marker.GetComponent<SpriteRenderer>().color.a;
		game.Frames(1);
		// A marker either fades further within one frame or has been destroyed already.
		Assert.True(marker == null || marker.GetComponent<SpriteRenderer>().color.a < alpha);

		game.Platforms.Stop = true;
		Vector2 position = soul.CurrentPosition;
		game.Frames(5);
		// With the run stopped, the soul's position holds over five frames.
		Assert.Equal(position, soul.CurrentPosition);

		GameObject[] markers = soul.Markers.ToArray();
		// End removes every marker within one frame.
		soul.End();
		game.Frames(1);
		Assert.All(markers, m => Assert.True(m == null));
	}

	[Fact]
	public void SmallAnimationsSwingSwayPulseAndSpinWhileTheRunGoes()
	{
		GameHost game = TestGame.Start();
		Transform hand = GameObject.Find("HintSouls").transform;
		Transform pulse = GameObject.Find("notification").transform;
		// After 0.25 s the hand is turned and the pulse scale is within 4% of 1, with z left at 1.
		game.Wait(0.25f);
		Assert.NotEqual(0f, hand.localRotation.z);
		Assert.InRange(pulse.localScale.x, 0.96f, 1.04f);
		Assert.Equal(1f, pulse.localScale.z);
		// After 1.5 s in all, the hand is back at rest.
		game.Wait(1.25f);
		Assert.Equal(0f, hand.localRotation.z);
		Assert.Equal(4000, GameObject.Find("dim").GetComponent<SpriteRenderer>().material.renderQueue);

		Transform glow = GameObject.Find("player_glow").transform;
		Quaternion turned = glow.localRotation;
		game.Frames(1);
		// The glow turns each frame while the run goes on, and freezes once Stop is set.
		Assert.NotEqual(turned.z, glow.localRotation.z);
		game.Platforms.Stop = true;
		turned = glow.localRotation;
		game.Frames(1);
		Assert.Equal(turned.z, glow.localRotation.z);

		Transform sway = game.Platforms.HintHud.transform.GetChild(2);
		Vector3 at = sway.localPosition;
		game.Frames(3);
		// Child 2 of the hint sways sideways only, so its y is unchanged.
		Assert.NotEqual(at.x, sway.localPosition.x);
		Assert.Equal(at.y, sway.localPosition.y);

		bool full = Screen.fullScreen;
		// Key F toggles full screen.
		game.Run("key F");
		Assert.NotEqual(full, Screen.fullScreen);
	}

	static C_PlatformController.Platform Board(bool orientation, float holeX, float endX, float y)
	{
		// Only the hole piece (2) and the end piece (4) are placed. The other three stay at the
		// origin, and orientation true marks a board on the right.
		C_PlatformController.Platform board = new C_PlatformController.Platform();
		board.Orientation = orientation;
		board.ParentObject = new GameObject("platform");
		board.ParentObject.transform.position = new Vector3(0, y, 0);
		board.Objects = Enumerable.Range(0, 5).Select(i => new GameObject("piece")).ToList();
		board.Objects[2].transform.position = new Vector3(holeX, y, 0);
		board.Objects[4].transform.position = new Vector3(endX, y, 0);
		return board;
	}

	[Fact]
	public void CheckCollisionTellsSpikesPassAndPerfectOnBothSides()
	{
		EngineHost.Reset();
		C_PlatformController.Platform right = Board(true, 2, 7, -10);
		// Only the probe's y changes. With the board at -10 the answers are spikes at -7.5, pass
		// at -6.5, perfect at -5.15, pass at -3.0 and spikes again at -2.6.
		Assert.Equal(1, right.CheckCollision(new Vector3(0, -7.5f, 0)));
		Assert.Equal(0, right.CheckCollision(new Vector3(0, -6.5f, 0)));
		Assert.Equal(2, right.CheckCollision(new Vector3(0, -5.15f, 0)));
		Assert.Equal(0, right.CheckCollision(new Vector3(0, -3.0f, 0)));
		Assert.Equal(1, right.CheckCollision(new Vector3(0, -2.6f, 0)));

		C_PlatformController.Platform left = Board(false, -2, -7, -10);
		// The left board, with its hole at -2 and end at -7, mirrors the right one and gives the
		// same answers.
		Assert.Equal(2, left.CheckCollision(new Vector3(0, -5.15f, 0)));
		Assert.Equal(1, left.CheckCollision(new Vector3(0, -7.5f, 0)));
	}

	[Fact]
	public void NextObstaclesKeepTheirHoleInsideTheBoard()
	{
		GameHost game = TestGame.StartRun();
		// CreateNextObstacle is private and per instance, so it is found with NonPublic and
		// Instance flags.
		MethodInfo next = typeof(C_PlatformController).GetMethod("CreateNextObstacle", BindingFlags.NonPublic | BindingFlags.Instance);
		C_PlatformController.Platform board = C_PlatformController.Platforms[0];
		for (int i = 0; i < 300; i++)
		{
			board = (C_PlatformController.Platform)next.Invoke(game.Platforms, new object[] { board });
			// Over 300 generations the hole starts inside the board, is 4 to 10 wide, and ends at
			// least 3 short of the length; with a length of 20 the hole ends at 17 or before.
			Assert.InRange(board.HoleBegin, 0, board.Length);
			Assert.InRange(board.HoleEnd - board.HoleBegin, 4, 10);
			Assert.True(board.HoleEnd <= board.Length - 3);
		}
	}
}
