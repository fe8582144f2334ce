using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Scripts share static state (SaveLoad.Data, C_PlatformController.Platforms, the scene).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a save folder of its own, and drives a run by the
/// code's own state: the layout is random.
/// </summary>
static class TestGame
{
	public static string NewSaveFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
		SaveLoad.Data = null;
		return folder;
	}

	/// <summary>
	/// A start on a new save folder, with the save file first changed by <paramref name="save"/>,
	/// run until the main screen is up and its effect has ended.
	/// </summary>
	public static GameHost Start(Action<SaveData> save = null)
	{
		NewSaveFolder();
		if (save != null)
		{
			SaveLoad.Load();
			save(SaveLoad.Data);
			SaveLoad.Save();
			SaveLoad.Data = null;
		}
		C_PlatformController.Platforms.Clear();
		GameHost game = GameHost.Create();
		game.Wait(3);
		return game;
	}

	/// <summary>
	/// A start with the tutorial done, then btn_play, until the run is under way.
	/// </summary>
	public static GameHost StartRun(Action<SaveData> save = null)
	{
		GameHost game = Start(data => { data.Tutorial = true; save?.Invoke(data); });
		game.Run("tap btn_play");
		game.Wait(2);
		Assert.Equal("screen_hud", game.Menu.CurrentScreen);
		return game;
	}

	public static C_PlatformController.Platform Board(int id)
	{
		return C_PlatformController.Platforms.First(p => p.ID == id);
	}

	static int Index(int id)
	{
		return C_PlatformController.Platforms.FindIndex(p => p.ID == id);
	}

	/// <summary>
	/// The id of the next board a tap releases.
	/// </summary>
	public static int NextBoard(GameHost game)
	{
		return C_PlatformController.Platforms[game.Platforms.IsMoving.IndexOf(false)].ID;
	}

	/// <summary>
	/// Runs until the next board, released now, would meet the figure with the given answer of
	/// CheckCollision (0 pass, 1 spikes, 2 perfect), then taps the field; gives the board's id.
	/// </summary>
	public static int ReleaseWhen(GameHost game, int answer)
	{
		int id = NextBoard(game);
		for (int frame = 0; frame < 1200 && Board(id).CheckCollision(game.Camera.transform.position) != answer; frame++)
			game.Frames(1);
		Assert.Equal(answer, Board(id).CheckCollision(game.Camera.transform.position));
		game.Tap(0, -10);
		return id;
	}

	/// <summary>
	/// Runs until the board is counted as passed or the run stops.
	/// </summary>
	public static void UntilPassed(GameHost game, int id)
	{
		for (int frame = 0; frame < 1200 && !game.Platforms.Counted[Index(id)] && !game.Platforms.Stop; frame++)
			game.Frames(1);
	}

	/// <summary>
	/// Releases the next board onto its spikes and runs until the screen has changed and its
	/// effect has ended.
	/// </summary>
	public static void Fail(GameHost game)
	{
		ReleaseWhen(game, 1);
		for (int frame = 0; frame < 1200 && game.Menu.CurrentScreen == "screen_hud"; frame++)
			game.Frames(1);
		game.Wait(1.5f);
	}
}
