/*
 * Runs the whole game loop of a ball-and-walls runner from one Unity component: it builds and
 * recycles the wall course, switches between the main menu, single-player, local split-screen and
 * online rounds, and takes each round down again in GameEnd. The integer gameState is the shared
 * switch that input handlers, Update and the end-of-round code test before acting. Busy flags such
 * as playClicked, showingAd, buying, tweeting and loggingInToGooglePlay block new actions while an
 * asynchronous SDK call is running. Callbacks for ads, billing, Twitter and Play Games sign-in are
 * subscribed in OnEnable and feed back into those flags and the UI. Settings, the high score, ad
 * removal and achievement markers persist in PlayerPrefs and are read back in Start, which relies
 * on the components Awake looks up and the interstitial OnEnable creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using GoogleMobileAds.Api;
using GooglePlayGames;
using OnePF;

public class MainScript : MonoBehaviour {
	/// <summary>
	/// Screen state as an integer: the code sets 1 while the level is being built, 2 while a round
	/// runs, 4 while a round is ending, 5 when paused, 6 while waiting on the online multiplayer
	/// flow and 7 while the continue offer is shown; the main menu value comes from
	/// GAME_STATE.INMAINMENU.
	/// </summary>
	public int gameState { get; set; }
	private const string STORE_CUSTOM = "store";
	/// <summary>
	/// Store-independent product name; Start maps it to each store's own id with OpenIAB.mapSku,
	/// and the purchase and inventory handlers compare against this name.
	/// </summary>
	private const string SKU = "NoAds";
	public Camera cameraPlayer1;
	public Camera cameraPlayer2;
	public GameObject MultiplayerManagerGo;
	/// <summary>
	/// Stays null when MultiplayerManagerGo is unassigned; OnlineMultiplayerClicked checks for
	/// that, but Start, ShowMainMenu, WaitForAd and the online branch of GameEnd call it directly,
	/// so they need the manager present.
	/// </summary>
	private GrantooMultiplayerScript _multiplayerScript;
	/// <summary>
	/// Indexes into bgColors for the background gradient: Update blends from currentColor1 to
	/// currentColor2, then advances both by one and wraps them to 0.
	/// </summary>
	private int currentColor1 = 1;
	private int currentColor2 = 1;
	public Color bgColorMainMenu;
	public Color bgColorMenuDay;
	public Color bgColorMenuNight;
	public Color[] bgColors;
	/// <summary>
	/// Seconds per gradient step: Update adds deltaTime / 5 to colorTime, so colorTime climbs from
	/// 0 to 1 in about five seconds of unpaused play.
	/// </summary>
	private float colorChangeDuration = 5.0f;
	private float colorTime = 0f;
	private int amountColors = 0;
	/// <summary>
	/// Busy flags for an interstitial on screen, a purchase and a tweet; the play and share
	/// handlers refuse to start while any is set, and each flag is cleared again by the matching
	/// result handler or coroutine.
	/// </summary>
	private bool showingAd = false;
	private bool buying = false;
	private bool tweeting = false;
	private string notificationPurchaseSuccessful = "Ads removed. Thank you!";
	private string notificationPurchaseFailed = "Purchase failed. Try again.";
	private string notificationTweetSuccessful = "Tweet sent!";
	private string notificationTweetFailed = "Tweet not sent!";
	public GameObject goNotification;
	public UILabel txtMessage;
	public UISprite spriteNotificationBg;
	public UIButton butSettingsClose;
	public UISprite butSettingsCloseBg;
	public UIButton butRestore;
	public UISprite butRestoreBg;
	public GameObject goSignIn;
	public UILabel txtSignIn;
	public UIButton butSignIn;
	public UISprite butSignInBg;
	public UIButton butCredits;
	public UISprite butCreditsBg;
	public GameObject goCredits;
	public UIButton butCreditsClose;
	public UISprite butCreditsCloseBg;
	public UILabel txtCreditsClose;
	public UILabel txtCredits;
	public UIButton butPauseContinue;
	public UISprite spritePauseContinueBg;
	public UILabel txtPauseMenu;
	public UIButton butCreditsTwitter;
	public UISprite butCreditsTwitterBg;
	public UIButton butCreditsMoreGames;
	public UISprite butCreditsMoreGamesBg;
	public GameObject goLoading;
	public GameObject goTxtGuideLeft;
	public UISprite spriteGuideLeft;
	public UILabel txtGuideLeft;
	public GameObject goTxtGuideRight;
	public UISprite spriteGuideRight;
	public UILabel txtGuideRight;
	public GameObject goTxtGuideLeft2;
	public UISprite spriteGuideLeft2;
	public UILabel txtGuideLeft2;
	public GameObject goTxtGuideRight2;
	public UISprite spriteGuideRight2;
	public UILabel txtGuideRight2;
	public GameObject goTxtTitle1;
	public UILabel txtTitle;
	public GameObject butPause;
	public UIButton butPauseb;
	public GameObject goPause;
	public UILabel txtPause;
	public GameObject goContinue;
	public GameObject goContinueCountdown;
	public UILabel txtContinueCountdown;
	public UIButton butContinueYes;
	public UISprite butContinueYesBg;
	public UIButton butContinueNo;
	public UISprite butContinueNoBg;
	public GameObject goTxtPlay;
	public UIButton butPlay;
	public UISprite butPlayBg;
	public GameObject goTxtPlay2;
	public UIButton butPlay2;
	public UISprite butPlay2Bg;
	public GameObject goTxtSettings;
	public UIButton butSettings;
	public UISprite butSettingsBg;
	public GameObject goTxtBuy;
	public UIButton butBuy;
	public UISprite butBuyBg;
	public GameObject goTxtOnlineMultiplayer;
	public UILabel txtLoading;
	public UIButton butOnlineMultiplayer;
	public UISprite butOnlineMultiplayerBg;
	public UILabel txtOnlineMultiplayerChallengeCount;
	public UISprite butOnlineMultiplayerChallengeBg;
	public GameObject goTxtWinner1;
	public UILabel txtWinner1;
	public GameObject goBgWinner1;
	private UISprite spriteBgWinner1;
	public GameObject goTxtWinner2;
	public UILabel txtWinner2;
	public GameObject goBgWinner2;
	private UISprite spriteBgWinner2;
	public GameObject goGameCenter;
	public GameObject goAchievements;
	public GameObject goResults;
	public UISprite spriteResultsBg;
	public GameObject goTxtEndTitle;
	public GameObject goTxtEndText;
	public UILabel txtShareTwitter;
	public UISprite iconShareTwitter;
	public UISprite butShareTwitterBg;
	public GameObject goTxtScore;
	public UILabel txtScore;
	public UISprite spriteScore;
	public GameObject goHighScore;
	public UILabel txtHighScore;
	public UILabel txtEndScore;
	public UILabel txtEndTitle;
	public GameObject goSettings;
	public UISprite spriteSettingsControlMethod;
	public UILabel txtSettingsControlMethod;
	public GameObject goSettingsControlMethodHideLeft;
	public GameObject goSettingsControlMethodHideRight;
	public UISprite spriteSettingsColorMode;
	public UILabel txtSettingsColorMode;
	public GameObject goSettingsColorModeHideLeft;
	public GameObject goSettingsColorModeHideRight;
	public UISprite spriteSettingsSound;
	public UILabel txtSettingsSound;
	public GameObject goSettingsSoundHideLeft;
	public GameObject goSettingsSoundHideRight;
	public GameObject goMultiplayerChallengeNotification;
	public UILabel txtMultiplayerChallengeNotificationCount;
	
	// Walls and prefabs
	public Transform Walls;
	public GameObject ball;
	private BallScript _ballScript;
	public TrailRenderer ballTrail;
	public GameObject ball2;
	private BallScript _ball2Script;
	public TrailRenderer ball2Trail;
	public Material materialBallDay;
	public Material materialBallNight;
	public Material materialTrailDay;
	public Material materialTrailNight;
	
	// Level Generation
	public GameObject goWalls;
	public GameObject goFirstWall;
	public GameObject goFirstWallNight;
	public GameObject goWallsNight;
	public float wallSizeZ = 1.0f;
	private int wallPosXMin = -5;
	private int wallPosXMax = 5;
	private float wallPosXStep = 0.5f;
	/// <summary>
	/// Both the size each wall pool is created with in Start and the number of walls makeLevel lays
	/// out at the start of a round.
	/// </summary>
	public int wallPoolSize = 10;
	/// <summary>
	/// Position of the most recently placed wall; lastWallX already holds the x for the next wall,
	/// because setLastWallX moves it right after each placement.
	/// </summary>
	private float lastWallX = 0f;
	private float lastWallZ = 0f;
	public IPool<GameObject> wallPool;
	public IPool<GameObject> wallPoolNight;
	/// <summary>
	/// lastScore is the finished distance formatted with two decimals; lastScoreOnlineMultiplayer
	/// is that value times 100 as a whole-number string, which is what reportScore receives.
	/// </summary>
	private string lastScore = string.Empty;
	private string lastScoreOnlineMultiplayer = string.Empty;
	public float userHighscore;
	private bool playClicked = false;
	private bool showNoAds = false;
	private bool settingsOpen = false;
	private bool notificationAnimating = false;
	private bool creditsOpen = false;
	public bool multiplayer = false;
	public bool onlinemultiplayer = false;
	private bool loggingInToGooglePlay = false;
	
	// Ads
	private int gamesUntilAds = 1;
	private int gamesUntilAdsMultiplayer = 3;
	
	// Settings
	public bool nightMode = false;
	/// <summary>
	/// Control scheme passed to BallScript.setControls; settingsToggleControls logs Tilt when
	/// switching to 2 and Touch when switching to 1.
	/// </summary>
	private int settingsControlMethod = 1;
	/// <summary>
	/// 1 means sound on and 0 off; stored under settingsSound.
	/// </summary>
	private int settingsSound = 1;
	private AudioSource audioSourceMusic;
	private bool loggedInToGooglePlay = false;
	InterstitialAd interstitial;
	
	/// <summary>
	/// Picks which ad network is tried first at the next ad slot: set after an AdMob interstitial
	/// is shown and cleared after a Chartboost one, so the two alternate while both have an ad
	/// ready.
	/// </summary>
	private bool showAdSecondary = false;
	
	/// <summary>
	/// Unity calls this after Awake and before Start, so the interstitial exists when Start
	/// requests the first ad. OnDisable removes the same handlers and destroys the object, so each
	/// enable cycle gets a fresh interstitial and handlers are not stacked.
	/// </summary>
	void OnEnable() {
		TwitterManager.loginSucceededEvent += twitterLoginSucceeded;
		TwitterManager.loginFailedEvent += twitterLoginFailed;
		TwitterManager.requestDidFinishEvent += twitterPostSucceeded;
		TwitterManager.requestDidFailEvent += twitterPostFailed;
		TwitterManager.tweetSheetCompletedEvent += twitterTweetSheetCompletedEvent;
		
		interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_ID");
		interstitial.AdLoaded += didLoadAd; 
		interstitial.AdClosed += didCloseAd;
		
		ChartboostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
		
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		
		Vungle.onAdViewedEvent += OnVungleAdViewed;
	}
    
	void OnDisable() {
		TwitterManager.loginSucceededEvent -= twitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= twitterLoginFailed;
		TwitterManager.requestDidFinishEvent -= twitterPostSucceeded;
		TwitterManager.requestDidFailEvent -= twitterPostFailed;
		TwitterManager.tweetSheetCompletedEvent -= twitterTweetSheetCompletedEvent;
		
		interstitial.AdLoaded -= didLoadAd; 
		interstitial.AdClosed -= didCloseAd;
		interstitial.Destroy();
		
		ChartboostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitialEvent;
		
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

		Vungle.onAdViewedEvent -= OnVungleAdViewed;
	}
	
	// Twitter events
	public void twitterLoginSucceeded( string username ) {
		// Completes a share begun in shareTwitterClicked: when the login dialog succeeds, the
		// tweet is posted now instead of requiring a second click.
		tweetScore();
	}
	
	public void twitterLoginFailed( string error ) {
		// Clears the busy flag so the share button works again; a failed login shows no
		// notification.
		tweeting = false;
	}
	
	public void twitterPostSucceeded( object result ) {
		// Reports the result and frees the share button; tweeting stays set from the click until
		// this, twitterPostFailed or twitterLoginFailed runs.
		showNotification(notificationTweetSuccessful);
		tweeting = false;
		AnalyticsLogEvent("Twitter_Post_Success");
	}
	
	public void twitterTweetSheetCompletedEvent(bool didSucceed) {
	}
	
	public void twitterPostFailed( string error ) {
		showNotification(notificationTweetFailed);
		tweeting = false;
		AnalyticsLogEvent("Twitter_Post_Fail");
	}
	
	public void shareTwitterClicked() {
		// Shares only from the main menu and only when no round start, ad, purchase, tweet or
		// sign-in is in progress.
		if( gameState == GAME_STATE.INMAINMENU && !playClicked && !showingAd && !buying && !tweeting && !loggingInToGooglePlay ) {
			tweeting = true;
			if( !TwitterCombo.isLoggedIn() ) {
				TwitterCombo.showLoginDialog();
			} else {
				tweetScore();
			}
		}
	}
	
	void tweetScore() {
		// lastScore is the string GameEnd stored for the previous round, so before any round has
		// ended the tweet carries an empty score.
		string tweet = "I scored " + lastScore + " in Super Line Rush before my ball hit the wall. Play for free: " + "http://j.mp/super-app" + " ! #SuperLineRush";
		TwitterCombo.postStatusUpdate(tweet);
		AnalyticsLogEvent("Twitter_Post");
	}
	
	// Chartboost functions
	void didFinishInterstitialEvent(string location, string reason) {			
		// Caches the next Chartboost interstitial at once; WaitForAd then clears showingAd and, in
		// online play, sends the score that GameEnd held back.
		ChartboostAndroid.cacheInterstitial("MainMenu");
		StartCoroutine("WaitForAd");
	}
	
	// Google ad mob
	void didLoadAd (object sender, EventArgs args) {
	}
	
	void didCloseAd (object sender, EventArgs args) {
		// Closing an AdMob interstitial follows the same path as a finished Chartboost one.
		StartCoroutine("WaitForAd");
	}
	
	/// <summary>
	/// Loads a fresh AdMob interstitial; called from Start when ads are on and from WaitForAd after
	/// each shown ad, so a new ad is ready for the next slot.
	/// </summary>
	void requestAd() {
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}
	
	// Payment functions
	void billingSupportedEvent() {
		// Billing is available, so the store is asked what the user owns; the answer arrives in
		// queryInventorySucceededEvent.
		OpenIAB.queryInventory();
	}
	
	private void billingNotSupportedEvent(string error) {
	}
	
	void queryInventorySucceededEvent(OnePF.Inventory inventory)  {
		// Owning the no-ads product removes ads and records reset=1 for the next launch; otherwise
		// the buy button is hidden only when the device value in PlayerPrefs matches, and shown in
		// every other case.
		if( inventory.HasPurchase(SKU) ) {
			showNoAds = true;
			PlayerPrefs.SetInt("reset", 1);
			PlayerPrefs.Save();
			goTxtBuy.SetActive(false);
			buying = false;
		} else if( isValueOk() ) {
			goTxtBuy.SetActive(false);
		} else {
			goTxtBuy.SetActive(true);
		}
	}
	
	private void queryInventoryFailedEvent(string error) {
	}
	
	private void purchaseSucceededEvent(Purchase purchase) {
		// Other skus are ignored; for the no-ads product the same reset=1 flag as the inventory
		// path is stored, so Start removes ads on later launches without asking the store.
		if( purchase.Sku == SKU ) {
			showNoAds = true;
			PlayerPrefs.SetInt("reset", 1);
			PlayerPrefs.Save();
			goTxtBuy.SetActive(false);
			buying = false;
			showNotification(notificationPurchaseSuccessful);
			AnalyticsLogEvent("IAP_Ads_Bought");
		}
	}
	
	private void purchaseFailedEvent(int errorCode, string error) {
		// Ends the purchase attempt so buy and restore accept clicks again, and tells the user.
		buying = false;
		showNoAds = false;
		showNotification(notificationPurchaseFailed);
		AnalyticsLogEvent("IAP_Failed");
	}
	
	private void consumePurchaseSucceededEvent(Purchase purchase) {
	}
	
	private void consumePurchaseFailedEvent(string error) {
		buying = false;
		showNoAds = false;
		showNotification(notificationPurchaseFailed);
	}
	
	// Vungle
	void OnVungleAdViewed( double _watched, double _total ) {
		AnalyticsLogEvent("Video_Ad_Vungle");
		// Share of the video watched: 27 of 30 seconds gives 0.9 and counts as finished, 26 of 30
		// (about 0.87) does not. With _total at 0 the double division yields NaN for 0/0, which
		// fails the test, or infinity, which passes.
		double percentageWatched = _watched/_total;
		if( percentageWatched >= 0.9 ) {
			VideoAdFinished();
		} else {
			VideoAdNotFinished();
		}
	}
	
	void Awake() {
		// Only fetched when the manager object is assigned in the inspector.
		if( MultiplayerManagerGo != null ) {
			_multiplayerScript = MultiplayerManagerGo.GetComponent<GrantooMultiplayerScript>();
		}
		
		// Both cameras open on the menu color; amountColors caches the palette size that Update
		// wraps the gradient indexes with.
		cameraPlayer1.backgroundColor = bgColorMainMenu;
		cameraPlayer2.backgroundColor = bgColorMainMenu;
		amountColors = bgColors.Length;
		
		// Run at 60 frames per second.
		Application.targetFrameRate = 60;
		
		// Music comes from an AudioSource on this same GameObject; the sound setting changes its
		// volume separately from the global listener volume.
		audioSourceMusic = GetComponent<AudioSource>();
		
		// The ball scripts are cached once here and used by every start, pause, continue and end
		// path.
		_ballScript = ball.GetComponent<BallScript>();
		_ball2Script = ball2.GetComponent<BallScript>();
		
		spriteBgWinner1 = goBgWinner1.GetComponent<UISprite>();
		spriteBgWinner2 = goBgWinner2.GetComponent<UISprite>();
		
		// login to twitter
		TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		
		// Unity Ads are only initialised on platforms that report support; ShowContinue and
		// ContinueYesClicked query readiness before using them.
		if (UnityEngine.Advertisements.Advertisement.isSupported)  {
			UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
		
		Vungle.init ("YOUR_VUNGLE_ANDROID_APP_ID", "YOUR_VUNGLE_IOS_APP_ID");
		
		Prime31.FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
	}
	
	IEnumerator WaitForAd() {
		// WaitForSeconds runs on scaled time, so this waits 0.75 s of unpaused time. Only if
		// showingAd is still set does it clear the flag, request the next AdMob ad and, in online
		// play, send the score that GameEnd deferred while the ad was on screen.
		yield return new WaitForSeconds(0.75f);
		AnalyticsLogEvent("Interstitial_Shown");
		if( showingAd ) {
			showingAd = false;
			requestAd();
			if( onlinemultiplayer ) {
				gameState = 6;
				goLoading.SetActive(true);
				_multiplayerScript.reportScore(lastScoreOnlineMultiplayer, lastScore);
			}
		}
	}
	
	void checkAOTD() {
		// are user playing using aotd
		if( PlayerPrefs.HasKey("error") ) {
			string aotd = PlayerPrefs.GetString("error");
			if( aotd != getValue() ) {
				PlayerPrefs.DeleteKey("error");
			}
		}
		
		PlayerPrefs.Save();
	}
	
	string getValue() {
		// Hashes the device's unique identifier between two fixed strings, so the result differs
		// per device; when the identifier is empty, one fixed input is hashed instead and every
		// such device gets the same value.
		if( SystemInfo.deviceUniqueIdentifier != string.Empty ) {
			return createSha1("SALT_PREFIX_PLACEHOLDER" + SystemInfo.deviceUniqueIdentifier + "SALT_SUFFIX_PLACEHOLDER");
		} else {
			return createSha1("FALLBACK_SALT_PLACEHOLDER");
		}
	}
	
	bool isValueOk() {
		// True only when the error key exists and equals this device's hash; Start then removes
		// ads and the inventory handler hides the buy button.
		if( PlayerPrefs.HasKey("error") ) {
			string aotd = PlayerPrefs.GetString("error");
			if( aotd == getValue() ) {
				return true;
			}
		}
		return false;
	}
	
	void AnalyticsLogEvent( string _event ) {
		// Every analytics event in this class goes through this one call.
		Prime31.FlurryAnalytics.logEvent(_event);
	}
	
	void Start () {
		AnalyticsLogEvent("Start");
		
		// Load initial settings
		if( PlayerPrefs.HasKey("settingsSound") ) {
			settingsSound = PlayerPrefs.GetInt("settingsSound");
		} else {
			settingsSound = 1;
		}

		// Sound on uses music volume 0.55 and full listener volume; off mutes both. The two Hide
		// objects mark which half of the settings toggle is selected.
		if( settingsSound == 1 ) {
			audioSourceMusic.volume = 0.55f;
			AudioListener.volume = 1.0f;
			goSettingsSoundHideLeft.SetActive(false);
			goSettingsSoundHideRight.SetActive(true);
		} else {
			audioSourceMusic.volume = 0.0f;
			AudioListener.volume = 0.0f;
			goSettingsSoundHideLeft.SetActive(true);
			goSettingsSoundHideRight.SetActive(false);
		}
		
		// Do not idle
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Runs before isValueOk below so a value that does not belong to this device is removed
		// first.
		checkAOTD();

		// Load Highscore
		if( PlayerPrefs.HasKey("best") ) {
			// Formatted with the invariant culture, so the record always shows a dot as decimal
			// separator, e.g. 7.5 becomes "7.50".
			userHighscore = PlayerPrefs.GetFloat("best");
			txtHighScore.text = "Record: " + userHighscore.ToString("F2", CultureInfo.InvariantCulture);
		}
		
		// Load Settings
		if( PlayerPrefs.HasKey("settingsControls") ) {
			settingsControlMethod = PlayerPrefs.GetInt("settingsControls");
		}

		// Any stored value other than 1 is treated as scheme 2 for the toggle display.
		if( settingsControlMethod == 1 ) {
			goSettingsControlMethodHideLeft.SetActive(false);
			goSettingsControlMethodHideRight.SetActive(true);
		} else {
			goSettingsControlMethodHideLeft.SetActive(true);
			goSettingsControlMethodHideRight.SetActive(false);
		}
		
		// Check if the user removed ads -- if the user resets the score and the ads are removed the user has to pay again
		if( PlayerPrefs.HasKey("reset") && PlayerPrefs.GetInt("reset") == 1 ) {
			// Either a past purchase (reset=1) or a matching device value removes ads; both checks
			// run, and either one alone is enough.
			showNoAds = true;
			goTxtBuy.SetActive(false);
		}
		
		if( isValueOk() ) {
			showNoAds = true;
			goTxtBuy.SetActive(false);
		}
		
		// Check if game is in night mode
		nightMode = false;
		// changeColors(true) is only called for night; day mode keeps the colors the scene starts
		// with.
		if( PlayerPrefs.HasKey("night") && PlayerPrefs.GetInt("night") == 1 ) {
			nightMode = true;
			changeColors(true);
		}

		if( nightMode ) {
			goSettingsColorModeHideLeft.SetActive(true);
			goSettingsColorModeHideRight.SetActive(false);
		} else {
			goSettingsColorModeHideLeft.SetActive(false);
			goSettingsColorModeHideRight.SetActive(true);
		}
		
		// In-app purchase sku for different services
		OpenIAB.mapSku(SKU, OpenIAB_iOS.STORE, "noads");
		// Maps the one logical product name to the id each store uses.
		OpenIAB.mapSku(SKU, OpenIAB_Android.STORE_GOOGLE, "com.welnerex.ballrush1");
		OpenIAB.mapSku(SKU, OpenIAB_Android.STORE_NOKIA, "1257500");
		OpenIAB.mapSku(SKU, OpenIAB_Android.STORE_YANDEX, "com.welnerex.ballrush1");
		OpenIAB.mapSku(SKU, "SlideME", "1257500");
		OpenIAB.mapSku(SKU, "cm.aptoide.pt", "com.welnerex.noads");
		OpenIAB.mapSku(SKU, "Appland", "com.welnerex.ballrush1");
		
		//options
		var options = new Options();
		// The inventory check times out after 20 s and store discovery after 10 s; the store keys
		// are the public keys passed to OpenIAB for its purchase verification.
		options.checkInventoryTimeoutMs = 20000;
		options.discoveryTimeoutMs = 10000;
		options.checkInventory = true;
		options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN; 
		options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE, "Appland", OpenIAB_Android.STORE_NOKIA, "SlideME", OpenIAB_Android.STORE_YANDEX, "cm.aptoide.pt" };
		options.storeKeys = new Dictionary<string, string>{
			{ OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY" },
			{ OpenIAB_Android.STORE_YANDEX, "YOUR_YANDEX_STORE_PUBLIC_KEY" },
			{ "SlideME", "YOUR_SLIDEME_PUBLIC_KEY" },
			{ "cm.aptoide.pt", "YOUR_APTOIDE_PUBLIC_KEY" },
			{ "Appland", "YOUR_APPLAND_PUBLIC_KEY" }
		};
			
		OpenIAB.init(options);
		
		// Request initial ad
		if( !showNoAds ) {
			// Ads are only loaded and cached when neither check above removed them.
			requestAd();
		}
		
		ChartboostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true);
		
		if( !showNoAds ) {
			ChartboostAndroid.cacheInterstitial("MainMenu");
		}
		
		// Google Play Services
		
		// Try to login on startup
		loggingInToGooglePlay = true;
		PlayGamesPlatform.Activate();
		goSignIn.SetActive(true);
        if( PlayerPrefs.HasKey("gp") ) {
			if( PlayerPrefs.GetInt("gp") == 1 ) {
				signinClicked();
			} else {
				loggingInToGooglePlay = loggedInToGooglePlay = false;
				txtSignIn.text = "Sign in";
			}
        } else {
        	signinClicked();
        }
		
		gameState = GAME_STATE.INMAINMENU;
		// The wall pools are created here, so makeLevel and createWall must not run before Start.
		wallPool = new GameObjectPool(goWalls, wallPoolSize);
		wallPoolNight = new GameObjectPool(goWallsNight, wallPoolSize);
		
		_multiplayerScript.syncChallengeCount();
	}
	
	// Payment functions
	public void buyClicked() {
		// The result arrives through purchaseSucceededEvent or purchaseFailedEvent, which clear
		// buying again.
		if( buying || tweeting || loggingInToGooglePlay ) {
			return;
		}
		
		buying = true;
		AnalyticsLogEvent("IAP_Buying");
		
		OpenIAB.purchaseProduct(SKU, string.Empty);
	}
	
	public void leaderboardClicked() {
		Social.ShowLeaderboardUI();
		AnalyticsLogEvent("Leaderboards");
	}
	
	public void achievementsClicked() {
		Social.ShowAchievementsUI();
		AnalyticsLogEvent("Achievements");
	}
	
	// Sign in/out toggle
	public void signinoutToggleClicked() {
		// One button switches between the two actions depending on the current sign-in state.
		if( loggedInToGooglePlay ) {
			signoutClicked();
		} else {
			signinClicked();
		}
	}
	
	public void signinClicked() {
		AnalyticsLogEvent("Sign_In");
		
		// The callback stores the outcome in gp, so the next Start tries sign-in again only after
		// a success. It clears loggingInToGooglePlay on both outcomes, releasing the buttons Start
		// blocked.
		Social.localUser.Authenticate((bool success) => {
			if( success ) {
				loggedInToGooglePlay = true;
				PlayerPrefs.SetInt("gp", 1);
				txtSignIn.text = "Sign out";
				
				goGameCenter.GetComponent<UISprite>().spriteName = "googleplaygames";
				goGameCenter.SetActive(true);
				goAchievements.SetActive(true);
			} else {
				loggedInToGooglePlay = false;
				PlayerPrefs.SetInt("gp", 0);
				txtSignIn.text = "Sign in";
				
				goGameCenter.SetActive(false);
				goAchievements.SetActive(false);
			}
			PlayerPrefs.Save();
			loggingInToGooglePlay = false;
		});
	}
	
	/// <summary>
	/// The cast works because Start made Play Games the active social platform; storing gp=0 keeps
	/// the next Start from signing in automatically.
	/// </summary>
	public void signoutClicked() {
		AnalyticsLogEvent("Sign_Out");
		
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
		loggedInToGooglePlay = loggingInToGooglePlay = false;
		txtSignIn.text = "Sign in";
		PlayerPrefs.SetInt("gp", 0);
		PlayerPrefs.Save();
		
		
		goGameCenter.SetActive(false);
		goAchievements.SetActive(false);
	}
	
	public void restoreClicked() {
		// Uses the same purchase call and result handlers as buyClicked.
		if( buying || tweeting || loggingInToGooglePlay ) {
			return;
		}
		
		AnalyticsLogEvent("IAP_Restore");
		buying = true;
		OnePF.OpenIAB.purchaseProduct(SKU, string.Empty);
	}
	
	public void creditsClicked() {
		// Credits replace the settings panel, and closing them brings settings back.
		if( !creditsOpen ) {
			AnalyticsLogEvent("Credits");
			creditsOpen = true;
			goCredits.SetActive(true);
			goSettings.SetActive(false);
		}
	}
	
	public void creditsCloseClicked() {
		if( creditsOpen ) {
			AnalyticsLogEvent("Credits_Close");
			goSettings.SetActive(true);
			goCredits.SetActive(false);
			creditsOpen = false;
		}
	}
	
	public void showNotification(string message) {
		// A message that arrives while another is still animating is dropped, not queued.
		if( !notificationAnimating ) {
			notificationAnimating = true;
			goNotification.SetActive(true);
			txtMessage.text = message;
			StartCoroutine("animateNotification");
		}
	}
	
	IEnumerator animateNotification() {
		// Slides down 15 units per frame and then snaps to -60; starting from 10 that is 10, -5,
		// -20, -35, -50, -65, clamped to -60. After two seconds it slides back up the same way to
		// 10 and hides, leaving the position ready for the next message.
		while( goNotification.transform.localPosition.y > -60 ) {
			goNotification.transform.localPosition = new Vector3(goNotification.transform.localPosition.x, goNotification.transform.localPosition.y - 15, goNotification.transform.localPosition.z);
			yield return null;
		}
		goNotification.transform.localPosition = new Vector3(goNotification.transform.localPosition.x, -60, goNotification.transform.localPosition.z);
		
		yield return new WaitForSeconds(2.0f);
		
		while( goNotification.transform.localPosition.y < 10 ) {
			goNotification.transform.localPosition = new Vector3(goNotification.transform.localPosition.x, goNotification.transform.localPosition.y + 15, goNotification.transform.localPosition.z);
			yield return null;
		}
		goNotification.transform.localPosition = new Vector3(goNotification.transform.localPosition.x, 10, goNotification.transform.localPosition.z);
		goNotification.SetActive(false);
		notificationAnimating = false;
	}
	
	void makeLevel() {
		GameObject _wall = null;
		// Each round restarts the course centred at x 0; the fixed first wall is shown for the
		// current day or night mode.
		lastWallX = 0f;
		
		// Make the first wall
		if( nightMode ) {
			goFirstWallNight.SetActive(true);
		} else {
			goFirstWall.SetActive(true);
		}
		
		for( int i = 0; i < wallPoolSize; i++ ) {
			if( i == 0 ) {
				// Walls start at z 4 and follow at wallSizeZ spacing; with wallSizeZ 1 and a pool
				// of 10 they sit at z 4 through 13.
				lastWallZ = 4.0f;
			} else {
				lastWallZ += wallSizeZ;
			}
			
			if( nightMode ) {
				// Walls come from the pool matching the current mode and are parented under Walls,
				// where RemoveWalls finds them again.
				_wall = wallPoolNight.Get();
			} else {
				_wall = wallPool.Get();
			}
			
			_wall.transform.position = new Vector3(lastWallX, 0, lastWallZ);
			_wall.transform.parent = Walls;
			
			setLastWallX();
		}
	}
	
	public void createWall() {
		// Appends one wall past the last one using the same lastWallX and lastWallZ that makeLevel
		// left, so the course continues without a gap.
		lastWallZ += wallSizeZ;
		
		GameObject _wall;
		if( nightMode ) {
			_wall = wallPoolNight.Get();
		} else {
			_wall = wallPool.Get();
		}
		_wall.transform.position = new Vector3(lastWallX, 0, lastWallZ);
		_wall.transform.parent = Walls;
		
		setLastWallX();
	}
	
	void setLastWallX() {
		// Quarters one and three step left and two and four step right, so each direction has an
		// equal chance. At a bound the step reverses: at x 5 a right step gives 4.5. Starting from
		// 0 in steps of 0.5, x stays between -5 and 5.
		float random = UnityEngine.Random.value;
		if( random <= 0.25f ) {
			if( lastWallX > wallPosXMin ) {
				lastWallX -= wallPosXStep;
			} else {
				lastWallX += wallPosXStep;
			}
		} else if( random > 0.25f && random <= 0.50f ) {
			if( lastWallX < wallPosXMax ) {
				lastWallX += wallPosXStep;
			} else {
				lastWallX -= wallPosXStep;
			}
		} else if( random > 0.50f && random <= 0.75f ) {
			if( lastWallX > wallPosXMin ) {
				lastWallX -= wallPosXStep;
			} else {
				lastWallX += wallPosXStep;
			}
		} else if( random > 0.75f ) {
			if( lastWallX < wallPosXMax ) {
				lastWallX += wallPosXStep;
			} else {
				lastWallX -= wallPosXStep;
			}
		}
	}
	
	void Update () {
		if( Input.GetKeyDown(KeyCode.Escape) ) {
			// Escape pauses a running round, resumes a paused one, declines the continue offer,
			// and in the menu closes credits, then settings, and only then quits.
			if( gameState == 2 ) {
				// Game on, pause
				pauseGame();
			} else if( gameState == 5 ) {
				// Game Paused, unpause
				unPauseGame();
			} else if( goContinue.activeSelf ) {
				ContinueNoClicked();
			} else if( gameState == GAME_STATE.INMAINMENU ) {
				if( creditsOpen ) {
					creditsCloseClicked();
				} else if( settingsOpen ) {
					settingsCloseClicked();
				} else {
					OnePF.OpenIAB.unbindService();
					AnalyticsLogEvent("Quit");
					Application.Quit();
				}
			}
		}
		// Runs only during play, so the menu keeps its fixed background color; bgColors must hold
		// at least one color.
		if( gameState == 2 ) {
			// Change color (gradient transition)
			cameraPlayer1.backgroundColor = Color.Lerp(bgColors[currentColor1], bgColors[currentColor2], colorTime);
			
			// Multiplayer only
			if( multiplayer ) {
				cameraPlayer2.backgroundColor = Color.Lerp(bgColors[currentColor1], bgColors[currentColor2], colorTime);
			} else {
				// The live score label is single-player only.
				txtScore.text = _ballScript.score.ToString("F2", CultureInfo.InvariantCulture);
			}
			
			if( colorTime < 1.0f ) {
				colorTime+= Time.deltaTime / colorChangeDuration;
			} else {
				// Wraps at the end of the palette: with 4 colors, 3 becomes 0 and 0 becomes 1.
				currentColor1 = (currentColor1 < (amountColors-1)) ? (currentColor1+1) : 0;
				currentColor2 = (currentColor2 < (amountColors-1)) ? (currentColor2+1) : 0;
				colorTime = 0f;
			}
			
			// The guides hide once the ball passes z 4, where makeLevel places the first generated
			// wall.
			if( ball.transform.position.z > 4.0f && goTxtGuideLeft.activeSelf ) {
				goTxtGuideLeft.SetActive(false);
				goTxtGuideRight.SetActive(false);
				if( multiplayer ) {
					goTxtGuideLeft2.SetActive(false);
					goTxtGuideRight2.SetActive(false);
				}
			}
		}
	}
	
	void OnApplicationPause (bool status) {
		// Suspending the app pauses a running round; on resume a paused round keeps the listener
		// paused until the player unpauses.
		if( status ) {
			if( gameState == 2 ) {
				pauseGame();
			}
		} else {
			// unpause
			if( gameState == 5 ) {
				AudioListener.pause = true;
			}
		}
    }
	
	public void pauseGame() {
		gameState = 5;
		AnalyticsLogEvent("Pause");
		AudioListener.pause = true;
		_ballScript.pauseMoving();
		if( multiplayer ) {
			_ball2Script.pauseMoving();
		}
		// timeScale 0 also stalls coroutines waiting on WaitForSeconds, such as the notification
		// and the continue countdown, until unPauseGame sets it back to 1.
		Time.timeScale = 0.0f;
		butPause.SetActive(false);
		goPause.SetActive(true);
	}
	
	public void unPauseGame() {
		AnalyticsLogEvent("Unpause");
		goPause.SetActive(false);
		butPause.SetActive(true);
		
		Time.timeScale = 1.0f;
		_ballScript.unpauseMoving();
		if( multiplayer ) {
			_ball2Script.unpauseMoving();
		}
		AudioListener.pause = false;
		gameState = 2;
	}
	
	public void PlayClicked() {
		// The main-menu state and the busy flags keep a double click from starting two rounds,
		// since playClicked stays set until StartGame finishes.
		if( gameState == GAME_STATE.INMAINMENU && !playClicked && !showingAd && !buying && !tweeting && !loggingInToGooglePlay ) {
			AnalyticsLogEvent("Play_Single");
			
			_ballScript.multiplayer = false;
			_ball2Script.multiplayer = false;
			
			ball2.SetActive(false);
			
			playClicked = true;
			multiplayer = onlinemultiplayer = false;
			
			// Player 1 takes the whole screen when playing alone.
			cameraPlayer1.rect = new Rect(0, 0, 1, 1);
			
			StartGame();
		}
	}
	
	public void MultiplayerClicked() {
		if( gameState == GAME_STATE.INMAINMENU && !playClicked && !showingAd && !buying && !tweeting && !loggingInToGooglePlay ) {
			AnalyticsLogEvent("Play_Multiplayer");
			
			ball2.SetActive(true);
			
			_ballScript.multiplayer = true;
			_ball2Script.multiplayer = true;
			playClicked = true;
			multiplayer = true;
			onlinemultiplayer = false;
			
			// Player 1's camera takes the bottom half of the screen in viewport coordinates.
			cameraPlayer1.rect = new Rect(0, 0, 1, 0.5f);
			
			StartGame();
		}
	}
	
	public void OnlineMultiplayerGameStarted() {
		// Accepted only while the online flow is waiting in state 6.
		if( gameState == 6 && !playClicked && !showingAd && !buying && !tweeting && !loggingInToGooglePlay ) {
			AnalyticsLogEvent("Play_Online");
			
			_ballScript.multiplayer = false;
			_ball2Script.multiplayer = false;
			
			ball2.SetActive(false);
			
			playClicked = true;
			onlinemultiplayer = true;
			multiplayer = false;
			cameraPlayer1.rect = new Rect(0, 0, 1, 1);
			
			// Seeding Unity's random generator with the shared seed makes StartGame's color pick
			// and every setLastWallX step follow the same sequence, so players given the same seed
			// get the same course; the order of Random calls before makeLevel is part of that.
			UnityEngine.Random.seed = _multiplayerScript.seed != 0 ? (int)_multiplayerScript.seed : 0;
			
			goLoading.SetActive(false);
			
			StartGame();
		}
	}
	
	void StartGame() {
		// Range on ints excludes the upper bound; with 5 colors, index 4 pairs with 0.
		currentColor1 = UnityEngine.Random.Range(0, bgColors.Length);
		currentColor2 = (currentColor1 == (bgColors.Length-1)) ? 0 : currentColor1+1;
		colorTime = 0f;
		
		goTxtGuideLeft.SetActive(true);
		goTxtGuideRight.SetActive(true);
		if( multiplayer ) {
			goTxtGuideLeft2.SetActive(true);
			goTxtGuideRight2.SetActive(true);
		}
		
		goTxtPlay.SetActive(false);
		goTxtPlay2.SetActive(false);
		goTxtSettings.SetActive(false);
		goGameCenter.SetActive(false);
		goAchievements.SetActive(false);
		goTxtOnlineMultiplayer.SetActive(false);
		goTxtBuy.SetActive(false);
		goTxtTitle1.SetActive(false);
		goResults.SetActive(false);
		goHighScore.SetActive(false);

		// Color setup
		if( nightMode ) {
			ball.GetComponent<MeshRenderer>().material = materialBallNight;
			ball2.GetComponent<MeshRenderer>().material = materialBallNight;
			ballTrail.material = ball2Trail.material = materialTrailNight;
		} else {
			ball.GetComponent<MeshRenderer>().material = materialBallDay;
			ball2.GetComponent<MeshRenderer>().material = materialBallDay;
			ballTrail.material = ball2Trail.material = materialTrailDay;
		}
		
		ball.GetComponent<MeshRenderer>().enabled = true;
		ball.transform.position = Vector3.zero;
		if( multiplayer ) {
			ball2.GetComponent<MeshRenderer>().enabled = true;
			ball2.transform.position = Vector3.zero;
		}
		
		// State 1 covers the level build and state 2 begins only once the walls are in place.
		gameState = 1;
		makeLevel();
		gameState = 2;
		
		if( multiplayer ) {
			_ballScript.setControls(1);
			_ball2Script.setControls(1);
			_ballScript.startMoving();
			_ball2Script.startMoving();
		} else {
			butPause.SetActive(true);
			goTxtScore.SetActive(true);
			_ballScript.setControls(settingsControlMethod);
			_ballScript.startMoving();
		}
		
		// Cleared here so the next round can be started from the menu.
		playClicked = false;
	}
	
	public void ShowMainMenu() {
		// Restores the menu elements StartGame hid; the Play Games buttons return only when signed
		// in, and the buy button only while ads are not removed.
		AnalyticsLogEvent("Main_menu");
		goHighScore.SetActive(true);
		cameraPlayer1.backgroundColor = bgColorMainMenu;
		goTxtPlay.SetActive(true);
		goTxtPlay2.SetActive(true);
		goTxtSettings.SetActive(true);
		if( loggedInToGooglePlay ) {
			goGameCenter.SetActive(true);
			goAchievements.SetActive(true);
		}
		goTxtOnlineMultiplayer.SetActive(true);
		goTxtTitle1.SetActive(true);
		if( !showNoAds ) {
			goTxtBuy.SetActive(true);
		}
		
		_multiplayerScript.syncChallengeCount();
	}
	
	public void EndGame(bool newHighscore, bool wait) {
		// With wait the results appear after one second, through one of the two coroutines below.
		if( wait ) {
			if( newHighscore ) {
				StartCoroutine("waitGameEndWithHighscore");
			} else {
				StartCoroutine("waitGameEnd");
			}
		} else {
			if( newHighscore ) {
				GameEnd(true);
			} else {
				GameEnd(false);
			}
		}
	}
	
	IEnumerator waitGameEndWithHighscore() {
		yield return new WaitForSeconds(1f);
		GameEnd(true);
	}
	
	IEnumerator waitGameEnd() {
		yield return new WaitForSeconds(1f);
		GameEnd(false);
	}
	
	private void RemoveWalls() {
		// Children are copied into a list first, since clearing a parent while enumerating the
		// Transform would change the collection being walked. Walls go back to the pool of the
		// current mode, so the mode has to match the one they were taken for.
		List<Transform> toBeRemoved = new List<Transform>(Walls.childCount);
		foreach( Transform t in Walls) {
			toBeRemoved.Add(t);
		}
		foreach( Transform t in toBeRemoved ) {
			t.parent = null;

			if( nightMode ) {
				wallPoolNight.Return(t.gameObject);
			} else {
				wallPool.Return(t.gameObject);
			}
		}
	}

	public void GameEnd(bool newHighscore) {
		AnalyticsLogEvent("Game_End");
		// Online rounds return to the waiting state 6 instead of the menu.
		if( onlinemultiplayer ) {
			gameState = 6;
		} else {
			gameState = GAME_STATE.INMAINMENU;
		}
		goFirstWall.SetActive(false);
		goFirstWallNight.SetActive(false);
		butPause.SetActive(false);
		
		goTxtGuideLeft.SetActive(false);
		goTxtGuideRight.SetActive(false);
		goTxtGuideLeft2.SetActive(false);
		goTxtGuideRight2.SetActive(false);
		
		goTxtWinner1.SetActive(false);
		goTxtWinner2.SetActive(false);
		goBgWinner1.SetActive(false);
        goBgWinner2.SetActive(false);
		
		txtScore.text = string.Empty;
		goTxtScore.SetActive(false);
		
		// Score
		lastScore = _ballScript.score.ToString("F2", CultureInfo.InvariantCulture);
		// The multiplayer score is the displayed value times 100, e.g. "7.50" gives 750.
		lastScoreOnlineMultiplayer = (float.Parse(lastScore, CultureInfo.InvariantCulture)*100).ToString();
		txtHighScore.text = "Record: " + userHighscore.ToString("F2", CultureInfo.InvariantCulture);

		//Hide balls and walls
		ball.GetComponent<MeshRenderer>().enabled = false;
		RemoveWalls();
		
		if( onlinemultiplayer ) {
			// Achievement play online first time
			if( loggedInToGooglePlay && !PlayerPrefs.HasKey("a3") ) {
				// An achievement key is written only after a successful report, so a failed report
				// is retried at the end of a later round.
				Social.ReportProgress("CgkIgJmO_YwbEAIQBA", 100.0, ( bool success ) => {
					if( success ) {
						PlayerPrefs.SetInt("a3", 1);
						PlayerPrefs.Save();
					}
				});
			}
			
			bool noAd = false;
			// An online ad slot needs the multiplayer script to allow ads and ads not to be
			// removed. When an ad is shown, reporting the score waits for WaitForAd after the ad
			// closes; in every other case the score is sent right away.
			if( _multiplayerScript.adsAllowed && !showNoAds ) {
				gamesUntilAdsMultiplayer--;
				if( gamesUntilAdsMultiplayer <= 0 ) {
					if( showAdSecondary && ChartboostAndroid.hasCachedInterstitial("MainMenu") ) {
						gamesUntilAdsMultiplayer = 3;
						showingAd = true;
						showAdSecondary = false;
						ChartboostAndroid.showInterstitial("MainMenu");
					} else if( interstitial.IsLoaded() ) {
						gamesUntilAdsMultiplayer = 3;
						showingAd = true;
						showAdSecondary = true;
						interstitial.Show();
					} else {
						noAd = true;
					}	
				} else {
					noAd = true;
				}
			} else {
				noAd = true;
			}
			
			if( noAd ) {
				gameState = 6;
				goLoading.SetActive(true);
				_multiplayerScript.reportScore(lastScoreOnlineMultiplayer, lastScore);
			}
		} else {
			if( multiplayer ) {
				// multiplayer
				
				// Achievement play multiplayer first time
				if( loggedInToGooglePlay && !PlayerPrefs.HasKey("a2") ) {
					Social.ReportProgress("CgkIgJmO_YwbEAIQAw", 100.0, ( bool success ) => {
						if( success ) {
							PlayerPrefs.SetInt("a2", 1);
							PlayerPrefs.Save();
						}
					});
				}
	
				//Highscore skipped
				cameraPlayer2.backgroundColor = bgColorMainMenu;
				// Local split-screen rounds record no high score and leave the result texts empty.
				ball2.GetComponent<MeshRenderer>().enabled = false;
				txtEndScore.text = txtEndTitle.text = string.Empty;
			} else {
				// single player
				
				// achievement play once
				if( loggedInToGooglePlay && !PlayerPrefs.HasKey("a1") ) {
					Social.ReportProgress("CgkIgJmO_YwbEAIQAg", 100.0, ( bool success ) => {
						if( success ) {
							PlayerPrefs.SetInt("a1", 1);
							PlayerPrefs.Save();
						}
					});
				}
				
				// achievements
				
				if( _ballScript.score >= 1000f && loggedInToGooglePlay && !PlayerPrefs.HasKey("a7") ) {
					Social.ReportProgress("CgkIgJmO_YwbEAIQCA", 100.0, ( bool success ) => {
						if( success ) {
							PlayerPrefs.SetInt("a7", 1);
							PlayerPrefs.Save();
						}
					});
				}
				
				if( _ballScript.score >= 750f && loggedInToGooglePlay && !PlayerPrefs.HasKey("a6") ) {
					Social.ReportProgress("CgkIgJmO_YwbEAIQBg", 100.0, ( bool success ) => {
						if( success ) {
							PlayerPrefs.SetInt("a6", 1);
							PlayerPrefs.Save();
						}
					});
				}
				
				if( _ballScript.score >= 500f && loggedInToGooglePlay && !PlayerPrefs.HasKey("a5") ) {
					Social.ReportProgress("CgkIgJmO_YwbEAIQBQ", 100.0, ( bool success ) => {
						if( success ) {
							PlayerPrefs.SetInt("a5", 1);
							PlayerPrefs.Save();
						}
					});
				}

				if( _ballScript.score >= 250f && loggedInToGooglePlay && !PlayerPrefs.HasKey("a4") ) {
					Social.ReportProgress("CgkIgJmO_YwbEAIQBw", 100.0, ( bool success ) => {
						if( success ) {
							PlayerPrefs.SetInt("a4", 1);
							PlayerPrefs.Save();
						}
					});
				}
				
				// single player
				txtEndTitle.text = "Your distance";
				txtEndScore.text = lastScore;
				if( newHighscore ) {
					if( loggedInToGooglePlay ) {
						// Submitted to the leaderboard in hundredths, so a record of 7.5 is sent
						// as 750.
						Social.ReportScore((long)(userHighscore*100), "CgkIgJmO_YwbEAIQAQ", ( bool success ) => {
						});
					}
					txtEndTitle.text = "New record!";
					txtEndScore.text = userHighscore.ToString("F2", CultureInfo.InvariantCulture);
				}
				goResults.SetActive(true);
			}
			
			// Main menu
			ShowMainMenu();
			
			// Show Ad
			if( !showNoAds ) {
				// Local rounds count down only while ads are on; when neither network has an ad
				// ready the count stays at or below zero, so the next round tries again.
				gamesUntilAds--;
			}
			if( !showNoAds && gamesUntilAds <= 0 ) {
				if( showAdSecondary && ChartboostAndroid.hasCachedInterstitial("MainMenu") ) {
					gamesUntilAds = 3;
					showingAd = true;
					showAdSecondary = false;
					ChartboostAndroid.showInterstitial("MainMenu");
				} else if( interstitial.IsLoaded() ) {
					gamesUntilAds = 3;
					showingAd = true;
					showAdSecondary = true;
					interstitial.Show();
				}	
			}
		}
	}
	
	// Used by both Online Multiplayer games and local multiplayer games
	public void EndMultiplayerGame( int winner ) {
		// State 4 makes later calls a no-op, so one round shows one winner and schedules one
		// GameEnd.
		if( gameState != 4 ) {
			// Do not animate clients or mulitiple results
			_ballScript.StopPlaying();
			_ball2Script.StopPlaying();
			gameState = 4;
			if( winner == 1 ) {
				goTxtWinner1.SetActive(true);
				goBgWinner1.SetActive(true);
				goTxtGuideLeft.SetActive(false);
				goTxtGuideRight.SetActive(false);
				goTxtGuideLeft2.SetActive(false);
				goTxtGuideRight2.SetActive(false);
			} else {
				goTxtWinner2.SetActive(true);
				goBgWinner2.SetActive(true);
				goTxtGuideLeft.SetActive(false);
				goTxtGuideRight.SetActive(false);
				goTxtGuideLeft2.SetActive(false);
				goTxtGuideRight2.SetActive(false);
			}
			StartCoroutine("doMultiplayerEnd");
		}
	}
	
	IEnumerator doMultiplayerEnd() {
		// Leaves the winner banner up for two seconds before the round is torn down.
		yield return new WaitForSeconds(2f);
		GameEnd(false);
	}

	public void creditsTwitterClicked() {
		AnalyticsLogEvent("Credits_Twitter");
		Application.OpenURL("http://www.twitter.com/ExampleGameDev");
	}
	
	public void creditsMoreGamesClicked() {
		AnalyticsLogEvent("Credits_Moregames");
		Application.OpenURL("http://www.moregames.example/moregames/?a=4&s=2");
	}
	
	public void settingsOpenClicked() {
		if( !settingsOpen ) {
			AnalyticsLogEvent("Settings");
			settingsOpen = true;
			goSettings.SetActive(true);
		}
	}
	
	public void settingsCloseClicked() {
		if( settingsOpen ) {
			AnalyticsLogEvent("Settings_Close");
			goSettings.SetActive(false);
			settingsOpen = false;
		}
	}
	
	public void settingsToggleNightMode() {
		// The choice is saved for Start and applied at once with changeColors; it affects the
		// walls, first wall and ball materials from the next round on.
		if( !nightMode ) {
			AnalyticsLogEvent("Nightmode");
			PlayerPrefs.SetInt("night", 1);
			nightMode = true;
			goSettingsColorModeHideLeft.SetActive(true);
			goSettingsColorModeHideRight.SetActive(false);
			changeColors(true);
		} else {
			AnalyticsLogEvent("Daymode");
			PlayerPrefs.SetInt("night", 0);
			nightMode = false;
			goSettingsColorModeHideLeft.SetActive(false);
			goSettingsColorModeHideRight.SetActive(true);
			changeColors(false);
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// With black true, most labels and button backgrounds turn black and button tints white; false
	/// swaps them, except the pause button butPauseb, which is tinted black at night and white by
	/// day. A new UI element needs an entry in both branches.
	/// </summary>
	void changeColors(bool black) {
		if( black ) {
			spriteSettingsSound.color = txtWinner2.color = txtWinner1.color = txtHighScore.color = txtCreditsClose.color = spriteNotificationBg.color = txtTitle.color = txtScore.color = txtPause.color = spriteSettingsControlMethod.color = spriteSettingsColorMode.color = txtGuideLeft.color = txtGuideRight2.color = txtGuideRight.color = txtGuideLeft2.color = Color.black;
			
			// buttons
			butCredits.defaultColor = butCredits.hover = butCredits.pressed = butCredits.disabledColor = Color.white;
			butCreditsBg.color = Color.black;
			
			butSettingsClose.defaultColor = butSettingsClose.hover = butSettingsClose.pressed = butSettingsClose.disabledColor = Color.white;
			butSettingsCloseBg.color = Color.black;
			
			butCreditsTwitter.defaultColor = butCreditsTwitter.hover = butCreditsTwitter.pressed = butCreditsTwitter.disabledColor = Color.white;
			butCreditsTwitterBg.color = Color.black;

			butCreditsMoreGames.defaultColor = butCreditsMoreGames.hover = butCreditsMoreGames.pressed = butCreditsMoreGames.disabledColor = Color.white;
			butCreditsMoreGamesBg.color = Color.black;

			butRestore.defaultColor = butRestore.hover = butRestore.pressed = butRestore.disabledColor = Color.white;
			butRestoreBg.color = Color.black;
			
			butContinueYes.defaultColor = butContinueYes.hover = butContinueYes.pressed = butContinueYes.disabledColor = Color.white;
			butContinueYesBg.color = Color.black;
			
			butContinueNo.defaultColor = butContinueNo.hover = butContinueNo.pressed = butContinueNo.disabledColor = Color.white;
			butContinueNoBg.color = Color.black;
			
			butSignIn.defaultColor = butSignIn.hover = butSignIn.pressed = butSignIn.disabledColor = Color.white;
			butSignInBg.color = Color.black;
			
			butPlay.defaultColor = butPlay.hover = butPlay.pressed = butPlay.disabledColor = Color.white;
			butPlay2.defaultColor = butPlay2.hover = butPlay2.pressed = butPlay2.disabledColor = Color.white;
			butSettings.defaultColor = butSettings.hover = butSettings.pressed = butSettings.disabledColor = Color.white;
			butOnlineMultiplayer.defaultColor = butOnlineMultiplayer.hover = butOnlineMultiplayer.pressed = butOnlineMultiplayer.disabledColor = Color.white;
			butBuy.defaultColor = butBuy.hover = butBuy.pressed = butBuy.disabledColor = Color.white;
			
			butCreditsClose.defaultColor = butCreditsClose.hover = butCreditsClose.pressed = butCreditsClose.disabledColor = Color.white;
			
			butPauseContinue.defaultColor = butPauseContinue.hover = butPauseContinue.pressed = butPauseContinue.disabledColor = Color.white;
			butPauseb.defaultColor = butPauseb.hover = butPauseb.pressed = butPauseb.disabledColor = Color.black;
			
			// buttons on sfon
			butSettingsBg.color = spritePauseContinueBg.color = txtGuideLeft.color = txtGuideLeft2.color = txtGuideRight.color = txtGuideRight2.color = txtWinner1.color = txtWinner2.color = butPlayBg.color = butPlay2Bg.color = butOnlineMultiplayerBg.color = butBuyBg.color = txtOnlineMultiplayerChallengeCount.color = butShareTwitterBg.color = butCreditsCloseBg.color = Color.black;
			
			// labels on sfon
			spriteScore.color = spriteGuideLeft.color = spriteGuideLeft2.color = spriteGuideRight.color = spriteGuideRight2.color = spriteBgWinner1.color = spriteBgWinner2.color = butOnlineMultiplayerChallengeBg.color = iconShareTwitter.color = txtShareTwitter.color = txtSettingsSound.color = txtSettingsColorMode.color = txtSettingsControlMethod.color = txtMessage.color = Color.white;
		} else {
			spriteSettingsSound.color = txtWinner2.color = txtWinner1.color = txtHighScore.color = txtCreditsClose.color = spriteNotificationBg.color = txtTitle.color = txtScore.color = txtPause.color = spriteSettingsControlMethod.color = spriteSettingsColorMode.color = spriteSettingsSound.color = txtGuideLeft.color = txtGuideRight2.color = txtGuideRight.color = txtGuideLeft2.color = Color.white;
			
			// buttons
			butCredits.defaultColor = butCredits.hover = butCredits.pressed = butCredits.disabledColor = Color.black;
			butCreditsBg.color = Color.white;
			
			butSettingsClose.defaultColor = butSettingsClose.hover = butSettingsClose.pressed = butSettingsClose.disabledColor = Color.black;
			butSettingsCloseBg.color = Color.white;
			
			butCreditsTwitter.defaultColor = butCreditsTwitter.hover = butCreditsTwitter.pressed = butCreditsTwitter.disabledColor = Color.black;
			butCreditsTwitterBg.color = Color.white;
			
			butCreditsMoreGames.defaultColor = butCreditsMoreGames.hover = butCreditsMoreGames.pressed = butCreditsMoreGames.disabledColor = Color.black;
			butCreditsMoreGamesBg.color = Color.white;

			butRestore.defaultColor = butRestore.hover = butRestore.pressed = butRestore.disabledColor = Color.black;
			butRestoreBg.color = Color.white;
			
			butContinueYes.defaultColor = butContinueYes.hover = butContinueYes.pressed = butContinueYes.disabledColor = Color.black;
			butContinueYesBg.color = Color.white;
			
			butContinueNo.defaultColor = butContinueNo.hover = butContinueNo.pressed = butContinueNo.disabledColor = Color.black;
			butContinueNoBg.color = Color.white;
			
			butSignIn.defaultColor = butSignIn.hover = butSignIn.pressed = butSignIn.disabledColor = Color.black;
			butSignInBg.color = Color.white;
			
			// buttons on sfon
			spritePauseContinueBg.color = butSettingsBg.color = butCreditsCloseBg.color = butShareTwitterBg.color = txtOnlineMultiplayerChallengeCount.color = butBuyBg.color = butOnlineMultiplayerBg.color = butPlay2Bg.color = butPlayBg.color = txtWinner2.color = txtWinner1.color = txtGuideRight2.color = txtGuideRight.color = txtGuideLeft2.color = txtGuideLeft.color = Color.white;
			
			// labels on sfon
			spriteScore.color = spriteGuideLeft.color = spriteGuideLeft2.color = spriteGuideRight.color = spriteGuideRight2.color = spriteBgWinner1.color = spriteBgWinner2.color = butOnlineMultiplayerChallengeBg.color = iconShareTwitter.color = txtMessage.color = txtShareTwitter.color = txtSettingsSound.color = txtSettingsColorMode.color = txtSettingsControlMethod.color = Color.black;
			
			// buttons on sfon
			butPlay.defaultColor = butPlay.hover = butPlay.pressed = butPlay.disabledColor = Color.black;
			butPlay2.defaultColor = butPlay2.hover = butPlay2.pressed = butPlay2.disabledColor = Color.black;
			butSettings.defaultColor = butSettings.hover = butSettings.pressed = butSettings.disabledColor = Color.black;
			butOnlineMultiplayer.defaultColor = butOnlineMultiplayer.hover = butOnlineMultiplayer.pressed = butOnlineMultiplayer.disabledColor = Color.black;
			butBuy.defaultColor = butBuy.hover = butBuy.pressed = butBuy.disabledColor = Color.black;
			
			butCreditsClose.defaultColor = butCreditsClose.hover = butCreditsClose.pressed = butCreditsClose.disabledColor = Color.black;
			
			butPauseContinue.defaultColor = butPauseContinue.hover = butPauseContinue.pressed = butPauseContinue.disabledColor = Color.black;
			butPauseb.defaultColor = butPauseb.hover = butPauseb.pressed = butPauseb.disabledColor = Color.white;
		}
	}
	
	public void settingsToggleControls() {
		// Flips between scheme 1 and 2 and saves it; the new scheme reaches the ball at the next
		// StartGame.
		if( settingsControlMethod == 1 ) {
			AnalyticsLogEvent("Tilt");
			settingsControlMethod = 2;
			goSettingsControlMethodHideLeft.SetActive(true);
			goSettingsControlMethodHideRight.SetActive(false);
			PlayerPrefs.SetInt("settingsControls", 2);
		} else {
			AnalyticsLogEvent("Touch");
			settingsControlMethod = 1;
			goSettingsControlMethodHideLeft.SetActive(false);
			goSettingsControlMethodHideRight.SetActive(true);
			PlayerPrefs.SetInt("settingsControls", 1);
		}
		PlayerPrefs.Save();
	}
	
	public void settingsToggleSound() {
		// Muting sets both the music source and the global listener to 0; turning sound on
		// restores 0.55 and 1.
		if( settingsSound == 1 ) {
			AnalyticsLogEvent("Sound_off");
			settingsSound = 0;
			goSettingsSoundHideLeft.SetActive(true);
			goSettingsSoundHideRight.SetActive(false);
			PlayerPrefs.SetInt("settingsSound", 0);
			audioSourceMusic.volume = 0.0f;
			AudioListener.volume = 0.0f;
		} else {
			AnalyticsLogEvent("Sound_on");
			settingsSound = 1;
			goSettingsSoundHideLeft.SetActive(false);
			goSettingsSoundHideRight.SetActive(true);
			PlayerPrefs.SetInt("settingsSound", 1);
			audioSourceMusic.volume = 0.55f;
			AudioListener.volume = 1.0f;
		}
		PlayerPrefs.Save();
	}
	
	public void OnlineMultiplayerClicked() {
		// Enters the waiting state 6 and hands control to the multiplayer script, which is
		// expected to call OnlineMultiplayerGameStarted once a match begins.
		if(_multiplayerScript != null) {
			AnalyticsLogEvent("Online_Multiplayer");
			goLoading.SetActive(true);
			gameState = 6;
			_multiplayerScript.launchMultiplayer();
		}
	}
	
	public void ShowContinue() {
		// The continue offer appears only when a rewarded video from either network is ready;
		// otherwise the round ends at once.
		if( UnityEngine.Advertisements.Advertisement.IsReady ("defaultZone") || Vungle.isAdvertAvailable() ) {	
			gameState = 7;
			goContinue.SetActive(true);
		} else {
			AnalyticsLogEvent("Continue_No_Ads");
			gameState = 4;
			_ballScript.EndGame(true);
		}
	}
	
	public void ContinueNoClicked() {
		// Also reached with Escape while the offer is shown.
		AnalyticsLogEvent("Continue_No");
		gameState = 4;
		goContinue.SetActive(false);
		_ballScript.EndGame(false);
	}
	
	public void ContinueYesClicked() {
		// Unity Ads is preferred and Vungle is the fallback; music is muted during the video and
		// restored by either result handler.
		AnalyticsLogEvent("Continue_Yes");
		// Show rewarded video ad
		if( UnityEngine.Advertisements.Advertisement.IsReady ("defaultZone") ) {
			// Mute the music
			audioSourceMusic.volume = 0.0f;
			
			UnityEngine.Advertisements.ShowOptions showOptions = new UnityEngine.Advertisements.ShowOptions();
			// The callback turns the result into its name, which VideoEnded compares with
			// Finished.
			showOptions.resultCallback = (result) => {
				AnalyticsLogEvent("Video_Ad_Unity");
				VideoEnded(result.ToString());
			};
			UnityEngine.Advertisements.Advertisement.Show("defaultZone", showOptions);
		} else if( Vungle.isAdvertAvailable() ) {
			audioSourceMusic.volume = 0.0f;
			Vungle.playAd(true, string.Empty);
		}
	}
	
	void VideoEnded(string _result) {
		// Only a fully watched video grants the continue; a skip or failure ends the round.
		if( _result == "Finished" ) {
			VideoAdFinished();
		} else {
			// Failed, skipped, unexpected
			VideoAdNotFinished();
		}
	}
	
	void VideoAdFinished() {
		// Removes the offer, rebuilds the course and runs the countdown before play resumes.
		audioSourceMusic.volume = 0.55f;
		AnalyticsLogEvent("Video_Finished");
		goContinue.SetActive(false);
		SetupContinue();
		StartCoroutine("ContinueTimer");
	}
	
	void VideoAdNotFinished() {
		// Restores the music and ends the round just as declining would.
		audioSourceMusic.volume = 0.55f;
		AnalyticsLogEvent("Video_Not_Finished");
		goContinue.SetActive(false);
		_ballScript.EndGame(false);
	}
	
	IEnumerator ContinueTimer() {
		// Three half-second steps, 1.5 s of unpaused time, before the state returns to 2 and the
		// ball moves again.
		txtContinueCountdown.text = "3";
		goContinueCountdown.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		
		txtContinueCountdown.text = "2";
		
		yield return new WaitForSeconds(0.5f);
		
		txtContinueCountdown.text = "1";
		
		yield return new WaitForSeconds(0.5f);
		
		goContinueCountdown.SetActive(false);
		gameState = 2;
		_ballScript.ContinueGame();
	}
	
	void SetupContinue() {
		// Hide level
		RemoveWalls();
		makeLevel();
		
		ball.transform.position = Vector3.zero;
	}
	
	/// <summary>
	/// Appends a fixed key to the input, hashes its UTF-8 bytes with SHA-1 and writes each byte as
	/// two lowercase hex digits, so 0x0a becomes "0a". SHA-1 gives 20 bytes, 40 characters, so the
	/// final PadLeft to 32 never changes the result.
	/// </summary>
	string createSha1(string strToEncrypt) {
		string key = "HASH_KEY_PLACEHOLDER";
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt + key);

		SHA1 sha1 = new SHA1CryptoServiceProvider();
		byte[] hashBytes = sha1.ComputeHash(bytes);

		string hashString = string.Empty;
		for(int i = 0; i < hashBytes.Length; i++) {
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		return hashString.PadLeft(32, '0');
	}
}
