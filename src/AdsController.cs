/*
 * Wraps the AdMob controller singleton: Init fetches it and registers its callbacks, so Init must
 * run before any other method. Those callbacks keep three shared interstitial flags (loaded,
 * loading and show-as-soon-as-loaded) that LoadInterstitial and ShowInterstitial read, and they
 * are re-raised as this class's events. One smart banner is kept at the bottom centre and is
 * rebuilt whenever its unit id changes.
 */
using UnityEngine;
using System;

public class AdsController : MonoBehaviour {
	private AndroidAdMobController               aac;			
	private GoogleMobileAdBanner                 smartBanner;


    //EVENTS

    public delegate void interstitialLoaded();
    public event interstitialLoaded OnInterstitialLoaded;

    public delegate void interstitialOpened();
    public event interstitialOpened OnInterstitialOpened;

    public delegate void interstitialClosed();
    public event interstitialClosed OnInterstitialClosed;

    public delegate void interstitialAppLefted();
    public event interstitialClosed OnInterstitialAppLefted;

    public delegate void bannerAppLefted();
    public event bannerAppLefted OnBannerAppLefted;

	private bool adsEnabled;
	private bool iBannerIsLoaded;
	public bool IBannerIsLoaded {
		get { return iBannerIsLoaded; }
	}
	private bool iBannerIsLoading;
	public bool IBannerIsLoading {
		get { return iBannerIsLoading; }
	}
	public bool ShowIBannerAsap {
		get { return showIBannerAsap; }
	}
	/// <summary>
	/// Set when a show is asked for mid-load, so OnInterstitialLoad shows the ad as soon as it
	/// arrives.
	/// </summary>
	private bool showIBannerAsap;


	void OnInterstitialLoad () {
		iBannerIsLoaded = true;
		iBannerIsLoading = false;
		if ( OnInterstitialLoaded != null ) OnInterstitialLoaded();
		if ( showIBannerAsap ) {
			aac.ShowInterstitialAd();
		}
	}

	/// <summary>
	/// A failed load leaves nothing to wait for, so the next show starts a new request.
	/// </summary>
	void OnInterstitialFailedLoading () {
		iBannerIsLoading = false;
		showIBannerAsap = false;
	}

	/// <summary>
	/// An opened ad is used up, so every flag resets and the next show needs a new load or request.
	/// </summary>
	void OnInterstitialOpen () {
		iBannerIsLoaded = false;
		iBannerIsLoading = false;
		showIBannerAsap = false;
		if ( OnInterstitialOpened != null ) OnInterstitialOpened();
	}

	void OnInterstitialClose () {
		if ( OnInterstitialClosed != null ) OnInterstitialClosed();
	}

    void OnInterstitialLeftApplication() {
        if (OnInterstitialAppLefted != null) OnInterstitialAppLefted();
    }

    void OnBannerLeftApplication() {
        if (OnBannerAppLefted != null) OnBannerAppLefted();
    }


	//*************
	// ADMOB ADS
	//*************

	public void Init ( string smartBannerID, string iBannerID ) {
		
		aac = AndroidAdMobController.instance;
		
		// Settings and listeners are applied only on the first init of the shared controller.
		// Calling Init again, as AdsManager does from both Awake and Start, therefore doesn't
		// register the callbacks twice.
		if ( !aac.IsInited ) {

			aac.Init( smartBannerID, iBannerID );

			aac.SetGender( GoogleGenger.Male );
			aac.AddKeyword("game");
			aac.SetBirthday( 1998, AndroidMonth.MARCH, 18 );
			aac.TagForChildDirectedTreatment(false);

			aac.addEventListener("on_interstitial_ad_loaded",              OnInterstitialLoad  );
			aac.addEventListener("on_interstitial_ad_failed_loading",      OnInterstitialFailedLoading );
			aac.addEventListener("on_interstitial_ad_opened",              OnInterstitialOpen  );
			aac.addEventListener("on_interstitial_ad_closed",              OnInterstitialClose );
			aac.addEventListener("on_interstitial_ad_left_application",    OnInterstitialLeftApplication);
			aac.addEventListener("on_banner_ad_left_application",          OnBannerLeftApplication);
			
		}
	}

	public void EnableAds () {
		adsEnabled = true;
	}

	public void DisableAds () {
		adsEnabled = false;
		if ( smartBanner != null ) {
			aac.DestroyBanner( smartBanner.id );
			smartBanner = null;
		}
	}

	/// <summary>
	/// Three cases: with no banner yet, one is created for id; a banner with another unit id is
	/// destroyed and rebuilt; a banner with the same id is just shown again. Nothing happens while
	/// ads are disabled.
	/// </summary>
	public void ShowSmartBanner ( string id ) {
		if ( adsEnabled ) {
			if ( smartBanner == null ) {
				if ( aac.BannersUunitId != id ) {
					aac.SetBannersUnitID( id );
				}
				smartBanner = aac.CreateAdBanner( TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER );
			} else if ( aac.BannersUunitId != id ) {
				aac.DestroyBanner( smartBanner.id );
				aac.SetBannersUnitID( id );
				smartBanner = aac.CreateAdBanner( TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER );
			} else {
				smartBanner.Show();
			}
		}
	}

	public void HideSmartBanner () {
		if ( smartBanner != null ) {
			smartBanner.Hide();
		}
	}

	public void LoadInterstitial ( string id ) {
		if ( adsEnabled ) {
			if ( aac.InterstisialUnitId != id ) {
				aac.SetInterstisialsUnitID( id );
			}
			aac.LoadInterstitialAd();
			iBannerIsLoading = true;
		}
	}

	/// <summary>
	/// Shows a ready ad, defers the show to load time if one is loading, or else asks the
	/// controller to start one with the current unit id. For example, LoadInterstitial followed by
	/// an early ShowInterstitial defers. Loaded is cleared in every branch.
	/// </summary>
	public void ShowInterstitial () {
		if ( adsEnabled ) {
			if ( iBannerIsLoaded ) {
				aac.ShowInterstitialAd();
			} else if ( iBannerIsLoading ) {
				showIBannerAsap = true;
			} else if ( !String.IsNullOrEmpty( aac.InterstisialUnitId ) ) {
				aac.StartInterstitialAd();
			} else {
				Debug.LogError( "iBannerId is null or empty" );
			}
			iBannerIsLoaded = false;
		}
	}

	/// <summary>
	/// The unit id is switched even while ads are disabled; only the show itself is gated.
	/// </summary>
	public void ShowInterstitial ( string id ) {
		if ( aac.InterstisialUnitId != id ) {
			aac.SetInterstisialsUnitID( id );
		}
		ShowInterstitial();
	}
}
