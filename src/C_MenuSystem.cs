/*
 * Runs the game's menus, HUD and store. It keeps track of which screen is shown and swaps screens
 * once a fade has progressed far enough. It turns touches or mouse presses into button actions by
 * hit-testing sprite bounds, and it starts, pauses and ends play through C_PlatformController.
 * Progress such as souls, best score and height, unlocked characters and circles, sound and no-ads
 * is read and written through the C_Storage component on the same object, which Start fetches, so
 * Start must run before any other member touches Storage. Purchases go through OpenIAB, ads and
 * rewarded videos through Chartboost, and achievements and leaderboards through Google Play Games.
 * Their callbacks, wired in Start, write Storage and refresh labels found by object name. A screen
 * change is requested by setting ScreenToChange and calling RunEffect, and Update applies it
 * later.
 */
using UnityEngine;
using ChartboostSDK;
using System.Collections.Generic;
using System;
using OnePF;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine.SocialPlatforms;
using System.Net;
using System.IO;

using UnityEngine.UI;
using GooglePlayGames.BasicApi.SavedGame;

public class C_MenuSystem : MonoBehaviour {
	/// <summary>
	/// Name of the AllScreens entry currently moved to the origin. Escape handling, tap handling
	/// and ChangeScreen compare it against literal screen names.
	/// </summary>
	public string CurrentScreen = "screen_hud";
	/// <summary>
	/// Pending screen name, with empty meaning none. Update hands it to ChangeScreen once the back
	/// fade's progress passes 1. Start sets it to "screen_main", so the main menu is the first
	/// screen after the splash.
	/// </summary>
	public string ScreenToChange = string.Empty;
	
	/// <summary>
	/// Root object of every screen. ChangeScreen matches entries by name and moves the shown one to
	/// x = 0. The hit test in Update only searches screens whose x is exactly 0.
	/// </summary>
	public GameObject[] AllScreens;
	
	/// <summary>
	/// Press latch. It is set on the first frame a press moves the platform or triggers a
	/// non-scroll button, and cleared only on a frame with no touch and no mouse button. One press
	/// therefore acts once, even though the hit test runs every frame it is held.
	/// </summary>
	private bool Touch = false;
	/// <summary>
	/// Width divided by height, set in Start. It stretches the horizontal world span to 32 * Ratio
	/// units centred on 0.
	/// </summary>
	private float Ratio = 0f;
	
	/// <summary>
	/// World y where the current press began. dy is the current y minus by: the vertical drag that
	/// scrolls the circle panels.
	/// </summary>
	private float by = 0f;
	private float dy = 0f;
	/// <summary>
	/// True on the frame a press is released. It marks a finished tap or swipe for the circle
	/// browser and blocks non-scroll buttons on that frame.
	/// </summary>
	private bool EndTouch = false;
	/// <summary>
	/// World x at release. It picks which of the three characters in the shown circle was tapped.
	/// </summary>
	private float ex = 0f;
	
	/// <summary>
	/// Index of the circle shown and of the circle being scrolled to. While the two differ, Update
	/// eases the panels and scroll input is ignored. Even circles are drawn on circle_0 and odd
	/// circles on circle_1.
	/// </summary>
	private int CurrentCircle = 0;
	private int NextCircle = 0;
	/// <summary>
	/// Vertical gap between the two circle panels. The neighbouring circle is always placed this
	/// far above or below the current one.
	/// </summary>
	private float CirclesDistance = 30f;
	public GameObject circle_0;
	public GameObject circle_1;
	
	/// <summary>
	/// Counts after-game screens since the souls shortcut was last offered. The offer needs a value
	/// of at least 5, and starting at 10 lets the first game already qualify.
	/// </summary>
	public int LastGoToSoulsShow = 10;
	
	/// <summary>
	/// Seconds the splash stays up. Until it runs out, Update only runs the button pulse and the
	/// login timer.
	/// </summary>
	private float splashTime = 1.0f;
	private bool splash = true;
	
	/// <summary>
	/// Back and front fade objects of the current theme, chosen in RunEffect. Update reads the back
	/// one's progress to time screen swaps, so it must always be set.
	/// </summary>
	public GameObject CurrentFadeObject1;
	public GameObject CurrentFadeObject2;

	/// <summary>
	/// Flame tints, indexed by circle number. They are used for unlocked characters; locked ones
	/// use RedDisabled and YellowDisabled.
	/// </summary>
	public Color[] BackFireColors;
	public Color[] FrontFireColors;
	/// <summary>
	/// Fade objects, indexed by C_BackgroundMovement.CurrentTheme. A FrontFadeEffects entry may be
	/// null, but a BackFadeEffects entry may not.
	/// </summary>
	public GameObject[] BackFadeEffects;
	public GameObject[] FrontFadeEffects;
	
	/// <summary>
	/// Indexed by character number, which is circle * 3 + slot. For example, slot 2 of circle 1 is
	/// entry 5. The glow array uses the same index for the player's first child.
	/// </summary>
	public Sprite[] CharacterSprites;
	public Sprite[] CharacterGlowSprites;
	
	/// <summary>
	/// CurrentBackground indexes Backgrounds when a run starts. CurrentTry counts finished runs,
	/// and every tenth one shows an interstitial unless ads are removed. Starting from 7, the first
	/// interstitial comes at the third game over (8, 9, 10).
	/// </summary>
	public int CurrentBackground = 1;
	public int CurrentTry = 7;
	
	/// <summary>
	/// Circle title and number labels on panel 0 and panel 1.
	/// </summary>
	public GameObject circle_name_0;
	public GameObject circle_number_0;
	public GameObject circle_name_1;
	public GameObject circle_number_1;
	
	/// <summary>
	/// Name labels for slots 0–2 on panel 0. White marks the selected character and black marks the
	/// others.
	/// </summary>
	public GameObject character_0_name_0;
	public GameObject character_1_name_0;
	public GameObject character_2_name_0;
	
	public GameObject character_0_name_1;
	public GameObject character_1_name_1;
	public GameObject character_2_name_1;
	
	/// <summary>
	/// Character images for slots 0–2 on each panel. A locked character is tinted black as a
	/// silhouette.
	/// </summary>
	public GameObject character0_0;
	public GameObject character1_0;
	public GameObject character2_0;
	
	public GameObject character0_1;
	public GameObject character1_1;
	public GameObject character2_1;
	
	/// <summary>
	/// Back flame sprite behind each slot, tinted by circle or with RedDisabled when the slot's
	/// character is locked.
	/// </summary>
	public GameObject fire_red_0_0;
	public GameObject fire_red_1_0;
	public GameObject fire_red_2_0;
	
	public GameObject fire_red_0_1;
	public GameObject fire_red_1_1;
	public GameObject fire_red_2_1;
	
	/// <summary>
	/// Front flame sprite for each slot, tinted by circle or with YellowDisabled when the slot's
	/// character is locked.
	/// </summary>
	public GameObject fire_yellow_0_0;
	public GameObject fire_yellow_1_0;
	public GameObject fire_yellow_2_0;
	
	public GameObject fire_yellow_0_1;
	public GameObject fire_yellow_1_1;
	public GameObject fire_yellow_2_1;
	
	/// <summary>
	/// Unlock hint lines; the last digit is the panel. A single space is written to clear them.
	/// </summary>
	public GameObject condition_0_0;
	public GameObject condition_1_0;
	public GameObject condition_0_1;
	public GameObject condition_1_1;
	/// <summary>
	/// Buttons that unlock the rate and like characters. They are shown only while that locked
	/// character is tapped.
	/// </summary>
	public GameObject Btn_Rate;
	public GameObject Btn_Like;
	
	/// <summary>
	/// Character numbers unlocked by the like and rate buttons instead of souls. With three slots
	/// per circle, 4 is the middle slot of circle 1 and 7 the middle slot of circle 2.
	/// </summary>
	private int CharacterLike = 4;
	private int CharacterRate = 7;
	
	/// <summary>
	/// Dim has its colour cleared on every screen change. WiFiWarnning counts as shown whenever its
	/// x is exactly 0, and while shown it captures all input.
	/// </summary>
	public GameObject Dim;
	public GameObject WiFiWarnning;
	
	/// <summary>
	/// Button pulse state. ButtonAnimationTime falls from 1 to 0 at 5 per second, and the scale is
	/// ButtonStartScale + time * 0.3. A pulse lasts 0.2 s and ends exactly at the start scale.
	/// </summary>
	private GameObject ButtonToMove;
	private float ButtonStartScale = 0f;
	private float ButtonAnimationTime = 0f;
	
	/// <summary>
	/// Flame tints for locked characters.
	/// </summary>
	public Color RedDisabled;
	public Color YellowDisabled;
	
	/// <summary>
	/// Store overlay. Moving it to x = 0 shows it and x = -30 hides it. Circle scrolling is ignored
	/// while its x is 0.
	/// </summary>
	public GameObject StorePanel;
	
	/// <summary>
	/// Start overwrites all five sources from this object's first five AudioSource components, so
	/// inspector assignments are replaced.
	/// </summary>
	public AudioSource MenuSource;
	public AudioSource GameSource;
	public AudioSource ClickSource;
	public AudioSource ErrorSource;
	public AudioSource NewRecordSource;

	/// <summary>
	/// Last character tapped on the souls screen. The unlock button buys and selects it.
	/// </summary>
	private int CurrentSelectedCharacter;
	
	/// <summary>
	/// Soul pack product ids. Start maps each to the same id on the Google store. The currency
	/// button's name chooses one by its amount.
	/// </summary>
	private const string SKU_100_SOULS = "souls_100";
	private const string SKU_500_SOULS = "souls_500";
	private const string SKU_1000_SOULS = "souls_1000";
	private const string SKU_5000_SOULS = "souls_5000";
	private const string SKU_10000_SOULS = "souls_10000";
	private const string SKU_50000_SOULS = "souls_50000";
	
	/// <summary>
	/// Non-consumable products. Their ids are also matched as substrings of button names in
	/// InterpreteButton.
	/// </summary>
	private const string SKU_NO_ADS = "no_ads";
	private const string SKU_GET_ALL = "get_all";

	/// <summary>
	/// Per-run counters, zeroed by ResetScore. Height counts only non-bonus AddScore calls.
	/// </summary>
	public int CurrentScore = 0;
	private int CurrentHeight = 0;
	
	/// <summary>
	/// Found by the name "player" in Start. Its six audio sources follow the sound setting together
	/// with this object's sources.
	/// </summary>
	private GameObject PlayerObject;
	
	/// <summary>
	/// Hint shown when the souls screen opens at circle 0. It is moved away as soon as the panels
	/// are dragged.
	/// </summary>
	public GameObject HintSouls;
	public GameObject ButtonRetry;
	
	private C_Storage Storage;
	
	/// <summary>
	/// Untagged objects that EnterGameplay deactivated, kept so ExitGameplay can bring them back.
	/// It starts empty, so ExitGameplay does nothing before the first run.
	/// </summary>
	private GameObject[] NonGameplayObjects = new GameObject[0];
	
	/// <summary>
	/// True after a rewarded video is cached. It is cleared when loading fails or a video is shown.
	/// </summary>
	public bool VideoLoaded = false;

	/// <summary>
	/// Set once OpenIAB reports billing as supported. The store, currency, get-all and no-ads
	/// buttons show the warning while it is false.
	/// </summary>
	private bool _isInitialized = false;

	string androidAppToken = "YOUR_ANDROID_APP_TOKEN"; 
	string androidAppSecret = "YOUR_ANDROID_APP_SECRET";

	/// <summary>
	/// False when the rewarded video was started from the HUD video button and true for the other
	/// video button. On completion, false also makes the platform controller ignore a platform.
	/// </summary>
	private bool GainReward = false;
	
	/// <summary>
	/// Blocks the caller until a plain HTTP GET answers or times out. It returns true only for a
	/// 200–298 status whose first 80 body characters contain the marker text. Store, purchase and
	/// login paths call it first.
	/// </summary>
	public bool CheckConnection() {
		string htmlText = string.Empty;
		HttpWebRequest request;
		request = (HttpWebRequest)WebRequest.Create("http://google.com");
		// The game waits on this answer, so a slow or absent network gives up after 5 s.
		request.Timeout = 5000;
		// Both the connect wait and the body read are limited to the same 5 s.
		request.ReadWriteTimeout = 5000;
		
		try {
			HttpWebResponse resp;
			StreamReader sr;
			using (resp = (HttpWebResponse)request.GetResponse())
			{
				// Any other status leaves htmlText empty, so the result is false.
				bool getRequest = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				
				if (getRequest)
				{
					using (sr = new StreamReader(resp.GetResponseStream()))
					{
						// Only one block of up to 80 characters is read. Unfilled slots stay '\0'
						// and are appended too, which does not affect Contains, so the marker must
						// fall inside those 80 characters.
						var titleFilterArray = new Char[80];
						sr.ReadBlock(titleFilterArray, 0, titleFilterArray.Length);
						foreach (Char c in titleFilterArray)
						{
							htmlText += c;
						}
					}
				}
			}
		}
		catch
		{
			
			// Any failure, such as a timeout, a name lookup error or a WebException on an error
			// status, counts as no connection.
			return false;
		}
		return htmlText.Contains("schema.org/WebPage");
	}
	
	public void AddDrop(int number) {
		// The label shows the total read back from Storage after the change, not a local sum.
		Storage.ChangeTotalSouls(number);
		int totalDrop = Storage.GetTotalSouls();
		GameObject.Find("drops_counter_hud").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
	}
	
	/// <summary>
	/// Bonus points add to the score but not to the height. A non-bonus step that beats the stored
	/// best height on an exact multiple of CircleHeight unlocks circle height / CircleHeight - 1.
	/// For example, with CircleHeight 50, height 100 unlocks circle 1.
	/// </summary>
	public void AddScore(int number, bool bonus) {
		CurrentScore += number;
		
		if (!bonus) {
			CurrentHeight++;
			
			// The stored best height changes only in ChangeScreen at game over, so unlocks happen
			// only beyond the best of earlier runs.
			if (CurrentHeight > Storage.GetBestHeight()) {
				if (CurrentHeight % GetComponent<C_PlatformController>().CircleHeight == 0) {
					int c = (CurrentHeight / GetComponent<C_PlatformController>().CircleHeight) - 1;
					
					// An already unlocked circle is skipped.
					if (!Storage.GetCircle(c)) {
						Storage.UnlockCircle(c);
					} 
				}
			}
		}
		
		GameObject.Find("score_counter_hud").GetComponent<C_TextBox>().SetText(string.Empty + CurrentScore);
	}
	
	/// <summary>
	/// Zeroes the run counters and rewrites both HUD counters. The souls label shows the stored
	/// total, because souls persist across runs.
	/// </summary>
	public void ResetScore() {
		CurrentScore = 0;
		CurrentHeight = 0;
		GameObject.Find("score_counter_hud").GetComponent<C_TextBox>().SetText(string.Empty + CurrentScore);
		
		int totalDrop = Storage.GetTotalSouls();
		GameObject.Find("drops_counter_hud").GetComponent<C_TextBox>().SetText(string.Empty  + totalDrop);
	}
	
	
	private void billingSupportedEvent() {
		// OpenIAB calls this after init succeeds. The owned products arrive later in
		// queryInventorySucceededEvent.
		_isInitialized = true;
		OpenIAB.queryInventory();
	}
	
	/// <summary>
	/// Leaves _isInitialized false, so store buttons keep showing the connection warning.
	/// </summary>
	private void billingNotSupportedEvent( string error ) {
	}
	
	/// <summary>
	/// Restores non-consumable purchases. Soul packs are consumed when bought, so only no_ads and
	/// get_all are checked. Unlike purchaseSucceededEvent, no achievements are reported here.
	/// </summary>
	private void queryInventorySucceededEvent( Inventory inventory )
	{
		if (inventory.HasPurchase(SKU_NO_ADS)) {
			Storage.ChangeNoAds(true);
		} 
		
		if (inventory.HasPurchase(SKU_GET_ALL)) {
			// Get-all enables every character, and then number of characters / 3 circles, because
			// each circle holds three characters.
			for (int i = 0; i < Storage.GetNumberOfCharacter(); i++) {
				Storage.UnlockCharacter(i);
			}
			
			for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
				Storage.UnlockCircle(i);
			}
		} 
		
		// Re-lays out the buttons so those for owned products disappear.
		RemoveButtons();
	}
	
	/// <summary>
	/// Derives button layout from stored state. Owning no-ads parks its button at y = -100 and
	/// spreads the other three at x -3.5, 0 and 3.5. Every character being enabled does the same
	/// for the get-all row. A seen notification is parked away. It runs after every screen change
	/// and purchase, so the layout always follows Storage.
	/// </summary>
	public void RemoveButtons() {
		if (Storage.GetNoAds()) {
			GameObject.Find("btn_leaderboards").transform.localPosition = new Vector3(-3.5f, -10f, 0);
			GameObject.Find("btn_souls").transform.localPosition = new Vector3(0f, -10f, 0);
			GameObject.Find("btn_cappuccino").transform.localPosition = new Vector3(3.5f, -10f, 0);
			
			GameObject.Find("btn_no_ads").transform.localPosition = new Vector3(0f, -100, 0);
		}
		
		// The notification object is destroyed by the cappuccino button, so it may no longer
		// exist.
		if (Storage.GetNotification() && GameObject.Find("notification") != null) {
			GameObject.Find("notification").transform.localPosition = new Vector3(0, -100, 0);
		}
		
		// With zero characters this stays true and the get-all row is rearranged.
		bool allUnlocked = true;
		for (int i=0;i<Storage.GetNumberOfCharacter();i++) {
			if (!Storage.IsCharacterEnable(i)) {
				allUnlocked = false;
				break;
			}
		}
		
		if (allUnlocked) {
			GameObject.Find("btn_home_s").transform.localPosition = new Vector3(-3.5f, -12, -3f);
			GameObject.Find("btn_achievements").transform.localPosition = new Vector3(0f, -12, -3f);
			GameObject.Find("btn_store").transform.localPosition = new Vector3(3.5f, -12, -3f);
			
			GameObject.Find("btn_get_all").transform.localPosition = new Vector3(0f, -100, -3f);
		}
	}
	
	/// <summary>
	/// No handling: owned products are not restored this session.
	/// </summary>
	private void queryInventoryFailedEvent( string error )
	{
	}
	
	/// <summary>
	/// Soul packs add their amount, refresh the store counter and are consumed so they can be
	/// bought again. no_ads is not consumed, so the inventory query can restore it later. get_all
	/// unlocks and reports everything, then redraws the circle panel. An unknown SKU only reaches
	/// RemoveButtons.
	/// </summary>
	private void purchaseSucceededEvent(Purchase purchase) {
		if (purchase.Sku == SKU_NO_ADS) {
			Storage.ChangeNoAds(true);
		} else if (purchase.Sku == SKU_100_SOULS) {
			// The amount is added before the consume call, so a failed consume does not take souls
			// back.
			Storage.ChangeTotalSouls(100);
			int totalDrop = Storage.GetTotalSouls();
			GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
			OpenIAB.consumeProduct(purchase);
		} else if (purchase.Sku == SKU_500_SOULS) {
			Storage.ChangeTotalSouls(500);
			int totalDrop = Storage.GetTotalSouls();
			GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
			OpenIAB.consumeProduct(purchase);
		} else if (purchase.Sku == SKU_1000_SOULS) {
			Storage.ChangeTotalSouls(1000);
			int totalDrop = Storage.GetTotalSouls();
			GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
			OpenIAB.consumeProduct(purchase);
		} else if (purchase.Sku == SKU_5000_SOULS) {
			Storage.ChangeTotalSouls(5000);
			int totalDrop = Storage.GetTotalSouls();
			GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
			OpenIAB.consumeProduct(purchase);
		} else if (purchase.Sku == SKU_10000_SOULS) {
			Storage.ChangeTotalSouls(10000);
			int totalDrop = Storage.GetTotalSouls();
			GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
			OpenIAB.consumeProduct(purchase);
		} else if (purchase.Sku == SKU_50000_SOULS) {
			Storage.ChangeTotalSouls(50000);
			int totalDrop = Storage.GetTotalSouls();
			GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
			OpenIAB.consumeProduct(purchase);
		} else if (purchase.Sku == SKU_GET_ALL) {
			// Unlike the inventory restore, each unlock here is also reported as an achievement.
			for (int i = 0; i < Storage.GetNumberOfCharacter(); i++) {
				Storage.UnlockCharacter(i);
				UnlockAchievement(Storage.GetCharactersNames(i));
			}
			
			for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
				Storage.UnlockCircle(i);
				UnlockAchievement(Storage.GetCircleNames(i));
			}
			
			RefreshCurrentCircle();
		}
		
		RemoveButtons();
	}
	
	/// <summary>
	/// No handling: a failed or cancelled purchase changes nothing.
	/// </summary>
	private void purchaseFailedEvent( int errorCode, string errorMessage )
	{
	}
	
	/// <summary>
	/// Nothing is done on consume; souls were already granted when the purchase succeeded.
	/// </summary>
	private void consumePurchaseSucceededEvent( Purchase purchase )
	{
	}
	
	/// <summary>
	/// A failed consume is ignored.
	/// </summary>
	private void consumePurchaseFailedEvent( string error )
	{
	}

	
	// Use this for initialization
	void Start () {
		// Handlers are attached before OpenIAB.init, so they are in place when its callbacks
		// arrive.
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		
		// Each product id maps to the identical id on the Google store.
		OpenIAB.mapSku(SKU_100_SOULS, OpenIAB_Android.STORE_GOOGLE, SKU_100_SOULS);
		OpenIAB.mapSku(SKU_500_SOULS, OpenIAB_Android.STORE_GOOGLE, SKU_500_SOULS);
		OpenIAB.mapSku(SKU_1000_SOULS, OpenIAB_Android.STORE_GOOGLE, SKU_1000_SOULS);
		OpenIAB.mapSku(SKU_5000_SOULS, OpenIAB_Android.STORE_GOOGLE, SKU_5000_SOULS);
		OpenIAB.mapSku(SKU_10000_SOULS, OpenIAB_Android.STORE_GOOGLE, SKU_10000_SOULS);
		OpenIAB.mapSku(SKU_50000_SOULS, OpenIAB_Android.STORE_GOOGLE, SKU_50000_SOULS);
		
		OpenIAB.mapSku(SKU_NO_ADS, OpenIAB_Android.STORE_GOOGLE, SKU_NO_ADS);
		
		OpenIAB.mapSku(SKU_GET_ALL, OpenIAB_Android.STORE_GOOGLE, SKU_GET_ALL);
		
		var googleSKU = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		// Inventory is not checked during init. It is queried only from billingSupportedEvent.
		// Only the Google store is searched, with waits of 20 s for inventory and 10 s for
		// discovery.
		Options o = new Options();
		o.checkInventoryTimeoutMs = 20000;
		o.discoveryTimeoutMs = 10000;
		o.checkInventory = false;
		o.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
		o.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
		o.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
		o.storeKeys = new Dictionary<string, string> {
			{ OpenIAB_Android.STORE_GOOGLE, googleSKU }
		};
		o.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
		OpenIAB.init(o);
		
		// Rewarded video events grant souls and swap the video button with the 100-souls button.
		// Every interstitial event caches the next interstitial.
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		
		// Until a video is cached, the 100-souls purchase button holds the slot and the video
		// button is parked at y = -200.9. didCacheRewardedVideo reverses this.
		GameObject.Find("btn_currency_00100").transform.localPosition = new Vector3(-2.4f, -0.9f, -4);
		GameObject.Find("btn_video").transform.localPosition = new Vector3(-2.4f, -200.9f, -4);
		
		// Pre-caches each location used later: the rewarded video, more apps and interstitials.
		Chartboost.cacheRewardedVideo(CBLocation.GameScreen);
		Chartboost.cacheMoreApps(CBLocation.MainMenu);
		Chartboost.cacheInterstitial(CBLocation.HomeScreen);
		
		// Must come before the mute lines below, which read the sound setting from it.
		Storage = GetComponent<C_Storage>();
		
		PlayerObject = GameObject.Find("player");
		// Mutes five sources here and six on the player according to the saved setting. The
		// indices require at least that many components.
		GetComponents<AudioSource>()[0].mute = !Storage.GetSoundIsOn();
		GetComponents<AudioSource>()[1].mute = !Storage.GetSoundIsOn();
		GetComponents<AudioSource>()[2].mute = !Storage.GetSoundIsOn();
		GetComponents<AudioSource>()[3].mute = !Storage.GetSoundIsOn();
		GetComponents<AudioSource>()[4].mute = !Storage.GetSoundIsOn();
		PlayerObject.GetComponents<AudioSource>()[0].mute = !Storage.GetSoundIsOn();
		PlayerObject.GetComponents<AudioSource>()[1].mute = !Storage.GetSoundIsOn();
		PlayerObject.GetComponents<AudioSource>()[2].mute = !Storage.GetSoundIsOn();
		PlayerObject.GetComponents<AudioSource>()[3].mute = !Storage.GetSoundIsOn();
		PlayerObject.GetComponents<AudioSource>()[4].mute = !Storage.GetSoundIsOn();
		PlayerObject.GetComponents<AudioSource>()[5].mute = !Storage.GetSoundIsOn();

		// The order of the components matters: 0 menu music, 1 game music, 2 click, 3 error, 4 new
		// record.
		MenuSource = GetComponents<AudioSource>()[0];
		GameSource = GetComponents<AudioSource>()[1];
		ClickSource = GetComponents<AudioSource>()[2];
		ErrorSource = GetComponents<AudioSource>()[3];
		NewRecordSource = GetComponents<AudioSource>()[4];
		
		// CurrentScreen starts as the HUD, but the splash ends with a change to the main menu.
		ScreenToChange = "screen_main";
		
		// Used by Update to map screen pixels to world x.
		Ratio = (float)Screen.width / Screen.height;
		
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		
		((PlayGamesPlatform)Social.Active).SignOut();

		// OnApplicationPause retries sign-in only when more than 1 s has passed since this reset.
		LastLoginTryTime = 0;
		
		// Sign-in is asynchronous. On success, local unlocks are pushed as achievements, completed
		// achievements are pulled back as unlocks, and a higher leaderboard best score replaces
		// the stored one.
		Social.localUser.Authenticate((bool success) => {

			if (success) {
				for (int i = 0; i < Storage.GetNumberOfCharacter(); i++) {
					if (Storage.IsCharacterEnable(i)) {
						UnlockAchievement(Storage.GetCharactersNames(i));
					}
				}
				
				// Circles are counted as number of characters / 3.
				for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
					if (Storage.GetCircle(i)) {
						UnlockAchievement(Storage.GetCircleNames(i));
					}
				}
				
				// descriptions[j] is paired with achievements[j] by position, so both lists must
				// come back in the same order. A title containing the name, ignoring case, unlocks
				// it; the first match wins.
				Social.LoadAchievements (achievements =>
				                         {
					Social.LoadAchievementDescriptions(descriptions => {
						
						for (int i = 0; i < Storage.GetNumberOfCharacter(); i++) {
							for (int j = 0; j < descriptions.Length; j++) {
								if (descriptions[j].title.ToLower().Contains(Storage.GetCharactersNames(i).ToLower()) && achievements[j].completed) {
									Storage.UnlockCharacter(i);
									break;
								}
							}
						}
						
						for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
							for (int j = 0; j < descriptions.Length; j++) {
								if (descriptions[j].title.ToLower().Contains(Storage.GetCircleNames(i).ToLower()) && achievements[j].completed) {
									Storage.UnlockCircle(i);
									break;
								}
							}
						}
					});
				});
				
				// Scans the loaded best-score entries for the local user's id. Only a higher
				// remote value replaces the stored best, and the scan stops at the first match.
				Social.LoadScores ("LEADERBOARD_BEST_SCORE_ID", scores => {
					for (int i = 0; i < scores.Length; i++) {
						if (scores[i].userID == Social.localUser.id) {
							if (scores[i].value > Storage.GetBestScore()) {
								Storage.ChangeBestScore((int)scores[i].value);
							}
							
							break;
						}
					}
				});
			}
		});

		// Records one more launch in Storage.
		Storage.AddGameRun();
	}
	
	/// <summary>
	/// Seconds since the last sign-in attempt, grown every frame in Update.
	/// </summary>
	private float LastLoginTryTime;
	
	/**
	 * Refresh everything
	 */
	void OnApplicationPause(bool pauseStatus) {
					// Also called directly by ChangeScreen with false. The retry runs only when
					// resuming, not signed in, and more than 1 s after the last try.
					// CheckConnection is evaluated last, so its blocking request is skipped when
					// any earlier condition fails.
					if (LastLoginTryTime > 1.0f && !pauseStatus && !Social.localUser.authenticated && CheckConnection()) {
					var googleSKU = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
					Options o = new Options();
					o.checkInventoryTimeoutMs = 20000;
					o.discoveryTimeoutMs = 10000;
					o.checkInventory = false;
					o.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
					o.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
					o.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
					o.storeKeys = new Dictionary<string, string> {
						{ OpenIAB_Android.STORE_GOOGLE, googleSKU }
					};
					o.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
					// Same options as Start. Handlers were attached once in Start and are not
					// added again.
					OpenIAB.init(o);
							
					// Resets the video slot until a new cache callback arrives.
					GameObject.Find("btn_currency_00100").transform.localPosition = new Vector3(-2.4f, -0.9f, -4);
					GameObject.Find("btn_video").transform.localPosition = new Vector3(-2.4f, -200.9f, -4);
					
					Chartboost.cacheRewardedVideo(CBLocation.GameScreen);
					
					// recommended for debugging:
					PlayGamesPlatform.DebugLogEnabled = true;
					// Activate the Google Play Games platform
					PlayGamesPlatform.Activate();
					
					((PlayGamesPlatform)Social.Active).SignOut();

					// Restarts the timer so the next retry waits more than 1 s again.
					LastLoginTryTime = 0;
					
					// Repeats Start's sign-in success sync: push unlocks, pull completed
					// achievements, adopt a higher best score.
					Social.localUser.Authenticate((bool success) => {
						if (success) {
							for (int i = 0; i < Storage.GetNumberOfCharacter(); i++) {
								if (Storage.IsCharacterEnable(i)) {
									UnlockAchievement(Storage.GetCharactersNames(i));
								}
							}
							
							for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
								if (Storage.GetCircle(i)) {
									UnlockAchievement(Storage.GetCircleNames(i));
								}
							}
							
							Social.LoadAchievements (achievements =>
							                         {
								Social.LoadAchievementDescriptions(descriptions => {
									for (int i = 0; i < Storage.GetNumberOfCharacter(); i++) {
										for (int j = 0; j < descriptions.Length; j++) {
											if (descriptions[j].title.ToLower().Contains(Storage.GetCharactersNames(i).ToLower()) && achievements[j].completed) {
												Storage.UnlockCharacter(i);
												break;
											}
										}
									}
									
									for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
										for (int j = 0; j < descriptions.Length; j++) {
											if (descriptions[j].title.ToLower().Contains(Storage.GetCircleNames(i).ToLower()) && achievements[j].completed) {
												Storage.UnlockCircle(i);
												break;
											}
										}
									}
								});
							});
							
							Social.LoadScores ("LEADERBOARD_BEST_SCORE_ID", scores => {
								for (int i = 0; i < scores.Length; i++) {
									if (scores[i].userID == Social.localUser.id) {
										if (scores[i].value > Storage.GetBestScore()) {
											Storage.ChangeBestScore((int)scores[i].value);
										}
										
										break;
									}
								}
							});
						}
					});
				}
	}

	// Update is called once per frame
	void Update () {

		// Accumulates even during the splash, so the timer is already past 1 s when the menus
		// appear.
		LastLoginTryTime += Time.deltaTime;
		
		// Worked example at 60 fps with a start scale of 1: the first frame gives time 0.917 and
		// scale 1.275. About 12 frames later the time clamps to 0, the scale returns to 1, and
		// ButtonToMove is cleared so any button can pulse again.
		if (ButtonAnimationTime > 0) {
			ButtonAnimationTime -= Time.deltaTime * 5;
			
			if (ButtonAnimationTime < 0) {
				ButtonAnimationTime = 0;
			} 
			
			float newScale = ButtonStartScale + ButtonAnimationTime * 0.3f;
			ButtonToMove.transform.localScale = new Vector3(newScale, newScale, 1f);
			
			if (ButtonAnimationTime == 0) {
				ButtonToMove = null;
			}
		}
		
		// Nothing below runs until the splash time has elapsed.
		if (splashTime > 0) {
			splashTime -= Time.deltaTime;
		} else {
			// Runs once. The menu music starts as the splash is removed.
			if (splash) {
				splash = false;
				GameObject.Find("splash").transform.position += new Vector3(100f, 100f, 100f);
				Destroy(GameObject.Find("splash"));
				MenuSource.Play();
			}
			
			// A requested screen appears only after the back fade's progress passes 1, not on the
			// frame of the tap.
			if (ScreenToChange.Length > 0 && CurrentFadeObject1.GetComponent<C_FadeEffect>().GetAnimProgress() > 1f) {
				ChangeScreen(ScreenToChange);
				ScreenToChange = string.Empty;
			}
			
			// The retry button is white only while the back fade is running and past progress 1,
			// and black otherwise.
			if (CurrentFadeObject1.GetComponent<C_FadeEffect>().IsAnimationRunning() && CurrentFadeObject1.GetComponent<C_FadeEffect>().GetAnimProgress() > 1f) {
				ButtonRetry.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
			} else {
				ButtonRetry.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);
			}
			
			// F toggles full screen.
			if(Input.GetKeyDown(KeyCode.F)) {
				Screen.fullScreen = !Screen.fullScreen;
			}
			
			// A cycles the background index through 0–4: (b + 1) % 6 with 5 mapped to 0, so 4 goes
			// to 0. Backgrounds needs at least five entries.
			if(Input.GetKeyDown(KeyCode.A)) {
				CurrentBackground = (CurrentBackground + 1) % 6;
				if (CurrentBackground == 5) {
					CurrentBackground = 0;
				}
				GetComponent<C_BackgroundMovement>().ResetBackground(Backgrounds[CurrentBackground]);
			}
			
			// Escape goes from the souls or after-game screen to the main menu, with the platforms
			// stopped. It goes from the cappuccino screen to the main menu. On the HUD it toggles
			// pause with the same button changes as the pause and resume buttons. Other screens
			// ignore it.
			if(Input.GetKeyDown(KeyCode.Escape)) 
			{
				if (CurrentScreen == "screen_souls" || CurrentScreen == "screen_after_game") {
					ScreenToChange = "screen_main";
					GetComponent<C_PlatformController>().Stop = true;
					RunEffect();
					if (!ClickSource.isPlaying)
						ClickSource.Play();				
				} else if (CurrentScreen == "screen_cappuccino") {
					ScreenToChange = "screen_main";
					RunEffect();
					if (!ClickSource.isPlaying)
						ClickSource.Play();	
				} else if (CurrentScreen == "screen_hud") {
					
					// Stop already set means paused, so this branch resumes play.
					if (GetComponent<C_PlatformController>().Stop) {
						GetComponent<C_PlatformController>().Stop = false;
						GameObject.Find("btn_pause_hud").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("btn_resume_hud").GetComponent<SpriteRenderer>().enabled = false;
						GameObject.Find("btn_home_hud").GetComponent<SpriteRenderer>().enabled = false;
						GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
						GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
						
						GameSource.Play();
					} else {
						GetComponent<C_PlatformController>().Stop = true;
						GameObject.Find("btn_pause_hud").GetComponent<SpriteRenderer>().enabled = false;
						GameObject.Find("btn_resume_hud").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("btn_home_hud").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = Storage.GetSoundIsOn();
						GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = !Storage.GetSoundIsOn();
						
						GameSource.Pause();
					}
					
					if (!ClickSource.isPlaying)
						ClickSource.Play();	
				}
				
			}
			
			// Converts the first touch to world units: x spans ±16 * Ratio and y spans ±16 plus
			// this object's y. For example, with Ratio 0.5625 the right edge maps to x = 9.
			if (Input.touchCount > 0) {
				float x = Input.GetTouch(0).position.x / (Screen.width * 1.0f) * 32 * Ratio - 16 * Ratio;
				float y = Input.GetTouch(0).position.y / (Screen.height * 1.0f) * 32 - 16;
				y += this.transform.position.y;
				// While the warning is at x = 0, only the box x 3–8, y 3–8 is live, and it closes
				// the warning. Any other press is swallowed, the drag is reset and the rest of
				// Update is skipped, including the circle easing.
				if (WiFiWarnning.transform.position.x == 0.0f) {
					if (x > 3.0f && x < 8.0f && y > 3.0f && y < 8.0f) {
						WiFiWarnning.transform.position = new Vector3(-80f, 0f, 8f);
						if (!ClickSource.isPlaying)
							ClickSource.Play();	
					}
					
					by = y;
					dy = 0;
					return;
				} else {
					// Began records the start, Ended records the release x and final drag, and
					// Moved updates the drag. A Stationary touch leaves dy and EndTouch as they
					// were.
					if (Input.GetTouch(0).phase == TouchPhase.Began) {
						by = y;
						EndTouch = false;
					} else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
						ex = x;
						dy = y - by;
						EndTouch = true;
					} else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
						dy = y - by;
						EndTouch = false;
					}
					
					// Hit test on the shown screen's direct children named btn_ with an enabled
					// sprite. The half-extent is sprite pixels * 0.005 * scale. For example,
					// 200×100 px at scale 1 gives ±1 by ±0.5 world units. Only the first hit per
					// screen is taken.
					bool inScreen = false;
					for (int j = 0; j < AllScreens.Length; j++) {
						if (AllScreens[j].transform.position.x == 0) {
							for (int i = 0; i < AllScreens[j].transform.childCount; i++) {
								if (AllScreens[j].transform.GetChild(i).name.Contains("btn_") && AllScreens[j].transform.GetChild(i).GetComponent<SpriteRenderer>().enabled)  {
									Vector3 pos = AllScreens[j].transform.GetChild(i).transform.position;
									float scale = AllScreens[j].transform.GetChild(i).transform.localScale.x;
									float rw = AllScreens[j].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.rect.width;
									float rh = AllScreens[j].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.rect.height;
									rw *= 0.005f * scale;
									rh *= 0.005f * scale;
									if (x > pos.x - rw && x < pos.x + rw && y > pos.y - rh && y < pos.y + rh) {
										inScreen = true;
										InterpreteButton(AllScreens[j].transform.GetChild(i).gameObject);
										break;
									}
								}
							}
						}
					}
					
					// A press on the HUD that hits no button moves the platform once; the Touch
					// latch blocks repeats until release.
					if (!inScreen && CurrentScreen == "screen_hud" && !Touch) {
						Touch = true;
						GetComponent<C_PlatformController>().MovePlatform();
					}
				}
				
			} else if(Input.GetMouseButton (0)) {
				// Mouse path for the editor and desktop, mirroring the touch path. The down and up
				// frames act like Began and Ended, and any other held frame counts as a move.
				float x = Input.mousePosition.x / (Screen.width * 1.0f) * 32 * Ratio - 16 * Ratio;
				float y = Input.mousePosition.y / (Screen.height * 1.0f) * 32 - 16;
				y += this.transform.position.y;
				
				if (WiFiWarnning.transform.position.x == 0.0f) {
					if (x > 3.0f && x < 8.0f && y > 3.0f && y < 8.0f) {
						WiFiWarnning.transform.position = new Vector3(-80f, 0f, 8f);
						if (!ClickSource.isPlaying)
							ClickSource.Play();	
					}
					
					by = y;
					dy = 0;
					return;
				} else {
					if (Input.GetMouseButtonDown(0)) {
						by = y;
						EndTouch = false;
					} else if (Input.GetMouseButtonUp(0)) {
						ex = x;
						dy = y - by;
						EndTouch = true;
					} else {
						dy = y - by;
						EndTouch = false;
					}
					
					bool inScreen = false;
					for (int j = 0; j < AllScreens.Length; j++) {
						if (AllScreens[j].transform.position.x == 0) {
							for (int i = 0; i < AllScreens[j].transform.childCount; i++) {
								if (AllScreens[j].transform.GetChild(i).name.Contains("btn_") && AllScreens[j].transform.GetChild(i).GetComponent<SpriteRenderer>().enabled)  {
									Vector3 pos = AllScreens[j].transform.GetChild(i).transform.position;
									float scale = AllScreens[j].transform.GetChild(i).transform.localScale.x;
									float rw = AllScreens[j].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.rect.width;
									float rh = AllScreens[j].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.rect.height;
									rw *= 0.005f * scale;
									rh *= 0.005f * scale;
									if (x > pos.x - rw && x < pos.x + rw && y > pos.y - rh && y < pos.y + rh) {
										inScreen = true;
										InterpreteButton(AllScreens[j].transform.GetChild(i).gameObject);
										break;
									}
								}
							}
						}
					}
					
					if (!inScreen && CurrentScreen == "screen_hud" && !Touch) {
						Touch = true;
						GetComponent<C_PlatformController>().MovePlatform();
					}
				}
			} else {
				// Only a frame with nothing pressed clears the latch. EndTouch is not reset here.
				Touch = false;
			}
			
			// While NextCircle differs from CurrentCircle, the incoming panel's y is multiplied by
			// 0.8 each frame and the other panel moves by the same amount, so their gap stays
			// CirclesDistance. Starting from -27, it takes about 26 frames to snap.
			if (CurrentScreen == "screen_souls") {
				if (NextCircle != CurrentCircle) {
					// NextCircle's parity says which panel is incoming: circle_0 for even and
					// circle_1 for odd.
					if (NextCircle % 2 == 0) {
						float diff = circle_0.transform.position.y;
						
						float newy = circle_0.transform.position.y * 0.8f;
						circle_0.transform.position = new Vector3(0f, newy, -2);
						
						diff = circle_0.transform.position.y - diff;
						circle_1.transform.position += new Vector3(0f, diff, 0);
						
						// The snap below 0.1 ends the ease, and dy is cleared so the next press
						// starts from rest.
						if (Mathf.Abs(circle_0.transform.position.y) < 0.1f) {
							circle_0.transform.position = new Vector3(0f, 0f, -2);
							CurrentCircle = NextCircle;
							dy = 0;
						}
					} else {
						float diff = circle_1.transform.position.y;
						
						float newy = circle_1.transform.position.y * 0.8f;
						circle_1.transform.position = new Vector3(0f, newy, -2);
						
						diff = circle_1.transform.position.y - diff;
						circle_0.transform.position += new Vector3(0f, diff, 0);
						
						if (Mathf.Abs(circle_1.transform.position.y) < 0.1f) {
							circle_1.transform.position = new Vector3(0f, 0f, -2);
							CurrentCircle = NextCircle;
							dy = 0;
						}
					}
				}
				
				// Runs only when the two enabled markers' y values are within 0.5 of each other.
				// It then shows the current circle's enabled or disabled marker on the panel
				// matching its parity, and parks both markers of the other panel at local x 20.
				if (Mathf.Abs(GameObject.Find("enabled_circle_0").transform.position.y - GameObject.Find("enabled_circle_1").transform.position.y) < 0.5f) {
					if (CurrentCircle % 2 == 1) {
						if (Storage.GetCircle(CurrentCircle)) {
							GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
							GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
						} else {
							GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
							GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
						}
						GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
						GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
					} else {
						if (Storage.GetCircle(CurrentCircle)) {
							GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
							GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
						} else {
							GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
							GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
						}
						GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
						GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);						
					}
				}

				
			}
			
		}
	}

	/// <summary>
	/// Applies a screen switch. It clears the pending request and the Dim colour, then does
	/// per-target work. Game over records results, the HUD starts a run, and leaving play for the
	/// main or souls screen restores menu objects. Then exactly the named screen is shown. An
	/// unknown name hides every screen.
	/// </summary>
	public void ChangeScreen(string name) {
		ScreenToChange = string.Empty;
		
		Color c = Color.clear;
		c.a = 0.0f;
		Dim.GetComponent<SpriteRenderer>().color = c;
		
		// Update adds this object's y when mapping presses, so it goes back to y = 0 on every
		// switch.
		transform.position = new Vector3(0, 0, -10);
		
		if (name == "screen_after_game") {
			// Retries sign-in at game over, under OnApplicationPause's own conditions including
			// its timer.
			if (!Social.localUser.authenticated && CheckConnection()) { 
				OnApplicationPause(false);
			}
			
			// Read before any update, so the new-record test compares against the previous best.
			int record = Storage.GetBestScore();
			int recordHeight = Storage.GetBestHeight();
			int souls = Storage.GetTotalSouls();
			
			GetComponent<C_PlatformController>().Stop = true;
			
			// The stored best height changes only here, so AddScore's circle unlocks during a run
			// compare against earlier runs.
			if (CurrentHeight > recordHeight) {
				Storage.ChangeBestHeight(CurrentHeight);
			} 
			
			if (CurrentScore > record) {
				Storage.ChangeBestScore(CurrentScore);
				
				record = CurrentScore;
				GameObject.Find("score_label_ag").GetComponent<C_TextBox>().SetText("new record!");
				NewRecordSource.Play();
			} else {
				GameObject.Find("score_label_ag").GetComponent<C_TextBox>().SetText("score");
			}
			
			
			GameObject.Find("score_counter_ag").GetComponent<C_TextBox>().SetText(string.Empty + CurrentScore);
			GameObject.Find("best_counter_ag").GetComponent<C_TextBox>().SetText(string.Empty + record);
			GameObject.Find("drops_counter_ag").GetComponent<C_TextBox>().SetText(string.Empty + souls);
			
			// Moves the player far above the view while the after-game screen shows.
			GameObject.Find("player").transform.localPosition = new Vector3(0, 100, -6);
			
			// After the game has been rated once, the like button takes the rate button's slot and
			// the rate button is parked at x = -200.75.
			if (Storage.GetRateIt()) {
				GameObject.Find("btn_rate_it").transform.localPosition = new Vector3(-200.75f, -10, -5);
				GameObject.Find("btn_like_it").transform.localPosition = new Vector3(-1.75f, -10, -5);
			} else {
				GameObject.Find("btn_rate_it").transform.localPosition = new Vector3(-1.75f, -10, -5);
				GameObject.Find("btn_like_it").transform.localPosition = new Vector3(-200.75f, -10, -5);
			}
			
			// Platforms and background are reset now, so a retry starts from a fresh board.
			GetComponent<C_PlatformController>().ResetPlatforms();
			GetComponent<C_BackgroundMovement>().ResetBackground(GetComponent<C_BackgroundMovement>().CurrentTheme);
			
			CurrentTry += 1;
			// With CurrentTry starting at 7, interstitials fall on tries 10, 20, 30 and so on,
			// unless ads were removed.
			if (CurrentTry % 10 == 0 && !Storage.GetNoAds()) {
				Chartboost.showInterstitial(CBLocation.HomeScreen);
			}
			
			// Looks for a character from 1 upward in an unlocked circle (i / 3) that is still
			// locked and affordable. Character 0 is never considered.
			bool canCharacters = false;
			for (int i = 1; i < Storage.GetNumberOfCharacter(); i++) {
				if (Storage.GetCircle(i / 3) && !Storage.IsCharacterEnable(i) && Storage.GetCharacterCost(i) <= Storage.GetTotalSouls() ) {
					canCharacters = true;
					break;
				}
			}
			
			// The offer also needs 5 or more after-games since the last one. The counter is set to
			// 0 and then incremented to 1, so the next offer comes at the earliest on the fifth
			// later game over.
			if (canCharacters && LastGoToSoulsShow >= 5) {
				GameObject.Find("btn_share_it").transform.localPosition = new Vector3(-200, -2, -5);
				GameObject.Find("btn_goto_souls").transform.localPosition = new Vector3(0, -2, -5);
				
				LastGoToSoulsShow = 0;
			} else {
				GameObject.Find("btn_share_it").transform.localPosition = new Vector3(0, -2, -5);
				GameObject.Find("btn_goto_souls").transform.localPosition = new Vector3(-200, -2, -5);
			}
			
			LastGoToSoulsShow++;
			
		} else if (name == "screen_hud") {
			GetComponent<C_BackgroundMovement>().ResetBackground(Backgrounds[CurrentBackground]);
			GameSource.Play();
			GetComponent<C_PlatformController>().Stop = false;

			BackgroundCount++;
			
			// Every third run picks a new background by adding a random 1–5 and taking mod 6. For
			// example, 2 + 4 gives 0. A result of 5 becomes 0.
			if (BackgroundCount == 3) {
				BackgroundCount = 0;

				UnityEngine.Random.seed = DateTime.Now.Second;
				CurrentBackground = (CurrentBackground + UnityEngine.Random.Range(1, 6)) % 6;
				if (CurrentBackground == 5) {
					if (CurrentBackground == 4) {
						CurrentBackground = 3;
					} else {
						CurrentBackground = (CurrentBackground + 1) % 6;
					}
				}
			} 
			
			// Menu objects are hidden before the first board is made, so its soul stays in play.
			EnterGameplay();
			
			GetComponent<C_PlatformController>().GeneratePlatforms();
			
		} else if (CurrentScreen == "screen_hud" || CurrentScreen == "screen_after_game") {
			if (name == "screen_main" || name == "screen_souls") {				
				GetComponent<C_BackgroundMovement>().ResetBackground(0);
				
				ExitGameplay();
			}
		}
		
		// Only the screen whose name matches exactly goes to (0, 0, -2); every other screen goes
		// to x = -100. This x is what Update's hit test uses to find the shown screen.
		CurrentScreen = name;
		for (int i = 0; i < AllScreens.Length; i++) {
			if (AllScreens[i].name == name) {
				AllScreens[i].transform.position = new Vector3(0, 0, -2);
				SetScreenVisibility(AllScreens[i], true);
			} else {
				AllScreens[i].transform.position = new Vector3(-100, 0, 0);
				SetScreenVisibility(AllScreens[i], false);
			}
		}
		
		// The souls screen always opens with the store hidden and the current circle redrawn. It
		// shows an interstitial unless ads are removed.
		if (CurrentScreen == "screen_souls") {
			StorePanel.transform.position = new Vector3(-30f, 2.34f, 0f);
			RefreshCurrentCircle();
			
			Btn_Like.GetComponent<SpriteRenderer>().enabled = false;
			Btn_Rate.GetComponent<SpriteRenderer>().enabled = false;
			
			if (!Storage.GetNoAds()) {
				Chartboost.showInterstitial(CBLocation.HomeScreen);
			}
			
			// Circle achievements are reported again on every visit while signed in.
			if (Social.localUser.authenticated) {
				for (int i = 0; i < Storage.GetNumberOfCharacter() / 3; i++) {
					if (Storage.GetCircle(i)) {
						UnlockAchievement(Storage.GetCircleNames(i));
					}
				}
			}
		}
		
		// Runs after every screen change, so the button layout always matches Storage.
		RemoveButtons();
	}
	
	/// <summary>
	/// Grants at most 200 souls per video. For example, a reward of 500 gives 200 and a reward of
	/// 50 gives 50. Both souls counters are updated, and the next video is cached.
	/// </summary>
	void didCompleteRewardedVideo(CBLocation location, int reward) {
		Storage.ChangeTotalSouls(Mathf.Min(reward, 200));
        int totalDrop = Storage.GetTotalSouls();
		
		GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + totalDrop);
		GameObject.Find("drops_counter_hud").GetComponent<C_TextBox>().SetText(string.Empty  + totalDrop);
		
		// A video started from the HUD also makes the platform controller skip a platform.
		if (!GainReward) {
			GetComponent<C_PlatformController>().SetPlatformToIgnore();
		}
		
		Chartboost.cacheRewardedVideo(CBLocation.GameScreen);
	}
	
	/// <summary>
	/// Without a video, the 100-souls purchase button takes the slot again.
	/// </summary>
	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		GameObject.Find("btn_currency_00100").transform.localPosition = new Vector3(-2.4f, -0.9f, -4);
		GameObject.Find("btn_video").transform.localPosition = new Vector3(-2.4f, -200.9f, -4);
		VideoLoaded = false;
	}
	
	void didCacheRewardedVideo(CBLocation location) {
		// Shows the video button in the slot and parks the purchase button.
		VideoLoaded = true;
		GameObject.Find("btn_currency_00100").transform.localPosition = new Vector3(-2.4f, -200.9f, -4);
		GameObject.Find("btn_video").transform.localPosition = new Vector3(-2.4f, -0.9f, -4);
	}
	
	void didDismissInterstitial(CBLocation location) {
		// Each of these three interstitial events caches the next interstitial for the same
		// location.
		Chartboost.cacheInterstitial(CBLocation.HomeScreen);
	}
	
	void didCloseInterstitial(CBLocation location) {
		Chartboost.cacheInterstitial(CBLocation.HomeScreen);
	}
	
	void didClickInterstitial( CBLocation location ) {
		Chartboost.cacheInterstitial(CBLocation.HomeScreen);
	}
	
	/// <summary>
	/// Toggles only SpriteRenderers exactly three levels below the screen root (screen, group,
	/// item, sprite). Renderers on the root, its children, its grandchildren or anything deeper
	/// keep their state. This includes the btn_ children that Update tests.
	/// </summary>
	void SetScreenVisibility(GameObject screen, bool value) {
		for (int i = 0; i < screen.transform.childCount; i++) {
			for (int j = 0; j < screen.transform.GetChild(i).transform.childCount; j++) {
				for (int k = 0; k < screen.transform.GetChild(i).transform.GetChild(j).transform.childCount; k++) {
					SpriteRenderer sr = screen.transform.GetChild(i).transform.GetChild(j).transform.GetChild(k).GetComponent<SpriteRenderer>();
					if (sr != null) {
						sr.enabled = value;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Background ids chosen from when a run starts, indexed by CurrentBackground in 0–4.
	/// BackgroundCount counts run starts and wraps at 3.
	/// </summary>
	public int[] Backgrounds;
	public int BackgroundCount;
		
	/// <summary>
	/// Called when the souls button is tapped. It clears hints and unlock buttons and fills both
	/// panels with the current circle. RefreshCurrentCircle, called by ChangeScreen, then positions
	/// them. CharacterSprites needs entries up to circle * 3 + 2.
	/// </summary>
	void SetInitPlatform() {
		condition_0_0.GetComponent<C_TextBox>().SetText(" ");
		condition_1_0.GetComponent<C_TextBox>().SetText(" ");
		condition_0_1.GetComponent<C_TextBox>().SetText(" ");
		condition_1_1.GetComponent<C_TextBox>().SetText(" ");
		Btn_Rate.GetComponent<SpriteRenderer>().enabled = false;
		Btn_Like.GetComponent<SpriteRenderer>().enabled = false;
		
		GameObject.Find("btn_unlock_0").transform.localPosition = new Vector3(-100,6, 0);
		GameObject.Find("btn_unlock_1").transform.localPosition = new Vector3(-100, 6, 0);
		
		circle_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle));
		circle_number_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle));
		character_0_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3));
		character_1_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 1));
		character_2_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 2));
		
		character0_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3];
		character1_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 1];
		character2_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 2];
		
		// Locked characters are drawn as black silhouettes, and their flames use the disabled
		// tints.
		character0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? Color.white : Color.black;
		character1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? Color.white : Color.black;
		character2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? Color.white : Color.black;
		
		fire_red_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? BackFireColors[CurrentCircle] : RedDisabled;
		fire_red_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? BackFireColors[CurrentCircle] : RedDisabled;
		fire_red_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? BackFireColors[CurrentCircle] : RedDisabled;
		
		fire_yellow_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? FrontFireColors[CurrentCircle] : YellowDisabled;
		fire_yellow_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? FrontFireColors[CurrentCircle] : YellowDisabled;
		fire_yellow_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? FrontFireColors[CurrentCircle] : YellowDisabled;
		
		// Panel 1 gets the same circle, so whichever panel ends up in view is already correct.
		circle_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle));
		circle_number_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle));
		character_0_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3));
		character_1_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 1));
		character_2_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 2));
		
		character0_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3];
		character1_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 1];
		character2_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 2];
		
		character0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? Color.white : Color.black;
		character1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? Color.white : Color.black;
		character2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? Color.white : Color.black;
		
		fire_red_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? BackFireColors[CurrentCircle] : RedDisabled;
		fire_red_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? BackFireColors[CurrentCircle] : RedDisabled;
		fire_red_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? BackFireColors[CurrentCircle] : RedDisabled;
		
		fire_yellow_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? FrontFireColors[CurrentCircle] : YellowDisabled;
		fire_yellow_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? FrontFireColors[CurrentCircle] : YellowDisabled;
		fire_yellow_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? FrontFireColors[CurrentCircle] : YellowDisabled;
	}
	
	/// <summary>
	/// Called from Update on every frame the pointer is over an enabled btn_ child of the shown
	/// screen. Buttons whose name contains "scroll" drive the circle browser. Every other button is
	/// matched by substring in order, so "close_video" must come before "video", "video_hud" before
	/// "video", "play_now" before "play", "rate_it" before "rate" and "like_it" before "like".
	/// </summary>
	void InterpreteButton(GameObject button) {
		string name = button.name;
		
		// No button works while the back fade runs, so a tap cannot start a second screen change.
		if (CurrentFadeObject1.GetComponent<C_FadeEffect>().IsAnimationRunning()) {
			return;
		}
		
		// A pulse starts only when none is running. ButtonToMove is cleared when a pulse ends, so
		// the same button can pulse again later.
		if (ButtonAnimationTime == 0 && ButtonToMove != button) {
			ButtonToMove = button;
			
			ButtonStartScale = button.transform.localScale.x;
			ButtonAnimationTime = 1.0f;
		}
		
		// The browser reacts only while the store panel is hidden and no other button press holds
		// the latch.
		if (name.Contains("scroll") && StorePanel.transform.position.x != 0 && !Touch)
		{
			// Input is ignored until the ease in Update has settled.
			if (NextCircle != CurrentCircle) {
				return;
			}
			
			// A release after less than 0.2 units of drag counts as a tap. In a locked circle it
			// plays the error sound. Otherwise the release x picks the slot: below -2 is slot 0,
			// above 2 is slot 2, and anything between is slot 1. For example, ex = 3.1 in circle 2
			// picks character 8.
			if (Mathf.Abs(dy) < 0.2f && EndTouch) {
				int character = CurrentCircle * 3;
				if (!Storage.GetCircle(CurrentCircle)) {
					if (!ErrorSource.isPlaying)
						ErrorSource.Play();
				} else {
					if (ex < -2f) {
						character = character;
					} else if (ex > 2f) {
						character += 2;
					} else {
						character += 1;
					}
					
					
					condition_0_0.GetComponent<C_TextBox>().SetText(" ");
					condition_1_0.GetComponent<C_TextBox>().SetText(" ");
					condition_0_1.GetComponent<C_TextBox>().SetText(" ");
					condition_1_1.GetComponent<C_TextBox>().SetText(" ");
					Btn_Rate.GetComponent<SpriteRenderer>().enabled = false;
					Btn_Like.GetComponent<SpriteRenderer>().enabled = false;
					
					GameObject.Find("btn_unlock_0").transform.localPosition = new Vector3(-100, 6, 0);
					GameObject.Find("btn_unlock_1").transform.localPosition = new Vector3(-100, 6, 0);

					// An enabled character becomes the current one. Its name turns white on the
					// panel matching the circle's parity and every other name turns black.
					if (Storage.IsCharacterEnable(character)) {
						Storage.ChangeCurrentCharacter(character);
						CurrentSelectedCharacter = character;
						
						if (CurrentCircle % 2 == 0) {
							character_0_name_0.GetComponent<C_TextBox>().SetColor(character % 3 == 0 ? Color.white : Color.black);
							character_1_name_0.GetComponent<C_TextBox>().SetColor(character % 3 == 1 ? Color.white : Color.black);
							character_2_name_0.GetComponent<C_TextBox>().SetColor(character % 3 == 2 ? Color.white : Color.black);
							character_0_name_1.GetComponent<C_TextBox>().SetColor(Color.black);
							character_1_name_1.GetComponent<C_TextBox>().SetColor(Color.black);
							character_2_name_1.GetComponent<C_TextBox>().SetColor(Color.black);
						} else {
							character_0_name_0.GetComponent<C_TextBox>().SetColor(Color.black);
							character_1_name_0.GetComponent<C_TextBox>().SetColor(Color.black);
							character_2_name_0.GetComponent<C_TextBox>().SetColor(Color.black);
							character_0_name_1.GetComponent<C_TextBox>().SetColor(character % 3 == 0 ? Color.white : Color.black);
							character_1_name_1.GetComponent<C_TextBox>().SetColor(character % 3 == 1 ? Color.white : Color.black);
							character_2_name_1.GetComponent<C_TextBox>().SetColor(character % 3 == 2 ? Color.white : Color.black);		
						}
						if (!ClickSource.isPlaying)
							ClickSource.Play();
					} else {
						// For a locked character, the condition text comes from Storage, except
						// for the like and rate characters, which get fixed text and their own
						// button.
						string text = Storage.GetConditionsDescription(character);
						
						
						CurrentSelectedCharacter = character;
						if (character == CharacterLike) {
							text	= "like the game     ";
							Btn_Like.GetComponent<SpriteRenderer>().enabled = true;
						} else if (character == CharacterRate) {
							text	= "rate the game      ";
							Btn_Rate.GetComponent<SpriteRenderer>().enabled = true;
						}
						
						if (CurrentCircle % 2 == 0) {
							// If the character can be afforded and is neither the like nor the
							// rate character, the unlock button appears at x = 2. The cost label
							// is sized by digits: under 100 gives 1.4, under 1000 gives 1.2,
							// otherwise 1. For example, a cost of 250 gives 1.2.
							if (Storage.GetCharacterCost(character) <= Storage.GetTotalSouls() && character != CharacterLike && character != CharacterRate) {
								GameObject.Find("btn_unlock_0").transform.localPosition = new Vector3(2f, 6, 0);
								if (Storage.GetCharacterCost(character) < 100) {
									GameObject.Find("btn_unlock_label_0").GetComponent<C_TextBox>().Size = 1.4f;
								} else if (Storage.GetCharacterCost(character) < 1000) {
									GameObject.Find("btn_unlock_label_0").GetComponent<C_TextBox>().Size = 1.2f;
								} else {
									GameObject.Find("btn_unlock_label_0").GetComponent<C_TextBox>().Size = 1f;
								}
								
								GameObject.Find("btn_unlock_label_0").GetComponent<C_TextBox>().SetText(string.Empty + Storage.GetCharacterCost(character));
								condition_0_0.GetComponent<C_TextBox>().SetText("unlock         ");
							} else {
								GameObject.Find("btn_unlock_0").transform.localPosition = new Vector3(-100, 6, 0);
								condition_0_0.GetComponent<C_TextBox>().SetText(text);
								condition_1_0.GetComponent<C_TextBox>().SetText(" ");
							}
						} else {
							if (Storage.GetCharacterCost(character) <= Storage.GetTotalSouls() && character != CharacterLike && character != CharacterRate) {
								GameObject.Find("btn_unlock_1").transform.localPosition = new Vector3(2f, 6, 0);
								if (Storage.GetCharacterCost(character) < 100) {
									GameObject.Find("btn_unlock_label_1").GetComponent<C_TextBox>().Size = 1.4f;
								} else if (Storage.GetCharacterCost(character) < 1000) {
									GameObject.Find("btn_unlock_label_1").GetComponent<C_TextBox>().Size = 1.2f;
								} else {
									GameObject.Find("btn_unlock_label_1").GetComponent<C_TextBox>().Size = 1f;
								}
								GameObject.Find("btn_unlock_label_1").GetComponent<C_TextBox>().SetText(string.Empty + Storage.GetCharacterCost(character));
								condition_0_1.GetComponent<C_TextBox>().SetText("unlock         ");
							} else {
								GameObject.Find("btn_unlock_1").transform.localPosition = new Vector3(-100, 6, 0);
								condition_0_1.GetComponent<C_TextBox>().SetText(text);
								condition_1_1.GetComponent<C_TextBox>().SetText(" ");
							}
						}
						// A locked character plays the error sound whether or not it can be
						// bought.
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				}
			} else {
				// While dragging, all hints and unlock buttons are hidden.
				condition_0_0.GetComponent<C_TextBox>().SetText(" ");
				condition_1_0.GetComponent<C_TextBox>().SetText(" ");
				condition_0_1.GetComponent<C_TextBox>().SetText(" ");
				condition_1_1.GetComponent<C_TextBox>().SetText(" ");
				Btn_Rate.GetComponent<SpriteRenderer>().enabled = false;
				Btn_Like.GetComponent<SpriteRenderer>().enabled = false;
				
				GameObject.Find("btn_unlock_0").transform.localPosition = new Vector3(-100, 6, 0);
				GameObject.Find("btn_unlock_1").transform.localPosition = new Vector3(-100, 6, 0);
				
				HintSouls.transform.localPosition = new Vector3(-100, 6, 2);
				
				// Dragging down is blocked at circle 0 and dragging up at circle 8, so circles 0–8
				// can be browsed.
				if (CurrentCircle == 0 && dy < 0) {
					dy = 0;
				}
				
				if (CurrentCircle == 8 && dy > 0) {
					dy = 0;
				}
				
				// A drag longer than 4 units ends itself as if the press were released.
				if (Mathf.Abs(dy) > 4) {
					EndTouch = true;
				}
				
				// The current circle's panel follows the finger at y = dy. The other panel sits
				// CirclesDistance below it for a drag up or above it for a drag down, and is
				// filled with the next or previous circle.
				if (CurrentCircle % 2 == 0) {
					if (dy > 0) {
						circle_0.transform.position = new Vector3(0f, dy, -2f);
						circle_1.transform.position = new Vector3(0f, dy - CirclesDistance, -2);
						
						circle_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle + 1));
						circle_number_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle + 1));
						character_0_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle + 1) * 3));
						character_1_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle + 1) * 3 + 1));
						character_2_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle + 1) * 3 + 2));
						
						character_0_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle + 1) * 3 ? Color.white : Color.black);
						character_1_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle + 1) * 3 + 1 ? Color.white : Color.black);
						character_2_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle + 1) * 3 + 2 ? Color.white : Color.black);
						
						character0_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle + 1) * 3];
						character1_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle + 1) * 3 + 1];
						character2_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle + 1) * 3 + 2];
						
						character0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3) ? Color.white : Color.black;
						character1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 1) ? Color.white : Color.black;
						character2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 2) ? Color.white : Color.black;
						
						fire_red_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3) ? BackFireColors[CurrentCircle + 1] : RedDisabled;
						fire_red_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 1) ? BackFireColors[CurrentCircle + 1] : RedDisabled;
						fire_red_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 2) ? BackFireColors[CurrentCircle + 1] : RedDisabled;
						
						fire_yellow_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3) ? FrontFireColors[CurrentCircle + 1] : YellowDisabled;
						fire_yellow_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 1) ? FrontFireColors[CurrentCircle + 1] : YellowDisabled;
						fire_yellow_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 2) ? FrontFireColors[CurrentCircle + 1] : YellowDisabled;
						
						if (Storage.GetCircle(CurrentCircle + 1)) {
							GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
							GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
						} else {
							GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
							GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
						}
					} else if (dy < 0) {
						circle_0.transform.position = new Vector3(0f, dy, -2f);
						circle_1.transform.position = new Vector3(0f, dy + CirclesDistance, -2);
						
						circle_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle - 1));
						circle_number_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle - 1));
						character_0_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle - 1) * 3));
						character_1_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle - 1) * 3 + 1));
						character_2_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle - 1) * 3 + 2));
						
						character_0_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle - 1) * 3 ? Color.white : Color.black);
						character_1_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle - 1) * 3 + 1 ? Color.white : Color.black);
						character_2_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle - 1) * 3 + 2 ? Color.white : Color.black);
						
						character0_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle - 1) * 3];
						character1_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle - 1) * 3 + 1];
						character2_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle - 1) * 3 + 2];
						
						character0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3) ? Color.white : Color.black;
						character1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 1) ? Color.white : Color.black;
						character2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 2) ? Color.white : Color.black;
						
						fire_red_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3) ? BackFireColors[CurrentCircle - 1] : RedDisabled;
						fire_red_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 1) ? BackFireColors[CurrentCircle - 1] : RedDisabled;
						fire_red_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 2) ? BackFireColors[CurrentCircle - 1] : RedDisabled;
						
						fire_yellow_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3) ? FrontFireColors[CurrentCircle - 1] : YellowDisabled;
						fire_yellow_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 1) ? FrontFireColors[CurrentCircle - 1] : YellowDisabled;
						fire_yellow_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 2) ? FrontFireColors[CurrentCircle - 1] : YellowDisabled;
						
						if (Storage.GetCircle(CurrentCircle - 1)) {
							GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
							GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
						} else {
							GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
							GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
						}
					}
				} else {						
					if (dy > 0) {
						circle_1.transform.position = new Vector3(0f, dy, -2f);
						circle_0.transform.position = new Vector3(0f, dy - CirclesDistance, -2);
						
						circle_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle + 1));
						circle_number_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle + 1));
						character_0_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle + 1) * 3));
						character_1_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle + 1) * 3 + 1));
						character_2_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle + 1) * 3 + 2));
						
						character_0_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle + 1) * 3 ? Color.white : Color.black);
						character_1_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle + 1) * 3 + 1 ? Color.white : Color.black);
						character_2_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle + 1) * 3 + 2 ? Color.white : Color.black);
						
						character0_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle + 1) * 3];
						character1_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle + 1) * 3 + 1];
						character2_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle + 1) * 3 + 2];
						
						character0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3) ? Color.white : Color.black;
						character1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 1) ? Color.white : Color.black;
						character2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 2) ? Color.white : Color.black;
						
						fire_red_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3) ? BackFireColors[CurrentCircle + 1] : RedDisabled;
						fire_red_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 1) ? BackFireColors[CurrentCircle + 1] : RedDisabled;
						fire_red_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 2) ? BackFireColors[CurrentCircle + 1] : RedDisabled;
						
						fire_yellow_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3) ? FrontFireColors[CurrentCircle + 1] : YellowDisabled;
						fire_yellow_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 1) ? FrontFireColors[CurrentCircle + 1] : YellowDisabled;
						fire_yellow_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle + 1) * 3 + 2) ? FrontFireColors[CurrentCircle + 1] : YellowDisabled;
						
						if (Storage.GetCircle(CurrentCircle + 1)) {
							GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
							GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
						} else {
							GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
							GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
						}
					} else if (dy < 0) {
						circle_1.transform.position = new Vector3(0f, dy, -2f);
						circle_0.transform.position = new Vector3(0f, dy + CirclesDistance, -2);
						
						circle_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle - 1));
						circle_number_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle - 1));
						character_0_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle - 1) * 3));
						character_1_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle - 1) * 3 + 1));
						character_2_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames((CurrentCircle - 1) * 3 + 2));
						
						character_0_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle - 1) * 3 ? Color.white : Color.black);
						character_1_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle - 1) * 3 + 1 ? Color.white : Color.black);
						character_2_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == (CurrentCircle - 1) * 3 + 2 ? Color.white : Color.black);
						
						character0_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle - 1) * 3];
						character1_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle - 1) * 3 + 1];
						character2_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[(CurrentCircle - 1) * 3 + 2];
						
						character0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3) ? Color.white : Color.black;
						character1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 1) ? Color.white : Color.black;
						character2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 2) ? Color.white : Color.black;
						
						fire_red_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3) ? BackFireColors[CurrentCircle - 1] : RedDisabled;
						fire_red_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 1) ? BackFireColors[CurrentCircle - 1] : RedDisabled;
						fire_red_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 2) ? BackFireColors[CurrentCircle - 1] : RedDisabled;
						
						fire_yellow_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3) ? FrontFireColors[CurrentCircle - 1] : YellowDisabled;
						fire_yellow_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 1) ? FrontFireColors[CurrentCircle - 1] : YellowDisabled;
						fire_yellow_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable((CurrentCircle - 1) * 3 + 2) ? FrontFireColors[CurrentCircle - 1] : YellowDisabled;
						
						if (Storage.GetCircle(CurrentCircle - 1)) {
							GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
							GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
						} else {
							GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
							GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
						}
					}
				}
				
				// On release, a drag of more than 2 moves NextCircle, and Update eases to it. A
				// shorter drag moves CurrentCircle the other way, so Update eases back. For
				// example, Current = 2 with dy = 1 gives Current = 1 and Next = 2, and the ease
				// restores Current = 2.
				if (EndTouch) {
					EndTouch = false;
					if (dy > 0) {
						if (dy > 2) {
							NextCircle++;
						} else {
							CurrentCircle--;
						}
					} else if (dy < 0) {
						if (dy < -2) {
							NextCircle--;
						} else {
							CurrentCircle++;
						}
					}
					
					dy = 0;
				}
			}
		} else {
			// Non-scroll buttons act once per press and never on the release frame. The click
			// sounds only while RestartTime is negative.
			if (!Touch && !EndTouch) {
				Touch = true;
				if (!ClickSource.isPlaying && GetComponent<C_PlatformController>().RestartTime < 0) {
					ClickSource.Play();
				}
				
				// Stops play and the game music, starts the menu music, fills the counters and
				// panels, then requests the souls screen. The hint shows only at circle 0.
				if (name.Contains("souls")) {
					GetComponent<C_PlatformController>().Stop = true;
					GameSource.Stop();
					if (!MenuSource.isPlaying) {
						MenuSource.Play();
					}
					
					int record = Storage.GetBestScore();
					int drop = Storage.GetTotalSouls();
					dy = 0;
					GameObject.Find("best_counter").GetComponent<C_TextBox>().SetText(string.Empty + record);
					GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + drop);
					
					ScreenToChange = "screen_souls";
					SetInitPlatform();
					RunEffect();
					
					if (CurrentCircle == 0) {
						HintSouls.transform.localPosition = new Vector3(0, 6, 2);
					}
				} else if (name.Contains("leaderboards")) {
					// When signed in, this reports total souls and then the best score, chained.
					// The best-score board opens only if both succeed. Any failure, or not being
					// signed in, shows the warning and plays the error sound.
					if (Social.localUser.authenticated) {
						Social.ReportScore (Storage.GetTotalSouls(), "LEADERBOARD_TOTAL_SOULS_ID", (bool success) => {
							if (success) {
								Social.ReportScore(Storage.GetBestScore(), "LEADERBOARD_BEST_SCORE_ID", success2 => {
									if (success2) {
										((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_BEST_SCORE_ID");
									} else {
										WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
										if (!ErrorSource.isPlaying)
											ErrorSource.Play();
									}
								});
							} else {
								WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
								if (!ErrorSource.isPlaying)
									ErrorSource.Play();
							}
						});
					} else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains("best")) {
					// Same chain and board as the leaderboards button.
					if (Social.localUser.authenticated) {
						Social.ReportScore (Storage.GetTotalSouls(), "LEADERBOARD_TOTAL_SOULS_ID", (bool success) => {
							if (success) {
								Social.ReportScore(Storage.GetBestScore(), "LEADERBOARD_BEST_SCORE_ID", success2 => {
									if (success2) {
										((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_BEST_SCORE_ID");
									} else {
										WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
										if (!ErrorSource.isPlaying)
											ErrorSource.Play();
									}
								});
							} else {
								WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
								if (!ErrorSource.isPlaying)
									ErrorSource.Play();
							}
						});
					} else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains("total")) {
					// Same chain, but the total-souls board opens.
					if (Social.localUser.authenticated) {
						Social.ReportScore (Storage.GetTotalSouls(), "LEADERBOARD_TOTAL_SOULS_ID", (bool success) => {
							if (success) {
								Social.ReportScore(Storage.GetBestScore(), "LEADERBOARD_BEST_SCORE_ID", success2 => {
									if (success2) {
										((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_TOTAL_SOULS_ID");
									} else {
										WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
										if (!ErrorSource.isPlaying)
											ErrorSource.Play();
									}
								});
							} else {
								WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
								if (!ErrorSource.isPlaying)
									ErrorSource.Play();
							}
						});
					} else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains("store")) {
					// Opens the store only once billing is initialized and the connection check
					// passes.
					if (_isInitialized && CheckConnection())
						StorePanel.transform.position = new Vector3(0f, 2.34f, 0f);
					else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains("achievements")) {
					// Reports total souls first and opens the achievements view only if that
					// succeeds.
					if (Social.localUser.authenticated) {
						Social.ReportScore (Storage.GetTotalSouls(), "LEADERBOARD_TOTAL_SOULS_ID", (bool success) => {
							if (success) {
								((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
							} else {
								WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
								if (!ErrorSource.isPlaying)
									ErrorSource.Play();
							}
						});
					} else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains("cappuccino")) {
					// Records the notification as seen, which RemoveButtons checks, and destroys
					// its marker.
					ScreenToChange = "screen_cappuccino";
					
					Storage.ChangeNotification(true);
					Destroy(GameObject.Find("notification"));
					
					RunEffect();
				} else if (name.Contains("currency")) {
					// The amount is the five characters after the 13-character "btn_currency_"
					// prefix. For example, "btn_currency_00100" gives "00100", which parses to
					// 100. An amount with no case starts no purchase.
					string number = name.Substring(13, 5);
					int n = int.Parse(number);
					if (_isInitialized && CheckConnection()) {
						switch (n) {
						case 100:
							OpenIAB.purchaseProduct(SKU_100_SOULS);
							break;
						case 500:
							OpenIAB.purchaseProduct(SKU_500_SOULS);
							break;
						case 1000:
							OpenIAB.purchaseProduct(SKU_1000_SOULS);
							break;
						case 5000:
							OpenIAB.purchaseProduct(SKU_5000_SOULS);
							break;
						case 10000:
							OpenIAB.purchaseProduct(SKU_10000_SOULS);
							break;
						case 50000:
							OpenIAB.purchaseProduct(SKU_50000_SOULS);
							break;
						}
					} else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains("unlock")) {
					// Buys and selects the last tapped character, redraws the panel, reports its
					// achievement, clears the hints and refreshes the souls counter.
					Storage.BuyCharacter(CurrentSelectedCharacter);
					Storage.ChangeCurrentCharacter(CurrentSelectedCharacter);
					
					RefreshCurrentCircle();

					UnlockAchievement(Storage.GetCharactersNames(CurrentSelectedCharacter)); 
					
					condition_0_0.GetComponent<C_TextBox>().SetText(" ");
					condition_1_0.GetComponent<C_TextBox>().SetText(" ");
					condition_0_1.GetComponent<C_TextBox>().SetText(" ");
					condition_1_1.GetComponent<C_TextBox>().SetText(" ");
					Btn_Rate.GetComponent<SpriteRenderer>().enabled = false;
					Btn_Like.GetComponent<SpriteRenderer>().enabled = false;
					
					GameObject.Find("btn_unlock_0").transform.localPosition = new Vector3(-100, 6, 0);
					GameObject.Find("btn_unlock_1").transform.localPosition = new Vector3(-100, 6, 0);
					
					int drop = Storage.GetTotalSouls();
					GameObject.Find("drops_counter").GetComponent<C_TextBox>().SetText(string.Empty + drop);
				} else if (name.Contains("close_video")) {
					// Sets the platform controller's RestartTime to 0.
					GetComponent<C_PlatformController>().RestartTime = 0;
				} else if (name.Contains("video_hud")) {
					// HUD video: GainReward false, so completion also skips a platform.
					Chartboost.showRewardedVideo(CBLocation.GameScreen);
					VideoLoaded = false;
					GainReward = false;
				} else if (name.Contains("video")) {
					// Any other video button: GainReward true, so completion only grants souls.
					Chartboost.showRewardedVideo(CBLocation.GameScreen);
					VideoLoaded = false;
					GainReward = true;
				} else if (name.Contains("close")) {
					// Hides the store panel, which lets circle scrolling work again.
					StorePanel.transform.position = new Vector3(-30f, 2.34f, 0f);
				
				
				} else if (name.Contains(SKU_GET_ALL)) {
					// Get-all and no-ads purchases need the same initialization and connection
					// checks as the store.
					if (_isInitialized && CheckConnection())
						OpenIAB.purchaseProduct(SKU_GET_ALL);
					else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				} else if (name.Contains(SKU_NO_ADS)) {
					if (_isInitialized && CheckConnection())
						OpenIAB.purchaseProduct(SKU_NO_ADS);
					else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				
				} else if (name.Contains("home")) {
					// Stops play and returns to the main menu with the menu music playing.
					GetComponent<C_PlatformController>().Stop = true;
					ScreenToChange = "screen_main";
					GameSource.Stop();
					if (!MenuSource.isPlaying) {
						MenuSource.Play();
					}
					
					RunEffect();
				} else if (name.Contains("play_now")) {
					// The last character of the name, 0–2, picks which store page opens; any other
					// digit does nothing.
					int n = int.Parse(name.Substring(name.Length - 1, 1));
					switch (n) {
						case 0:
							Application.OpenURL("market://details?id=com.examplestudio.app1");
							break;
						case 1:
							Application.OpenURL("market://details?id=com.examplestudio.app2");
							break;
						case 2:
							Application.OpenURL("market://details?id=com.examplestudio.app3");
							break;
					}
				} else if (name.Contains("play")) {
					// Requests the HUD with only the pause button visible, stops the menu music,
					// and dresses the player with the current character's sprite and glow.
					ScreenToChange = "screen_hud";
					
					GameObject.Find("btn_pause_hud").GetComponent<SpriteRenderer>().enabled = true;
					GameObject.Find("btn_resume_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_home_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
					
					MenuSource.Stop();
					RunEffect();
					
					PlayerObject.GetComponent<SpriteRenderer>().sprite = CharacterSprites[Storage.GetCurrentCharacter()];
					PlayerObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = CharacterGlowSprites[Storage.GetCurrentCharacter()];
				} else if (name.Contains("pause")) {
					// Pausing works only while RestartTime is negative.
					if (GetComponent<C_PlatformController>().RestartTime < 0) {
						GetComponent<C_PlatformController>().Stop = true;
						GameObject.Find("btn_pause_hud").GetComponent<SpriteRenderer>().enabled = false;
						GameObject.Find("btn_resume_hud").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("btn_home_hud").GetComponent<SpriteRenderer>().enabled = true;
						GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = Storage.GetSoundIsOn();
						GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = !Storage.GetSoundIsOn();
						GameSource.Pause();
					}
				} else if (name.Contains("yes_sound")) {
					
					// The sound-on button turns sound off. Storage is written before the mute
					// lines read it back.
					GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = true;
					
					Storage.ChangeSoundIsOn(false);
					
					GetComponents<AudioSource>()[0].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[1].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[2].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[3].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[4].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[0].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[1].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[2].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[3].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[4].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[5].mute = !Storage.GetSoundIsOn();
					
				} else if (name.Contains("no_sound")) {
					
					// The sound-off button turns sound back on, in the same order.
					GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = true;
					GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
					
					Storage.ChangeSoundIsOn(true);
					
					GetComponents<AudioSource>()[0].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[1].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[2].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[3].mute = !Storage.GetSoundIsOn();
					GetComponents<AudioSource>()[4].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[0].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[1].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[2].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[3].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[4].mute = !Storage.GetSoundIsOn();
					PlayerObject.GetComponents<AudioSource>()[5].mute = !Storage.GetSoundIsOn();
					
				} else if (name.Contains("resume")) {
					// Unpauses and restores the play-time button set.
					GetComponent<C_PlatformController>().Stop = false;
					GameObject.Find("btn_pause_hud").GetComponent<SpriteRenderer>().enabled = true;
					GameObject.Find("btn_resume_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_home_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_yes_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameObject.Find("btn_no_sound_hud").GetComponent<SpriteRenderer>().enabled = false;
					GameSource.Play();
				} else if (name.Contains("retry")) {
					// Starts another run through the same HUD switch as play.
					ScreenToChange = "screen_hud";
					
					RunEffect();
				} else if (name.Contains("twitter")) {
					// Opens a share page whose text carries the stored best score.
					Application.OpenURL("https://twitter.com/intent/tweet?text=" 
					                    + "@androidgames @android " + Storage.GetBestScore() + "! My new record in Go to Hell! Play now:https://game.example/play Movie:https://game.example/movie");
				}
				
				else if (name.Contains("rate_it")) {
					// Opens the store page and sets the rate flag, which makes game over show the
					// like button next time.
					Application.OpenURL("market://details?id=com.examplestudio.gotohell");
					Storage.SetRateIt(true);
				} else if (name.Contains("like_it")) {
					// Opens a share page for the game and changes no stored state.
					string url = "https://www.facebook.com/sharer/sharer.php?u=https://game.example/play";
					Application.OpenURL(url);
				}
				
				else if (name.Contains("rate")) {
					// Opens the store page, sets the rate flag, and unlocks, reports and selects
					// the rate character.
					Application.OpenURL("market://details?id=com.examplestudio.gotohell");
					Storage.SetRateIt(true);
					
					Storage.UnlockCharacter(CharacterRate);
					UnlockAchievement(Storage.GetCharactersNames(CharacterRate));
					Storage.ChangeCurrentCharacter(CharacterRate);
					
					Btn_Rate.GetComponent<SpriteRenderer>().enabled = false;
					condition_0_0.GetComponent<C_TextBox>().SetText(" ");
					condition_1_0.GetComponent<C_TextBox>().SetText(" ");
					condition_0_1.GetComponent<C_TextBox>().SetText(" ");
					condition_1_1.GetComponent<C_TextBox>().SetText(" ");
					
					RefreshCurrentCircle();
				
				
				} else if (name.Contains("like")) {
					// Opens the game's page, sets the like flag, and unlocks, reports and selects
					// the like character.
					Application.OpenURL("https://www.facebook.com/Go-to-Hell-example");
					Storage.SetLikeIt(true);
					
					Storage.UnlockCharacter(CharacterLike);
					UnlockAchievement(Storage.GetCharactersNames(CharacterLike));
					Storage.ChangeCurrentCharacter(CharacterLike);
					
					Btn_Like.GetComponent<SpriteRenderer>().enabled = false;
					condition_0_0.GetComponent<C_TextBox>().SetText(" ");
					condition_1_0.GetComponent<C_TextBox>().SetText(" ");
					condition_0_1.GetComponent<C_TextBox>().SetText(" ");
					condition_1_1.GetComponent<C_TextBox>().SetText(" ");
					
					RefreshCurrentCircle();
				
				
				} else if (name.Contains("www")) {
					// Opens the studio page.
					Application.OpenURL("https://www.facebook.com/examplestudio");
				} else if (name.Contains("more")) {
					// Shows the cached more-apps view when available and falls back to the website
					// otherwise.
					if (Chartboost.hasMoreApps(CBLocation.MainMenu)) {
						Chartboost.showMoreApps(CBLocation.MainMenu);
					} else {
						Application.OpenURL ("http://www.examplestudio.example");
					}
				} else if (name.Contains("share")) {
					// Same report chain and best-score board as the leaderboards button.
					if (Social.localUser.authenticated) {
						Social.ReportScore (Storage.GetTotalSouls(), "LEADERBOARD_TOTAL_SOULS_ID", (bool success) => {
							if (success) {
								Social.ReportScore(Storage.GetBestScore(), "LEADERBOARD_BEST_SCORE_ID", success2 => {
									if (success2) {
										((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_BEST_SCORE_ID");
									} else {
										WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
										if (!ErrorSource.isPlaying)
											ErrorSource.Play();
									}
								});
							} else {
								WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
								if (!ErrorSource.isPlaying)
									ErrorSource.Play();
							}
						});
					} else {
						WiFiWarnning.transform.position = new Vector3(0f, 0f, -1);
						if (!ErrorSource.isPlaying)
							ErrorSource.Play();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Marks as complete the first achievement whose title contains the name, ignoring case.
	/// Nothing happens when not signed in, and the report's result is ignored. Each call loads the
	/// descriptions again, asynchronously.
	/// </summary>
	public void UnlockAchievement(string name) {
		// Reaching "Limbo" also completes "Sinner", one level deep.
		if (name.CompareTo("Limbo") == 0) {
			UnlockAchievement("Sinner"); 
		}
		
		if (Social.localUser.authenticated) {
			Social.LoadAchievementDescriptions(descriptions => {
				for (int j = 0; j < descriptions.Length; j++) {
					if (descriptions[j].title.ToLower().Contains(name.ToLower())) {
						Social.ReportProgress(descriptions[j].id, 100, success => {
						});
						break;
					}
				}
			});
		}
	}
	
	/// <summary>
	/// Draws the current circle on the panel matching its parity at y = 0 and parks the other panel
	/// CirclesDistance above. The stored current character's name is drawn white. It is called
	/// after unlocks, purchases and on entering the souls screen.
	/// </summary>
	public void RefreshCurrentCircle() {
		if (CurrentCircle % 2 == 1) {
			circle_0.transform.position = new Vector3(0f, CirclesDistance, -2f);
			circle_1.transform.position = new Vector3(0f, 0, -2);
			
			circle_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle));
			circle_number_1.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle));
			character_0_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3));
			character_1_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 1));
			character_2_name_1.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 2));
			
			character_0_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == CurrentCircle * 3 ? Color.white : Color.black);
			character_1_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == CurrentCircle * 3 + 1 ? Color.white : Color.black);
			character_2_name_1.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == CurrentCircle * 3 + 2 ? Color.white : Color.black);
			
			character0_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3];
			character1_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 1];
			character2_1.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 2];
			
			character0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? Color.white : Color.black;
			character1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? Color.white : Color.black;
			character2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? Color.white : Color.black;
			
			fire_red_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? BackFireColors[CurrentCircle] : RedDisabled;
			fire_red_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? BackFireColors[CurrentCircle] : RedDisabled;
			fire_red_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? BackFireColors[CurrentCircle] : RedDisabled;
			
			fire_yellow_0_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? FrontFireColors[CurrentCircle] : YellowDisabled;
			fire_yellow_1_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? FrontFireColors[CurrentCircle] : YellowDisabled;
			fire_yellow_2_1.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? FrontFireColors[CurrentCircle] : YellowDisabled;
			
			// Shows the enabled or disabled marker for the circle's unlock state.
			if (Storage.GetCircle(CurrentCircle)) {
				GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
				GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
			} else {
				GameObject.Find("enabled_circle_1").transform.localPosition = new Vector3(20, 0, 0);
				GameObject.Find("disabled_circle_1").transform.localPosition = new Vector3(0, 0, 0);
			}
		} else {
			circle_1.transform.position = new Vector3(0f, CirclesDistance, -2);
			circle_0.transform.position = new Vector3(0f, 0, -2);
			
			circle_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNames(CurrentCircle));
			circle_number_0.GetComponent<C_TextBox>().SetText(Storage.GetCircleNumbers(CurrentCircle));
			character_0_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3));
			character_1_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 1));
			character_2_name_0.GetComponent<C_TextBox>().SetText(Storage.GetCharactersNames(CurrentCircle * 3 + 2));
			
			character_0_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == CurrentCircle * 3 ? Color.white : Color.black);
			character_1_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == CurrentCircle * 3 + 1 ? Color.white : Color.black);
			character_2_name_0.GetComponent<C_TextBox>().SetColor(Storage.GetCurrentCharacter() == CurrentCircle * 3 + 2 ? Color.white : Color.black);
			
			character0_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3];
			character1_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 1];
			character2_0.GetComponent<SpriteRenderer>().sprite = CharacterSprites[CurrentCircle * 3 + 2];
			
			character0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? Color.white : Color.black;
			character1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? Color.white : Color.black;
			character2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? Color.white : Color.black;
			
			fire_red_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? BackFireColors[CurrentCircle] : RedDisabled;
			fire_red_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? BackFireColors[CurrentCircle] : RedDisabled;
			fire_red_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? BackFireColors[CurrentCircle] : RedDisabled;
			
			fire_yellow_0_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3) ? FrontFireColors[CurrentCircle] : YellowDisabled;
			fire_yellow_1_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 1) ? FrontFireColors[CurrentCircle] : YellowDisabled;
			fire_yellow_2_0.GetComponent<SpriteRenderer>().color = Storage.IsCharacterEnable(CurrentCircle * 3 + 2) ? FrontFireColors[CurrentCircle] : YellowDisabled;
			
			if (Storage.GetCircle(CurrentCircle)) {
				GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
				GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
			} else {
				GameObject.Find("enabled_circle_0").transform.localPosition = new Vector3(20, 0, 0);
				GameObject.Find("disabled_circle_0").transform.localPosition = new Vector3(0, 0, 0);
			}
		}
	}
	
	/// <summary>
	/// Selects the theme's fade pair and starts it. The back effect is required, while a null front
	/// entry is skipped. Update times screen swaps by the back effect.
	/// </summary>
	public void RunEffect() {
		CurrentFadeObject1 = BackFadeEffects[GetComponent<C_BackgroundMovement>().CurrentTheme];
		CurrentFadeObject2 = FrontFadeEffects[GetComponent<C_BackgroundMovement>().CurrentTheme];
		
		CurrentFadeObject1.GetComponent<C_FadeEffect>().RunEffect();
		if (CurrentFadeObject2 != null) {
			CurrentFadeObject2.GetComponent<C_FadeEffect>().RunEffect();
		}
	}
	
	public void EnterGameplay() {
		// What an earlier run hid (a retry) is brought back first, so the search finds it again.
		ExitGameplay();
		// Every active Untagged object is hidden, so anything that must stay visible during play
		// needs some other tag.
		NonGameplayObjects = GameObject.FindGameObjectsWithTag("Untagged");
		
		for (int i=0;i<NonGameplayObjects.Length;i++) {
			if (NonGameplayObjects[i].GetComponent<SpriteRenderer>() != null) {
				// The sprite is disabled before deactivating, so it is off even if the object is
				// later activated by other means.
				NonGameplayObjects[i].GetComponent<SpriteRenderer>().enabled = false;
			}
			NonGameplayObjects[i].SetActive(false);
		}
	}
	
	public void ExitGameplay() {
		// A tag search finds active objects only, so the ones EnterGameplay deactivated come from
		// its list; those destroyed during the run are skipped.
		for (int i=0;i<NonGameplayObjects.Length;i++) {
			if (NonGameplayObjects[i] == null) {
				continue;
			}
			// The list is not cleared, which lets a later EnterGameplay call restore the same
			// objects again.
			if (NonGameplayObjects[i].GetComponent<SpriteRenderer>() != null) {
				NonGameplayObjects[i].GetComponent<SpriteRenderer>().enabled = true;
			}
			NonGameplayObjects[i].SetActive(true);
		}
	}
}
