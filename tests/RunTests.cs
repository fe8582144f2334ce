/*
 * Drives whole runs from the start through TestGame helpers. ReleaseWhen returns a board ID that
 * Board and UntilPassed then take. UntilPassed steps frames until that board is passed, and Fail
 * ends the run on the after-game screen. Going by the tests' own names, the value 2 gives a
 * perfect pass, 0 gives a plain one and 1 gives a release that stops the boards. The asserts then
 * read score, bonus bar alpha, save data, screen names, audio state and the interstitial counter.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 2 to 6: a run, its end, pausing, the tutorial and the video continue, from the start.
/// </summary>
public class RunTests
{
	/// <summary>
	/// Returns the tint of bonus bar number bar. The tests read only its alpha: 1 after a perfect
	/// pass, and 0 once a plain pass has cleared the bars.
	/// </summary>
	static Color BarColor(GameHost game, int bar)
	{
		return game.Platforms.Bars[bar].GetComponent<SpriteRenderer>().color;
	}

	[Fact]
	public void PlayScoresPassesFillsBonusBarsAndCatchesSouls()
	{
		GameHost game = TestGame.StartRun();
		Assert.Equal(game.Menu.Backgrounds[1], game.Background.CurrentTheme);
		Assert.True(C_PlatformController.Platforms.Count > 1);

		// Both releases are queued before either board passes. The perfect one scores 2 and lights
		// bar 0. The plain one adds 1, for a total of 3, and clears the bar again.
		int perfect = TestGame.ReleaseWhen(game, 2);
		int plain = TestGame.ReleaseWhen(game, 0);
		TestGame.UntilPassed(game, perfect);
		Assert.Equal(2, game.Menu.CurrentScore);
		Assert.Equal(1f, BarColor(game, 0).a);
		TestGame.UntilPassed(game, plain);
		Assert.Equal(3, game.Menu.CurrentScore);
		Assert.Equal(0f, BarColor(game, 0).a);

		// A free soul at the figure when its board comes near is caught once, for the bonus value.
		// A new run: waiting for a board lets the next board's moment to be released go by.
		game = TestGame.StartRun();
		// A drop chance of 1 makes boards with souls turn up quickly. The loop still skips boards
		// whose soul is missing or not Free.
		game.Platforms.DropPropability = 1;
		C_SoulController soul = null;
		while (soul == null)
		{
			int id = TestGame.ReleaseWhen(game, 0);
			if (TestGame.Board(id).Soul == null)
				continue;
			// Steps frames until the board is within 2 units of the camera height. Free is read
			// only then, because the comment above ties catching to that moment.
			while (Mathf.Abs(TestGame.Board(id).ParentObject.transform.position.y - game.Camera.transform.position.y) > 2)
				game.Frames(1);
			if (TestGame.Board(id).Soul.GetComponent<C_SoulController>().Free)
				soul = TestGame.Board(id).Soul.GetComponent<C_SoulController>();
		}
		int souls = SaveLoad.Data.TotalSouls;
		// Puts the soul at the camera position, relative to its parent, so the next frame counts
		// it as reaching the figure.
		soul.CurrentPosition = game.Camera.transform.position - soul.transform.parent.position;
		game.Frames(1);
		Assert.Equal(souls + 1, SaveLoad.Data.TotalSouls);
		Assert.Equal("" + (souls + 1), GameHost.Spelled(GameObject.Find("drops_counter_hud").GetComponent<C_TextBox>()));
		Assert.False(soul.Free);
		// Placing the caught soul there again must not count it twice, so the total stays at souls
		// + 1.
		soul.CurrentPosition = game.Camera.transform.position - soul.transform.parent.position;
		game.Frames(1);
		Assert.Equal(souls + 1, SaveLoad.Data.TotalSouls);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void FullBarsDoubleTheSoulValueUpToTheCap()
	{
		GameHost game = TestGame.StartRun();
		// With only two bars, two perfect passes fill them all. The first full set is expected to
		// show the label "bonus -2" and the full-bar sprite at alpha 1.
		game.Platforms.Bars = game.Platforms.Bars.Take(2).ToArray();
		TestGame.ReleaseWhen(game, 2);
		TestGame.UntilPassed(game, TestGame.ReleaseWhen(game, 2));
		Assert.Equal("bonus -2", GameHost.Spelled(game.Platforms.PerfectBonus.GetComponent<C_TextBox>()));
		Assert.Equal(1f, game.Platforms.FullBar.GetComponent<SpriteRenderer>().color.a);

		game = TestGame.StartRun();
		game.Platforms.Bars = game.Platforms.Bars.Take(2).ToArray();
		// BonusValue is private, so it is set through reflection before the bars fill. The label
		// must then show that same value rather than a doubled one, which is the cap the test name
		// refers to.
		typeof(C_PlatformController).GetField("BonusValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(game.Platforms, 1048576);
		TestGame.ReleaseWhen(game, 2);
		TestGame.UntilPassed(game, TestGame.ReleaseWhen(game, 2));
		Assert.Equal(1f, game.Platforms.FullBar.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal("bonus -1048576", GameHost.Spelled(game.Platforms.PerfectBonus.GetComponent<C_TextBox>()));
	}

	[Fact]
	public void EveryTenthBoardIsACircleBoardAndANewBestHeightThereUnlocksItsCircle()
	{
		// Ten plain releases reach the tenth board. It must be the only circle board among the
		// live platforms, and passing it at score 10 unlocks circle 0 and character 0 but not
		// circle 1.
		GameHost game = TestGame.StartRun();
		int last = 0;
		for (int pass = 0; pass < 10; pass++)
			last = TestGame.ReleaseWhen(game, 0);
		Assert.True(TestGame.Board(last).Circle);
		Assert.DoesNotContain(C_PlatformController.Platforms, p => p.Circle && p.ID != last);
		TestGame.UntilPassed(game, last);
		Assert.Equal(10, game.Menu.CurrentScore);
		Assert.True(SaveLoad.Data.Circles[0]);
		Assert.True(SaveLoad.Data.Characters[0]);
		Assert.False(SaveLoad.Data.Circles[1]);
	}

	[Fact]
	public void FailShowsTheAfterGameScreenAndSavesTheBest()
	{
		GameHost game = TestGame.StartRun();
		// One perfect pass gives score 2, a new record on fresh data. Clearing Data makes the
		// Storage getters read the file, which must hold best score 2 and best height 1.
		TestGame.ReleaseWhen(game, 2);
		TestGame.Fail(game);

		Assert.Equal("screen_after_game", game.Menu.CurrentScreen);
		Assert.Equal("new record!", GameHost.Spelled(GameObject.Find("score_label_ag").GetComponent<C_TextBox>()));
		Assert.Equal("2", GameHost.Spelled(GameObject.Find("score_counter_ag").GetComponent<C_TextBox>()));
		SaveLoad.Data = null;
		Assert.Equal(2, game.Storage.GetBestScore());
		Assert.Equal(1, game.Storage.GetBestHeight());
		// With no souls or circles, the souls shortcut stays at local x -200; the next test, with
		// souls and circle 0, expects it at 0.
		Assert.Equal(-200, GameObject.Find("btn_goto_souls").transform.localPosition.x);

		game.Run("tap btn_retry");
		game.Wait(2);
		Assert.Equal("screen_hud", game.Menu.CurrentScreen);
		Assert.Equal(0, game.Menu.CurrentScore);
		TestGame.Fail(game);
		// The retried run fails at 0, which is not above the best of 2, so the label falls back to
		// plain "score".
		Assert.Equal("score", GameHost.Spelled(GameObject.Find("score_label_ag").GetComponent<C_TextBox>()));

		game.Run("tap btn_home");
		game.Wait(2);
		Assert.Equal("screen_main", game.Menu.CurrentScreen);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void EveryTenthTryShowsAnInterstitialUnlessNoAdsAndSoulsToSpendOfferTheSoulsScreen()
	{
		// Across three fails in one game, the interstitial count stays 0 after the second fail and
		// reaches 1 after the third.
		GameHost game = TestGame.StartRun(data => { data.Circles[0] = true; data.TotalSouls = 10; });
		TestGame.Fail(game);
		Assert.Equal(0, GameObject.Find("btn_goto_souls").transform.localPosition.x);
		game.Run("tap btn_retry");
		game.Wait(2);
		TestGame.Fail(game);
		Assert.Equal(0, Chartboost.interstitialsShown);
		game.Run("tap btn_retry");
		game.Wait(2);
		TestGame.Fail(game);
		Assert.Equal(1, Chartboost.interstitialsShown);

		game = TestGame.StartRun(data => data.NoAds = true);
		// CurrentTry is set to 9 so this fail is the tenth try; NoAds must keep the shown count at
		// 0.
		game.Menu.CurrentTry = 9;
		TestGame.Fail(game);
		Assert.Equal(0, Chartboost.interstitialsShown);
	}

	[Fact]
	public void PauseStopsBoardsAndBackgroundSoundIsSavedHomeEndsTheRun()
	{
		GameHost game = TestGame.StartRun();
		// Camera, first board and background are recorded right after pausing, and none of them
		// may move over a full second of waiting.
		game.Run("tap btn_pause_hud");
		float y = game.Camera.transform.position.y;
		Vector3 board = C_PlatformController.Platforms[0].ParentObject.transform.position;
		GameObject piece = GameObject.Find("background");
		Vector3 back = piece.transform.position;
		game.Wait(1);
		Assert.Equal(y, game.Camera.transform.position.y);
		Assert.Equal(board, C_PlatformController.Platforms[0].ParentObject.transform.position);
		Assert.Equal(back, piece.transform.position);

		game.Run("tap btn_yes_sound_hud");
		Assert.All(game.Camera.GetComponents<AudioSource>().Concat(GameObject.Find("player").GetComponents<AudioSource>()), s => Assert.True(s.mute));
		// Clearing Data before GetSoundIsOn checks that the mute choice reached the save file, not
		// just memory.
		SaveLoad.Data = null;
		Assert.False(game.Storage.GetSoundIsOn());
		game.Run("tap btn_no_sound_hud");
		Assert.All(game.Camera.GetComponents<AudioSource>().Concat(GameObject.Find("player").GetComponents<AudioSource>()), s => Assert.False(s.mute));
		Assert.True(game.Storage.GetSoundIsOn());

		// After resuming, two frames are enough for the camera to move lower than where it paused.
		game.Run("tap btn_resume_hud");
		game.Frames(2);
		Assert.True(game.Camera.transform.position.y < y);

		// During play, Escape toggles Stop: the first press pauses and the second resumes.
		game.Run("key Escape");
		Assert.True(game.Platforms.Stop);
		game.Run("key Escape");
		Assert.False(game.Platforms.Stop);

		game.Run("tap btn_pause_hud");
		game.Run("tap btn_home_hud");
		game.Wait(2);
		Assert.Equal("screen_main", game.Menu.CurrentScreen);
	}

	[Fact]
	public void EscapeGoesBackToTheMainScreen()
	{
		GameHost game = TestGame.Start();
		foreach (string button in new[] { "btn_souls", "btn_cappuccino" })
		{
			game.Run("tap " + button);
			game.Wait(2);
			Assert.NotEqual("screen_main", game.Menu.CurrentScreen);
			game.Run("key Escape");
			game.Wait(2);
			Assert.Equal("screen_main", game.Menu.CurrentScreen);
		}
		// The after-game screen of a retried run must also go home on Escape.
		game = TestGame.StartRun();
		TestGame.Fail(game);
		game.Run("tap btn_retry");
		game.Wait(2);
		TestGame.Fail(game);
		game.Run("key Escape");
		game.Wait(2);
		Assert.Equal("screen_main", game.Menu.CurrentScreen);

		// What the runs hid comes back: the fire rings of the souls screen.
		game.Run("tap btn_souls");
		game.Wait(2);
		// At least one untagged object named circle must have its renderer on again.
		Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "circle" && o.GetComponent<SpriteRenderer>().enabled);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void TutorialStopsAtPerfectHolesAndReleasesOnlyThere()
	{
		GameHost game = TestGame.Start();
		game.Run("tap btn_play");
		game.Wait(0.5f);
		// A tap below the center just after Play must leave every IsMoving entry false, so nothing
		// is released yet.
		game.Tap(0, -10);
		Assert.DoesNotContain(true, game.Platforms.IsMoving);

		for (int hint = 0; hint < 8; hint++)
		{
			// Waits at most 1200 frames for the boards to stop at the next hint, ending early once
			// Stop is set.
			for (int frame = 0; frame < 1200 && !game.Platforms.Stop; frame++)
				game.Frames(1);
			int id = TestGame.NextBoard(game);
			Assert.True(game.Platforms.HintHud.GetComponent<SpriteRenderer>().enabled);
			// The stop point must be a perfect spot (CheckCollision 2 at the camera). Every board
			// after the first must have a hole 10 wide.
			Assert.Equal(2, TestGame.Board(id).CheckCollision(game.Camera.transform.position));
			if (id > 0)
				Assert.Equal(10, TestGame.Board(id).HoleEnd - TestGame.Board(id).HoleBegin);
			game.Tap(0, -10);
			Assert.False(game.Platforms.HintHud.GetComponent<SpriteRenderer>().enabled);
			TestGame.UntilPassed(game, id);
		}
		// Eight perfect passes at 2 each give 16.
		Assert.Equal(16, game.Menu.CurrentScore);
		SaveLoad.Data = null;
		Assert.True(game.Storage.GetTutorial());
	}

	[Fact]
	public void VideoContinuesTheRunPastTheFailingBoardOrClosesToTheAfterGameScreen()
	{
		GameHost game = TestGame.StartRun();
		// The reward is set to 500 to check the cap. With score 60, a release on value 1 stops the
		// boards, and the video background is expected at x 0.
		Chartboost.rewardedVideoReward = 500;
		game.Menu.CurrentScore = 60;
		int id = TestGame.ReleaseWhen(game, 1);
		for (int frame = 0; frame < 1200 && !game.Platforms.Stop; frame++)
			game.Frames(1);
		Assert.Equal(0, GameObject.Find("background_video").transform.position.x);
		game.Wait(1);
		Assert.Equal(1f, GameObject.Find("video_stripe").transform.GetChild(2).GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(0f, GameObject.Find("video_stripe").transform.GetChild(8).GetComponent<SpriteRenderer>().color.a);

		game.Run("tap btn_video_hud");
		game.Frames(1);
		// The 500 reward adds only 200 souls, the same limit the store video test checks; the
		// boards then move again.
		Assert.Equal(200, SaveLoad.Data.TotalSouls);
		Assert.False(game.Platforms.Stop);
		// The run goes on past the very board that failed.
		TestGame.UntilPassed(game, id);
		Assert.Equal("screen_hud", game.Menu.CurrentScreen);

		// Only once per run: the next fail ends it.
		TestGame.Fail(game);
		Assert.Equal("screen_after_game", game.Menu.CurrentScreen);

		game = TestGame.StartRun();
		game.Menu.CurrentScore = 60;
		TestGame.ReleaseWhen(game, 1);
		for (int frame = 0; frame < 1200 && !game.Platforms.Stop; frame++)
			game.Frames(1);
		// Closing the video instead of watching it ends the run on the after-game screen.
		game.Run("tap btn_close_video");
		game.Wait(2);
		Assert.Equal("screen_after_game", game.Menu.CurrentScreen);
		Assert.False(EngineHost.ExceptionThrown);
	}
}
