/*
 * Opens the souls screen through OpenSouls, which starts the game with the given save edits and
 * checks the screen name. Character taps, scroll swipes, store buttons, purchases and rewarded
 * videos are then driven. The asserts check save data, label text read through Text, and object
 * positions. Coordinate taps such as "tap 4 -2" pick characters on the shown circle by their
 * screen position.
 */
using System.Linq;
using ChartboostSDK;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7 to 9: the souls screen, the store and the rewarded video, from the start.
/// </summary>
public class SoulsTests
{
	/// <summary>
	/// Returns the spelled text of the C_TextBox on the named object. A missing object throws a
	/// null reference, because Find returns null.
	/// </summary>
	static string Text(string name)
	{
		return GameHost.Spelled(GameObject.Find(name).GetComponent<C_TextBox>());
	}

	/// <summary>
	/// save may be null, as the store tests pass it; it goes to TestGame.Start unchanged.
	/// </summary>
	static GameHost OpenSouls(System.Action<SaveData> save)
	{
		GameHost game = TestGame.Start(save);
		game.Run("tap btn_souls");
		game.Wait(2);
		Assert.Equal("screen_souls", game.Menu.CurrentScreen);
		return game;
	}

	[Fact]
	public void CharacterTapsSelectOwnedOnesAndOfferTheRestForTheirCost()
	{
		GameHost game = OpenSouls(data => { data.Circles[0] = true; data.Characters[0] = true; data.TotalSouls = 30; data.BestScore = 12; });
		Assert.Equal("30", Text("drops_counter"));
		Assert.Equal("12", Text("best_counter"));
		Assert.Equal("Limbo", Text("circle_name_0"));
		Assert.Equal(0, GameObject.Find("enabled_circle_0").transform.localPosition.x);
		Assert.True(GameObject.Find("fire_red_0_0").GetComponent<SpriteRenderer>().enabled);

		// The right-hand character is not owned, so tapping it keeps the current character at 0.
		// Its unlock button then moves to x 2 with cost 15.
		game.Run("tap 4 -2");
		Assert.Equal(0, SaveLoad.Data.CurrentCharacter);
		Assert.Equal(2, GameObject.Find("btn_unlock_0").transform.localPosition.x);
		Assert.Equal("15", Text("btn_unlock_label_0"));

		// Tapping the owned left-hand character selects it, turns its name white and hides the
		// unlock button at x -100.
		game.Run("tap -4 -2");
		Assert.Equal(0, SaveLoad.Data.CurrentCharacter);
		Assert.Equal(Color.white, GameObject.Find("character_0_name_0").transform.GetChild(0).GetComponent<SpriteRenderer>().color);
		Assert.Equal(-100, GameObject.Find("btn_unlock_0").transform.localPosition.x);

		// The middle character costs 10. Buying it with 30 souls leaves 20, owns and selects
		// character 1, and updates the counter label.
		game.Run("tap 0 -2");
		Assert.Equal("10", Text("btn_unlock_label_0"));
		game.Run("tap btn_unlock_0");
		Assert.True(SaveLoad.Data.Characters[1]);
		Assert.Equal(1, SaveLoad.Data.CurrentCharacter);
		Assert.Equal(20, SaveLoad.Data.TotalSouls);
		Assert.Equal("20", Text("drops_counter"));

		// Back on the main screen the circle 0 fire is off, and the run shows sprite 1 of
		// CharacterSprites.
		game.Run("key Escape");
		game.Wait(2);
		Assert.False(GameObject.Find("fire_red_0_0").GetComponent<SpriteRenderer>().enabled);
		game.Run("tap btn_play");
		Assert.Same(game.Menu.CharacterSprites[1], GameObject.Find("player").GetComponent<SpriteRenderer>().sprite);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void SwipesBrowseTheCirclesWithinTheNineAndLockedCirclesRefuseTaps()
	{
		GameHost game = OpenSouls(data => { data.Circles[0] = true; data.Circles[1] = true; data.TotalSouls = 5000; });
		// A swipe of -6, before the first circle, and a short one of 1.5 both leave circle 0 in
		// place.
		game.Run("swipe btn_scroll -6");
		game.Wait(1);
		Assert.Equal(0, game.Menu.circle_0.transform.position.y);
		game.Run("swipe btn_scroll 1.5");
		game.Wait(1);
		Assert.Equal(0, game.Menu.circle_0.transform.position.y);

		// A swipe of 6 moves to the second circle, shown in the circle_1 slot.
		game.Run("swipe btn_scroll 6");
		game.Wait(1);
		Assert.Equal(0, game.Menu.circle_1.transform.position.y);
		Assert.Equal("Lust", Text("circle_name_1"));
		Assert.Equal(0, GameObject.Find("enabled_circle_1").transform.localPosition.x);

		// Character 4 asks for a like instead of souls; the like unlocks it.
		game.Run("tap 0 -2");
		Assert.Equal("like the game", Text("condition_0_1").Trim());
		Assert.True(game.Menu.Btn_Like.GetComponent<SpriteRenderer>().enabled);
		game.Run("tap btn_like");
		Assert.StartsWith("https://www.facebook.com/", Application.lastOpenedURL);
		Assert.True(SaveLoad.Data.Characters[4]);
		Assert.Equal(4, SaveLoad.Data.CurrentCharacter);

		// Only circles 0 and 1 are owned, so the third is locked. A tap there plays the error
		// sound, and character 7 stays locked despite 5000 souls.
		game.Run("swipe btn_scroll 6");
		game.Wait(1);
		Assert.Equal(0, GameObject.Find("disabled_circle_0").transform.localPosition.x);
		game.Run("tap 0 -2");
		Assert.Equal("", Text("condition_0_0").Trim());
		Assert.True(game.Menu.ErrorSource.isPlaying);
		Assert.False(SaveLoad.Data.Characters[7]);

		// Seven more swipes from the third circle would go one past the ninth. The view must stop
		// on the ninth, shown in the circle_0 slot.
		for (int circle = 2; circle < 9; circle++)
		{
			game.Run("swipe btn_scroll 6");
			game.Wait(1);
		}
		Assert.Equal("Betrayal", Text("circle_name_0").Trim());
		Assert.Equal(0, game.Menu.circle_0.transform.position.y);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void StoreNeedsAConnectionAndPaidPurchasesAddSoulsNoAdsOrEverything()
	{
		GameHost game = OpenSouls(null);
		// Without a connection, each store button brings the Wi-Fi warning to x 0, and a tap at 5
		// 5 sends it back to -80. The store panel stays at -30 until it is moved by hand.
		game.Run("tap btn_store");
		Assert.Equal(0, game.Menu.WiFiWarnning.transform.position.x);
		Assert.Equal(-30, game.Menu.StorePanel.transform.position.x);
		game.Run("tap 5 5");
		Assert.Equal(-80, game.Menu.WiFiWarnning.transform.position.x);
		game.Run("tap btn_get_all");
		Assert.Equal(0, game.Menu.WiFiWarnning.transform.position.x);
		game.Run("tap 5 5");
		// Places the panel directly so its currency button can be hit.
		game.Menu.StorePanel.transform.position = new Vector3(0, 2.34f, 0);
		game.Run("tap btn_currency_00500");
		Assert.Equal(0, game.Menu.WiFiWarnning.transform.position.x);
		game.Run("tap 5 5");
		game.Run("tap btn_close");
		Assert.Equal(-30, game.Menu.StorePanel.transform.position.x);

		// A purchase of an unpaid product adds nothing. After MarkPaid, the same purchase adds 500
		// within two frames.
		OpenIAB.purchaseProduct("souls_500");
		game.Frames(1);
		Assert.Equal(0, SaveLoad.Data.TotalSouls);

		OpenIAB.MarkPaid("souls_500");
		OpenIAB.purchaseProduct("souls_500");
		game.Frames(2);
		Assert.Equal(500, SaveLoad.Data.TotalSouls);
		Assert.Equal("500", Text("drops_counter"));

		// Paid get_all sets every character and circle and moves the get-all button to local y
		// -100.
		OpenIAB.MarkPaid("get_all");
		OpenIAB.purchaseProduct("get_all");
		game.Frames(1);
		Assert.All(SaveLoad.Data.Characters, Assert.True);
		Assert.All(SaveLoad.Data.Circles, Assert.True);
		Assert.Equal(-100, GameObject.Find("btn_get_all").transform.localPosition.y);

		// Paid no_ads, bought from the main screen, sets NoAds and moves btn_souls and btn_no_ads
		// to the heights asserted.
		game.Run("key Escape");
		game.Wait(2);
		OpenIAB.MarkPaid("no_ads");
		OpenIAB.purchaseProduct("no_ads");
		game.Frames(1);
		Assert.True(SaveLoad.Data.NoAds);
		Assert.Equal(-10, GameObject.Find("btn_souls").transform.localPosition.y);
		Assert.Equal(-100, GameObject.Find("btn_no_ads").transform.localPosition.y);
		Assert.False(EngineHost.ExceptionThrown);
	}

	[Fact]
	public void RewardedVideoInTheStoreAddsAtMostTwoHundredSouls()
	{
		GameHost game = OpenSouls(null);
		// The first video gives its full 80 and updates both counters. The second is set to 500
		// but adds only 200, for a total of 280.
		Chartboost.rewardedVideoReward = 80;
		game.Menu.StorePanel.transform.position = new Vector3(0, 2.34f, 0);
		game.Run("tap btn_video");
		game.Frames(1);
		Assert.Equal(80, SaveLoad.Data.TotalSouls);
		Assert.Equal("80", Text("drops_counter"));
		Assert.Equal("80", Text("drops_counter_hud"));
		Assert.True(game.Menu.VideoLoaded);

		Chartboost.rewardedVideoReward = 500;
		game.Run("tap btn_video");
		game.Frames(1);
		Assert.Equal(280, SaveLoad.Data.TotalSouls);
	}
}
