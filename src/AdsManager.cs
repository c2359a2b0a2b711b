/*
 * Keeps one persistent ads manager that decides which AdMob unit ids to use and when, and hands
 * the work to an AdsController. Awake claims the singleton and skips ads in the editor. Otherwise
 * it enables them and subscribes to the controller's events, which are re-raised here as show,
 * hide and click events. Start and each level load hook the game menu's state changes, which drive
 * banners and interstitial preloads; a timer and level loads can also trigger interstitials.
 * Interstitial requests from this class are gated by adsEnabled and useAdMob.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour {
	private static AdsManager instance;
	/// <summary>
	/// Falls back to searching the scene when no instance has registered yet, and can still return
	/// null if none exists.
	/// </summary>
	public static AdsManager Instance {
		get {
			if ( instance == null ) {
				instance = FindObjectOfType<AdsManager>();
			}
			return instance;
		}
	}
	public AdsController adsController;
	public bool showAds = true;
	public bool useAdMob = true;

	public bool AdsEnabled {
		get { return adsEnabled; }
	}
	private bool adsEnabled;
	private bool AdMobEnabled;	
	
	public bool showInterstitialOnLwasL;
	public bool showInterstitialOnTimer;
	

	[SerializeField]
	private string smartBannerOnMenu = "YOUR_ADMOB_MENU_BANNER_UNIT_ID";
	public string SmartBannerOnMenu {
		get { return smartBannerOnMenu; }
	}
	[SerializeField]
	private string smartBannerOnWon = "YOUR_ADMOB_WON_BANNER_UNIT_ID";
	public string SmartBannerOnWon {
		get { return smartBannerOnWon; }
	}
	[SerializeField]
	private string smartBannerOnLost = "YOUR_ADMOB_LOST_BANNER_UNIT_ID";
	public string SmartBannerOnLost {
		get { return smartBannerOnLost; }
	}
	[SerializeField]
	private string smartBannerOnPause = "YOUR_ADMOB_PAUSE_BANNER_UNIT_ID";
	public string SmartBannerOnPause {
		get { return smartBannerOnPause; }
	}
	[SerializeField]
	private string iBannerOnWon = "YOUR_ADMOB_WON_INTERSTITIAL_UNIT_ID";
	public string IBannerOnWon {
		get { return iBannerOnWon; }
	}
	[SerializeField]
	private string iBannerOnLost = "YOUR_ADMOB_LOST_INTERSTITIAL_UNIT_ID";
	public string IBannerOnLost {
		get { return iBannerOnLost; }
	}
	[SerializeField]
	private string iBannerOnClose = "YOUR_ADMOB_CLOSE_INTERSTITIAL_UNIT_ID";
	public string IBannerOnClose {
		get { return iBannerOnClose; }
	}

	private bool showInterstitialDelayed; 
	private float delayTimer;
	private float showDelay;
	private bool interstitialRequested;
	public float interstitialTime;
	private float timer;

	//EVENTS
	
	public delegate void interstitialShow();
	public event interstitialShow OnInterstitialShow;
	
	public delegate void interstitialHide();
	public event interstitialHide OnInterstitialHide;
	
	public delegate void interstitialClick();
	public event interstitialClick OnInterstitialClick;
	
	public delegate void bannerClick();
	public event bannerClick OnBannerClick;
	
	private void adsController_OnInterstitialAppLefted () {
		if ( OnInterstitialClick != null ) OnInterstitialClick();
	}

	private void adsController_OnInterstitialClosed () {
		if ( OnInterstitialHide != null ) OnInterstitialHide();
	}

	private void adsController_OnInterstitialOpened () {
		if ( OnInterstitialShow != null ) OnInterstitialShow();
	}

	private void adsController_OnInterstitialLoaded () {
		
	}

	private void adsController_OnBannerAppLefted () {
		if ( OnBannerClick != null ) OnBannerClick();
	}
	
	/// <summary>
	/// Win and Lost show that outcome's banner and preload its interstitial, so a later
	/// ShowInterstitial finds it ready. Pause shows only a banner, Game and Loading hide it, and
	/// any other state leaves the banner as it is.
	/// </summary>
	private void NGameMenu_OnStateChanged( NGameMenu.NGameMenuState state ) {
		switch ( state ) {
		case NGameMenu.NGameMenuState.Game:
			adsController.HideSmartBanner();
			break;
		case NGameMenu.NGameMenuState.Loading:
			adsController.HideSmartBanner();
			break;
		case NGameMenu.NGameMenuState.Lost:
			adsController.ShowSmartBanner( smartBannerOnLost );
			adsController.LoadInterstitial( iBannerOnLost );
			break;
		case NGameMenu.NGameMenuState.Pause:
			adsController.ShowSmartBanner( smartBannerOnPause );
			break;
		case NGameMenu.NGameMenuState.Win:
			adsController.ShowSmartBanner( smartBannerOnWon );
			adsController.LoadInterstitial( iBannerOnWon );
			break;
		}
	}

	//PUBLIC METHODS
	
	public void EnableAds () {
		EnableAdMob();
		adsEnabled = true;
	}

	public void DisableAds () {
		DisableAdMob();
		adsEnabled = false;
	}
	
	/// <summary>
	/// Init starts with the menu banner and close interstitial ids; screen-specific ids are swapped
	/// in later by ShowSmartBanner and LoadInterstitial.
	/// </summary>
	private void EnableAdMob () {
		if ( useAdMob ) {
			adsController.Init( smartBannerOnMenu, iBannerOnClose );
			adsController.EnableAds();
			AdMobEnabled = true;
		}
	}
	
	private void DisableAdMob () {
		adsController.DisableAds();
		AdMobEnabled = false;
	}

	void Awake () {
		// The first manager to register keeps itself across scene loads; any later copy destroys
		// its own GameObject.
		if ( Instance == null || instance == this ) {
			instance = this;
			DontDestroyOnLoad( gameObject );
			// In the editor ads are switched off and the component is disabled, so Update's timer
			// never runs there.
			if ( Application.isEditor ) {
				DisableAds();
				this.enabled = false;
			} else {
				if ( showAds ) EnableAds();
				adsController.OnInterstitialLoaded 	  += new AdsController.interstitialLoaded( adsController_OnInterstitialLoaded );
				adsController.OnInterstitialOpened		  += new AdsController.interstitialOpened( adsController_OnInterstitialOpened );
				adsController.OnInterstitialClosed 	  += new AdsController.interstitialClosed( adsController_OnInterstitialClosed );
				adsController.OnInterstitialAppLefted     += new AdsController.interstitialClosed( adsController_OnInterstitialAppLefted );
				adsController.OnBannerAppLefted           += new AdsController.bannerAppLefted( adsController_OnBannerAppLefted );
				
			}
		} else {
			Destroy( gameObject );
		}
	}

	// Use this for initialization
	void Start () {
		// With a game menu present, ad changes follow its state; otherwise a main menu gets the
		// menu banner straight away.
		if ( adsEnabled && useAdMob ) {
			EnableAdMob();
			if ( NGameMenu.Instance ) {
				NGameMenu.Instance.OnStateChanged += new NGameMenu.StateChanged( NGameMenu_OnStateChanged );
			} else if ( NMainMenu.Instance ) {
				adsController.ShowSmartBanner( smartBannerOnMenu );
			}
		}
	}
	
	/// <summary>
	/// While the timer setting is on, an interstitial is shown each time interstitialTime seconds
	/// have passed.
	/// </summary>
	void Update () {
		if ( showInterstitialOnTimer ) {
			// Unscaled time keeps the count running while the game is paused with a zero time
			// scale. The timer resets to zero on firing, so with interstitialTime 60 a call comes
			// every 60 seconds, even when ads are off and nothing is shown.
			timer += Time.unscaledDeltaTime;
			if ( timer >= interstitialTime ) {
				timer = 0f;
				ShowInterstitial();
			}
		}
	}

	/// <summary>
	/// Each loaded level may bring its own game menu, so the state handler is hooked again here.
	/// </summary>
	void OnLevelWasLoaded () {
		if ( showInterstitialOnLwasL ) {
			ShowInterstitial();
		}
		if ( NGameMenu.Instance ) {
			NGameMenu.Instance.OnStateChanged += new NGameMenu.StateChanged( NGameMenu_OnStateChanged );
		}
	}
	public void ShowInterstitial () {
		if ( adsEnabled && useAdMob ) {
			adsController.ShowInterstitial();
		}
	}
	/// <summary>
	/// Uses the close interstitial unit id, switching the controller to it before showing.
	/// </summary>
	public void ShowInterstitialOnClose () {
		if ( adsEnabled && useAdMob ) {
			adsController.ShowInterstitial( iBannerOnClose );
		}
	}
}
