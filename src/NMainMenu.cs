/*
 * Runs the main menu as a state machine over NMenuState. The private state setter hides every
 * other panel through HideAll and shows the one for the new state, while Shop, Settings and
 * LoadingScreens open and close their own screens. Start opens the daily bonus when the player has
 * finished a level and a bonus is pending; otherwise it opens the mode chooser, and it then starts
 * the music. Choosing a level opens the shop, whose play button loads the scene set by
 * SetSelecetdLevel. Back from the mode chooser quits the app, through an interstitial when ads are
 * enabled.
 */
using UnityEngine;

public class NMainMenu : NMenu
{
    public enum NMenuState
    {
        DailyBonus,
        LevelsType,
        CampaignLevels,
        SurvivalLevels,
        Shop,
        Settings,
        Loading

    }

    public static NMainMenu Instance;
    private NMenuState st;
    private NMenuState prevState;
    private NMenuState selectedLevelsType;



    public GameObject levelsTypeWidget;
    public GameObject settingsButton;
    public GameObject campaignWidget;
    public GameObject survivalWidget;
    public GameObject dailyBonusWidget;
    public UILabel dailyBonusGoldLabel;
    private string selectedLevel = string.Empty;


    private NMenuState state
    {
        get
        {
            return st;
        }
        set
        {
            prevState = st;
            // Leaving a campaign or survival list records it in selectedLevelsType, so Back from
            // the shop returns to the same list.
            if (st == NMenuState.CampaignLevels || st == NMenuState.SurvivalLevels)
            {
                selectedLevelsType = st;
            }
            st = value;
            switch (st)
            {
                case NMenuState.DailyBonus:
                    ShowDailyBonus();
                    break;
                case NMenuState.LevelsType:
                    ShowLevelsType();
                    break;
                case NMenuState.CampaignLevels:
                    ShowCampaignLevels();
                    break;
                case NMenuState.SurvivalLevels:
                    ShowSurvivalLevels();
                    break;
                case NMenuState.Shop:
                    ShowShop();
                    break;
                case NMenuState.Settings:
                    ShowSettings();
                    break;
                case NMenuState.Loading:
                    ShowLoading();
                    break;
            }
        }
    }

    public NMenuState State
    {
        get
        {
            return state;
        }
    }

    private void Instance_OnBannerClick()
    {
        if (Analytics.Instance)
        {
            // Аналитика:
            Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
            Analytics.gua.addEventCategory("Ads");
            Analytics.gua.addEventAction("True");
            Analytics.gua.addScreenName(Application.loadedLevelName);
            Analytics.gua.addEventValue(1);
            Analytics.gua.addEventLabel(state.ToString());
            Analytics.gua.sendHit();
        }
    }

    /// <summary>
    /// Any interstitial closing while this menu exists quits the app. Back on LevelsType relies on
    /// this after calling ShowInterstitialOnClose.
    /// </summary>
    private void Instance_OnInterstitialHide()
    {
        Application.Quit();
    }


    protected override void Awake()
    {
        base.Awake();
        // A second menu removes only its own component and keeps the first as Instance. Unity
        // reports a destroyed Instance as null, so the next scene's menu can take over.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    protected override void Start()
    {
        base.Start();
        
        // Если игрок поиграл в игру, то показываем ежедневный бонус
        if (Player.Instance.levelsCount > 0 && Player.dailyBonus > 0)
            state = NMenuState.DailyBonus;
        else
            state = NMenuState.LevelsType;

        // MusicPlayer.Instance creates the player if needed. Play clears any earlier Stop and
        // starts a new random track when music is enabled.
        MusicPlayer.Instance.Play();

        AdsManager.Instance.OnBannerClick += Instance_OnBannerClick;
        AdsManager.Instance.OnInterstitialHide += Instance_OnInterstitialHide;
    }

    /// <summary>
    /// Клавиша назад была нажата
    /// </summary>
    protected override void Back()
    {
        base.Back();
        // The lists, settings, the daily bonus and any unlisted state return to LevelsType; at
        // LevelsType itself, Back ends the app.
        switch (state)
        {
            case NMenuState.DailyBonus:
                state = NMenuState.LevelsType;
                break;
            case NMenuState.CampaignLevels:
                state = NMenuState.LevelsType;
                break;
            case NMenuState.SurvivalLevels:
                state = NMenuState.LevelsType;
                break;
            case NMenuState.Shop:
                // Shop-to-list navigation only happens from the Shop or Hidden substate, so deeper
                // shop screens can handle Back themselves.
                if (Shop.Instance.State == Shop.ShopState.Shop || Shop.Instance.State == Shop.ShopState.Hidden)
                    state = selectedLevelsType;
                break;
            case NMenuState.LevelsType:
                if (AdsManager.Instance.AdsEnabled)
                {
                    AdsManager.Instance.ShowInterstitialOnClose();
                }
                else
                {
                    Application.Quit();
                }
                break;
            case NMenuState.Settings:
                state = NMenuState.LevelsType;
                break;
            default:
                state = NMenuState.LevelsType;
                break;
        }
    }


    /// <summary>
    /// Must be called before the shop's play button is pressed, because OnPlayButton_Click loads
    /// this name.
    /// </summary>
    public void SetSelecetdLevel(string levelName)
    {
        selectedLevel = levelName;
    }


    private void ShowDailyBonus()
    {
        HideAll();

        SetActive(dailyBonusWidget, true);
        // Each bonus unit is shown as 20 gold, capped at 5 as Player pays it, so 3 gives "60".
        dailyBonusGoldLabel.text = (Mathf.Min(Player.dailyBonus, 5) * 20).ToString();
    }

    /// <summary>
    /// Показывает выборку уровней
    /// </summary>
    private void ShowLevelsType()
    {
        HideAll();

        SetActive(levelsTypeWidget, true);
    }

    /// <summary>
    /// Отображает уровни обычного режима
    /// </summary>
    private void ShowCampaignLevels()
    {
        HideAll();

        SetActive(campaignWidget, true);
    }

    /// <summary>
    /// Отображает уровни режима выживания
    /// </summary>
    private void ShowSurvivalLevels()
    {
        HideAll();

        SetActive(survivalWidget, true);
    }


    /// <summary>
    /// Показывает магазин
    /// </summary>
    private void ShowShop()
    {
        HideAll();
        Shop.Instance.Show();
    }

    /// <summary>
    /// Показывает настройки
    /// </summary>
    private void ShowSettings()
    {
        HideAll();
        Settings.Instance.Show();
    }

    private void ShowLoading()
    {
        HideAll();
        LoadingScreens.Instance.Show(true);
    }

    /// <summary>
    /// Скрывает все окна, кроме тех, которые вызываются данным состоянием
    /// </summary>
    private void HideAll()
    {
        // The setter stores the new state before calling HideAll, so these checks keep exactly the
        // target panel. Each transition therefore calls Hide on Shop, Settings and LoadingScreens
        // unless one of them is the target.
        if (state != NMenuState.DailyBonus)
            SetActive(dailyBonusWidget, false);
        if (state != NMenuState.LevelsType)
            SetActive(levelsTypeWidget, false);
        if (state != NMenuState.CampaignLevels)
            SetActive(campaignWidget, false);
        if (state != NMenuState.SurvivalLevels)
            SetActive(survivalWidget, false);
        if (state != NMenuState.Shop)
            Shop.Instance.Hide();
        if (state != NMenuState.Settings)
            Settings.Instance.Hide();
        if (state != NMenuState.Loading)
            LoadingScreens.Instance.Hide();
    }


    #region Кнопки

    public void OnBackButton_Click()
    {
        // The back, campaign, survival and level buttons are ignored while any shop screen is
        // open.
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            Back();
            SoundPlayer.Instance.PlayClick();
        }
    }

    public void OnSettingsButton_Click()
    {
        state = NMenuState.Settings;
        SoundPlayer.Instance.PlayClick();
    }

    public void OnCampaignButton_Click()
    {
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            state = NMenuState.CampaignLevels;
            SoundPlayer.Instance.PlayClick();    
        }
    }

    public void OnSurvivalButton_Click()
    {
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            state = NMenuState.SurvivalLevels;
            SoundPlayer.Instance.PlayClick();    
        }
    }

    public void OnLevelButton_Click()
    {
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            state = NMenuState.Shop;
            SoundPlayer.Instance.PlayClick();    
        }
    }

    public void OnPlayButton_Click()
    {
        // Loads only from the shop's main Shop screen. Entering Loading first hides the other
        // panels and shows the loading screen.
        if (Shop.Instance.State == Shop.ShopState.Shop)
        {
            SoundPlayer.Instance.PlayClick();
            state = NMenuState.Loading;
            Application.LoadLevel(selectedLevel);
        }
    }

    public void OnDailyBonusButton_Click()
    {
        SoundPlayer.Instance.PlayClick();
        // The state is DailyBonus here, so Back moves on to LevelsType once the bonus is claimed.
        Player.GetDailyBonus();
        Back();
    }
    #endregion

    public void OnDestroy()
    {
        // Removes the two ad handlers that Start added.
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnBannerClick -= Instance_OnBannerClick;
            AdsManager.Instance.OnInterstitialHide -= Instance_OnInterstitialHide;  
        }
    }
}
