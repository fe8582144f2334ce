/*
 * Starts the game on a fresh save folder and checks that the main screen is up, the splash is
 * gone, one run is counted and the user is signed in.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesTheMainScreenAndCountsTheRun()
	{
		GameHost game = TestGame.Start();

		Assert.Equal("screen_main", game.Menu.CurrentScreen);
		Assert.False(EngineHost.ExceptionThrown);
		Assert.Null(GameObject.Find("splash"));
		Assert.Equal(0, GameObject.Find("screen_main").transform.position.x);
		SaveLoad.Data = null;
		Assert.Equal(1, game.Storage.GetGameRun());
		Assert.True(Social.localUser.authenticated);
	}
}
