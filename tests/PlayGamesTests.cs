/*
 * Exercises Play Games sign-in sync, the leaderboard and achievement buttons, the cappuccino
 * screen and the rate and like links. Each test drives a GameHost through text commands such as
 * "tap name" and "key Escape", then checks save data, screen names, object positions and
 * Application.lastOpenedURL. Completed reads achievement state through the Social API. Printed
 * captures what the game writes to the console while a command runs, for buttons whose effect is
 * only printed.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Jobs 10 and 11: Play Games, the cappuccino screen and the links, from the start.
/// </summary>
public class PlayGamesTests
{
	/// <summary>
	/// Pairs each achievement description with the state at the same index, so both loads must
	/// return arrays of the same order and length. One frame is stepped before the arrays are read,
	/// so callbacks delivered during a frame have filled them; otherwise both would still be null.
	/// </summary>
	static string[] Completed(GameHost game)
	{
		IAchievement[] states = null;
		IAchievementDescription[] titles = null;
		Social.LoadAchievements(a => states = a);
		Social.LoadAchievementDescriptions(d => titles = d);
		game.Frames(1);
		return titles.Where((t, i) => states[i].completed).Select(t => t.title).ToArray();
	}

	/// <summary>
	/// Swaps Console.Out for a buffer during the command and the three frames after it. The finally
	/// block restores the previous writer, so a throwing command cannot leave later output going
	/// into this buffer.
	/// </summary>
	static string Printed(GameHost game, string command)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			game.Run(command);
			game.Frames(3);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void SignInSyncsAchievementsAndTheBestScoreBothWays()
	{
		// Local progress holds circle 0 and character 1 and is saved before the game exists.
		// Meanwhile two achievements and a 500 score are reported to the platform. After sign-in,
		// the asserts expect both sides merged: titles from both sets appear as completed, and the
		// local data gains character 10, circle 3 and best score 500.
		TestGame.NewSaveFolder();
		SaveLoad.Load();
		SaveLoad.Data.Circles[0] = true;
		SaveLoad.Data.Characters[1] = true;
		SaveLoad.Save();
		// Dropping the in-memory copy makes the game start from the file just written.
		SaveLoad.Data = null;
		GameHost game = GameHost.Create();
		PlayGamesPlatform.Instance.ReportProgress("achievement_vampire", 100, ok => { });
		PlayGamesPlatform.Instance.ReportProgress("achievement_greed", 100, ok => { });
		PlayGamesPlatform.Instance.ReportScore(500, "LEADERBOARD_BEST_SCORE_ID", ok => { });
		// Three seconds give sign-in and both directions of the sync time to finish before
		// anything is checked.
		game.Wait(3);

		Assert.True(Social.localUser.authenticated);
		Assert.Contains("Banker", Completed(game));
		Assert.Contains("Limbo circle", Completed(game));
		Assert.Contains("Sinner", Completed(game));
		Assert.True(SaveLoad.Data.Characters[10]);
		Assert.True(SaveLoad.Data.Circles[3]);
		Assert.Equal(500, SaveLoad.Data.BestScore);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void ButtonsReportScoresThenShowBoardsOrTheWiFiWarningWhenSignedOut()
	{
		// The save starts with 70 souls and a best of 30. The leaderboards tap should print the
		// best-score board, and the souls total should be the only score on its own board.
		GameHost game = TestGame.Start(data => { data.TotalSouls = 70; data.BestScore = 30; });
		Assert.Contains("leaderboard LEADERBOARD_BEST_SCORE_ID:", Printed(game, "tap btn_leaderboards"));
		IScore[] souls = null;
		Social.LoadScores("LEADERBOARD_TOTAL_SOULS_ID", s => souls = s);
		game.Frames(1);
		Assert.Equal(70, souls.Single().value);

		// The achievements button is tapped on the souls screen opened here and should print the
		// achievement list.
		game.Run("tap btn_souls");
		game.Wait(2);
		Assert.Contains("achievements:", Printed(game, "tap btn_achievements"));

		game = TestGame.StartRun();
		TestGame.Fail(game);
		Assert.Contains("leaderboard LEADERBOARD_BEST_SCORE_ID:", Printed(game, "tap btn_best"));
		Assert.Contains("leaderboard LEADERBOARD_TOTAL_SOULS_ID:", Printed(game, "tap btn_total"));
		Assert.Contains("leaderboard LEADERBOARD_BEST_SCORE_ID:", Printed(game, "tap btn_share_it"));

		((PlayGamesPlatform)Social.Active).SignOut();
		game.Run("tap btn_best");
		Assert.Equal(0, game.Menu.WiFiWarnning.transform.position.x);

		// Offline (CheckConnection is false here), a resume does not try to sign in again.
		game.Run("pause");
		game.Run("resume");
		game.Frames(2);
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void CappuccinoScreenRemovesTheNotificationAndItsButtonsOpenLinks()
	{
		// Opening the cappuccino screen removes the notification object, while the saved
		// Notification flag is expected to be true.
		GameHost game = TestGame.Start();
		game.Run("tap btn_cappuccino");
		game.Wait(2);
		Assert.Equal("screen_cappuccino", game.Menu.CurrentScreen);
		Assert.Null(GameObject.Find("notification"));
		Assert.True(SaveLoad.Data.Notification);

		game.Run("tap btn_www");
		Assert.Equal("https://www.facebook.com/examplestudio", Application.lastOpenedURL);
		// btn_more is tapped twice: the first tap's output is checked for the more-apps ad line,
		// and lastOpenedURL is checked after the second.
		Assert.Contains("ad: more apps", Printed(game, "tap btn_more"));
		game.Run("tap btn_more");
		Assert.Equal("http://www.examplestudio.example", Application.lastOpenedURL);
		game.Run("tap btn_twitter");
		Assert.StartsWith("https://twitter.com/intent/tweet?text=", Application.lastOpenedURL);
		game.Run("tap btn_play_now_2");
		Assert.Equal("market://details?id=com.examplestudio.app3", Application.lastOpenedURL);
		game.Run("key Escape");
		game.Wait(2);
		Assert.Equal("screen_main", game.Menu.CurrentScreen);
		Assert.False(EngineHost.ExceptionThrown);

		// With Notification already true in the save, the notification object starts at local y
		// -100.
		game = TestGame.Start(data => data.Notification = true);
		Assert.Equal(-100, GameObject.Find("notification").transform.localPosition.y);
	}

	[Fact]
	public void RateItIsSavedAndThenTheLikeButtonTakesItsPlace()
	{
		// The rate button is on the after-game screen, so the run is failed first; tapping it
		// opens a store page and saves RateIt.
		GameHost game = TestGame.StartRun();
		TestGame.Fail(game);
		game.Run("tap btn_rate_it");
		Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
		Assert.True(SaveLoad.Data.RateIt);

		// After RateIt is saved, the next after-game screen puts btn_like_it at local x -1.75, and
		// tapping it opens a share page.
		game.Run("tap btn_retry");
		game.Wait(2);
		TestGame.Fail(game);
		Assert.Equal(-1.75f, GameObject.Find("btn_like_it").transform.localPosition.x);
		game.Run("tap btn_like_it");
		Assert.StartsWith("https://www.facebook.com/sharer/", Application.lastOpenedURL);
	}
}
