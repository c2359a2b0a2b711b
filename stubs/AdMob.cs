// Stand-in for the Android AdMob plug-in (AndroidAdMobController, GoogleMobileAdBanner): a plain
// stand-in with no ad server. Banners are created, shown, hidden and destroyed by unit id; an
// interstitial loads (or fails to, while a test's call has made no ad available), opens and is
// closed by the user, each reply coming on a later frame as the device's messages do. Each change
// writes one line to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize
{
    BANNER,
    SMART_BANNER
}

public enum GoogleGenger
{
    Unknown,
    Male,
    Female
}

public enum AndroidMonth
{
    JANUARY, FEBRUARY, MARCH, APRIL, MAY, JUNE, JULY, AUGUST, SEPTEMBER, OCTOBER, NOVEMBER, DECEMBER
}

public class GoogleMobileAdBanner
{
    public int id;
    public string unitId;
    public bool visible;

    public void Show()
    {
        visible = true;
        Debug.Log("Ads: banner " + id + " (" + unitId + ") shown");
    }

    public void Hide()
    {
        visible = false;
        Debug.Log("Ads: banner " + id + " (" + unitId + ") hidden");
    }
}

public class AndroidAdMobController : MonoBehaviour
{
    static AndroidAdMobController controller;
    readonly Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();
    readonly List<KeyValuePair<int, string>> replies = new List<KeyValuePair<int, string>>();
    public readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
    int nextBanner = 1;
    bool interstitialLoaded, showWhenLoaded;

    public bool adsAvailable = true;
    public bool IsInited;
    public string BannersUunitId;
    public string InterstisialUnitId;

    public static AndroidAdMobController instance
    {
        get
        {
            if (controller == null)
            {
                var go = new GameObject("AndroidAdMobController");
                DontDestroyOnLoad(go);
                controller = go.AddComponent<AndroidAdMobController>();
            }
            return controller;
        }
    }

    public void Init(string bannerUnitId, string interstitialUnitId)
    {
        BannersUunitId = bannerUnitId;
        InterstisialUnitId = interstitialUnitId;
        IsInited = true;
    }

    /// <summary>
    /// Gender, keywords, birthday and the child-directed tag are dropped in this stub, which has no
    /// ad request; the plug-in passes them on to the ads it requests.
    /// </summary>
    public void SetGender(GoogleGenger gender)
    {
    }

    public void AddKeyword(string keyword)
    {
    }

    public void SetBirthday(int year, AndroidMonth month, int day)
    {
    }

    public void TagForChildDirectedTreatment(bool value)
    {
    }

    public void addEventListener(string eventName, Action listener)
    {
        if (!listeners.ContainsKey(eventName))
            listeners[eventName] = new List<Action>();
        listeners[eventName].Add(listener);
    }

    public void SetBannersUnitID(string id)
    {
        BannersUunitId = id;
    }

    public void SetInterstisialsUnitID(string id)
    {
        InterstisialUnitId = id;
    }

    /// <summary>
    /// The anchor and size are ignored in this stub; the plug-in lays the banner out by them.
    /// </summary>
    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        var banner = new GoogleMobileAdBanner { id = nextBanner++, unitId = BannersUunitId, visible = true };
        banners[banner.id] = banner;
        Debug.Log("Ads: banner " + banner.id + " (" + banner.unitId + ") created and shown");
        return banner;
    }

    public void DestroyBanner(int id)
    {
        if (banners.Remove(id))
            Debug.Log("Ads: banner " + id + " destroyed");
    }

    /// <summary>
    /// The user taps a shown banner: the ad opens outside the game, reported on the next frame.
    /// </summary>
    public void ClickBanner()
    {
        foreach (GoogleMobileAdBanner banner in banners.Values)
            if (banner.visible)
            {
                Debug.Log("Ads: banner " + banner.id + " (" + banner.unitId + ") clicked");
                Reply("on_banner_ad_left_application", 1);
                return;
            }
        Debug.Log("Ads: no banner shown");
    }

    void Reply(string eventName, int frames)
    {
        replies.Add(new KeyValuePair<int, string>(Time.frameCount + frames, eventName));
    }

    public void LoadInterstitialAd()
    {
        Debug.Log("Ads: interstitial " + InterstisialUnitId + " loading");
        Reply(adsAvailable ? "on_interstitial_ad_loaded" : "on_interstitial_ad_failed_loading", 1);
    }

    public void StartInterstitialAd()
    {
        showWhenLoaded = true;
        LoadInterstitialAd();
    }

    public void ShowInterstitialAd()
    {
        if (!interstitialLoaded)
            return;
        interstitialLoaded = false;
        Debug.Log("Ads: interstitial " + InterstisialUnitId + " shown");
        Reply("on_interstitial_ad_opened", 1);
        Reply("on_interstitial_ad_closed", 2);
    }

    void Update()
    {
        foreach (var reply in replies.ToArray())
        {
            if (reply.Key > Time.frameCount)
                continue;
            replies.Remove(reply);
            if (reply.Value == "on_interstitial_ad_loaded")
                interstitialLoaded = true;
            if (reply.Value == "on_interstitial_ad_closed")
                Debug.Log("Ads: interstitial closed");
            if (reply.Value == "on_interstitial_ad_failed_loading")
            {
                showWhenLoaded = false;
                Debug.Log("Ads: no interstitial to load");
            }
            List<Action> list;
            if (listeners.TryGetValue(reply.Value, out list))
                foreach (Action a in list.ToArray())
                    a();
            if (reply.Value == "on_interstitial_ad_loaded" && showWhenLoaded)
            {
                showWhenLoaded = false;
                ShowInterstitialAd();
            }
        }
    }
}
