using System.IO;
using UnityEngine;
using Xunit;

// Scripts share static state (SaveLoad.Data, C_PlatformController.Platforms, the scene).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a save folder of its own.
/// </summary>
static class TestGame
{
	public static string NewSaveFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder + Path.DirectorySeparatorChar;
		SaveLoad.Data = null;
		return folder;
	}

	/// <summary>
	/// A fresh start on an empty save folder, run until the main screen is up and its effect
	/// has ended.
	/// </summary>
	public static GameHost Start()
	{
		NewSaveFolder();
		C_PlatformController.Platforms.Clear();
		GameHost game = GameHost.Create();
		game.Wait(3);
		return game;
	}
}
