/*
 * Drives the in-level interface as a state machine over NGameMenuState. The private state setter
 * sets Time.timeScale, swaps the visible controls, raises the matching events and calls Shop,
 * LoadingScreens and MusicPlayer. A level starts in Loading from Awake and enters Game through
 * OnLevelLoaded; Won and Lost move to result states, after which Update reveals the stats one by
 * one, then the result labels, buttons and an interstitial. Restart and Next pass through Shop
 * state while remembering which scene to load, and the shop's play button loads it. Ad callbacks
 * and button presses are reported to Analytics.
 */
using UnityEngine;

public class NGameMenu : NMenu
{
    public enum NGameMenuState
    {
        Game,
        Pause,
        Win,
        Lost,
        Shop,
        Loading
    }

    public delegate void StateChanged(NGameMenuState state);
    public event StateChanged OnStateChanged;
    public delegate void StateNormal();
    public event StateNormal OnStateNormal;
    public delegate void StatePause();
    public event StatePause OnStatePause;
    public delegate void StateWin();
    public event StateWin OnStateWin;
    public delegate void StateLost();
    public event StateLost OnStateLost;
    public delegate void StateWinOrLost();
    public event StateWinOrLost OnStateWinOrLost;
    public delegate void StateLoading();
    public event StateLoading OnStateLoading;

    /// <summary>
    /// MusicPlayer treats a non-null Instance as being inside a level.
    /// </summary>
    public static NGameMenu Instance;
    /// <summary>
    /// Static, so it survives scene loads: it counts consecutive wins, and Lost resets it to 0.
    /// </summary>
    private static int winCount;
    private NGameMenuState st;
    /// <summary>
    /// Holds the last state other than Shop. Analytics reads it, so events sent while the shop is
    /// open still report whether the level was won, lost or paused.
    /// </summary>
    private NGameMenuState levelState;

    
    public GameObject mainWidget;
    public GameObject pauseButton;
    public GameObject playBackButton;
    public GameObject pauseMenuButton;
    public GameObject pauseRestartButton;
    public GameObject pauseResumeButton;
    public GameObject winLabel;
    public GameObject lossLabel;
    public GameObject pauseLabel;
    public UIWidget levelWidget;
    public UILabel levelLabel;
    public GameObject menuButton;
    public GameObject restartButton;
    public GameObject nextButton;
    public GameObject[] stats;


    public float winTimeScale;
    public float lostTimeScale;
    public float statsDelay;
    private float statsTimer;
    private bool showStats;
    private bool showWinOrLostUI;
    private bool showNewLoadingScreen;


    public float levelWidgetTime;
    public float levelWidgetDis;
    private float levelWidgetTimer;
    private bool showLevelWidget;

    private string nextLevelName;
    private bool interstitialClicked;
    
    private NGameMenuState state
    {
        get
        {
            return st;
        }
        set
        {
            // OnStateChanged fires, and the Loading check below reads the old value, before st is
            // assigned. Handlers reading State therefore still see the previous state, and the
            // loading screen is hidden only when leaving Loading.
            if (OnStateChanged != null)
                OnStateChanged(value);

            // Скрываем экран загрузки
            if (state == NGameMenuState.Loading && value != NGameMenuState.Loading)
                LoadingScreens.Instance.Hide();

            // Shop keeps the levelState and Time.timeScale of the result state it was opened from,
            // because its case below leaves timeScale untouched.
            if (value != NGameMenuState.Shop)
                levelState = value;
            st = value;
            switch (st)
            {
                case NGameMenuState.Game:
                    Time.timeScale = 1f;
                    ShowNormal();
                    if (OnStateNormal != null)
                        OnStateNormal();
                    break;
                case NGameMenuState.Pause:
                    Time.timeScale = 0f;
                    ShowPause();
                    if (OnStatePause != null)
                        OnStatePause();
                    break;
                // Победа: 
                case NGameMenuState.Win:
                    Time.timeScale = winTimeScale;
                    ShowWin();
                    // OnStateWinOrLost is raised before OnStateWin here, and before OnStateLost in
                    // the Lost case.
                    if (OnStateWinOrLost != null)
                        OnStateWinOrLost();
                    if (OnStateWin != null)
                        OnStateWin();
                    break;
                // Проигрыш:
                case NGameMenuState.Lost:
                    Time.timeScale = lostTimeScale;
                    ShowLost();
                    if (OnStateWinOrLost != null)
                        OnStateWinOrLost();
                    if (OnStateLost != null)
                        OnStateLost();
                    break;
                // Магазин
                case NGameMenuState.Shop:
                    ShowShop();
                    break;
                // Идет загрузка
                case NGameMenuState.Loading:
                    Time.timeScale = 0f;
                    ShowLoading();
                    break;
            }
        }
    }

    public NGameMenuState State
    {
        get
        {
            return state;
        }
    }

    
    #region Messages

    /// <summary>
    /// Отправляем событие
    /// </summary>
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
    /// Отправляем событие
    /// </summary>
    private void Instance_OnInterstitialHide()
    {
        if (Analytics.Instance)
        {
            // Аналитика:
            Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
            Analytics.gua.addEventCategory("Ads");
            // bool.ToString gives "True" or "False", matching the fixed "True" sent for banner
            // clicks. The flag is cleared afterwards, so the next interstitial starts unclicked.
            Analytics.gua.addEventAction(interstitialClicked.ToString());
            Analytics.gua.addScreenName(Application.loadedLevelName);
            Analytics.gua.addEventValue(interstitialClicked ? 1 : 0);
            Analytics.gua.addEventLabel(levelState.ToString());
            Analytics.gua.sendHit();
        }
        interstitialClicked = false;
    }

    private void Instance_OnInterstitialClick()
    {
        interstitialClicked = true;
    }

    private void Instance_OnInterstitialShow()
    {
        interstitialClicked = false;
    }

    
    #endregion

    #region Другие события

    /// <summary>
    /// Hides the whole in-level UI while any shop screen is showing and brings it back when the
    /// shop is Hidden.
    /// </summary>
    private void Shop_OnStateChanged(Shop.ShopState state)
    {
        if (state == Shop.ShopState.Hidden)
        {
            SetActive(mainWidget, true);
        }
        else
        {
            SetActive(mainWidget, false);
        }
    }
    #endregion



    protected override void Awake()
    {
        base.Awake();
        // The surviving instance starts in Loading, which freezes time and shows a loading screen
        // until OnLevelLoaded switches to Game. Only that instance subscribes to events; a
        // duplicate removes just this component.
        if (Instance == null || Instance == this)
        {
            Instance = this;
            state = NGameMenuState.Loading;

            // Подписываемся на события
            Shop.Instance.OnStateChanged += Shop_OnStateChanged;

            AdsManager.Instance.OnInterstitialShow += Instance_OnInterstitialShow;
            AdsManager.Instance.OnInterstitialClick += Instance_OnInterstitialClick;
            AdsManager.Instance.OnInterstitialHide += Instance_OnInterstitialHide;
            AdsManager.Instance.OnBannerClick += Instance_OnBannerClick;
        }
        else
        {
            Destroy(this);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (showStats)
            ShowStatsUpdate();

        if (showWinOrLostUI)
            ShowWinOrLostUpdate();

        if (showLevelWidget)
            ShowLevelWidgetUpdate();
    }

    protected override void Back()
    {
        base.Back();
        // Escape toggles between Game and Pause; in the result, shop and loading states it changes
        // nothing here.
        if (state == NGameMenuState.Game)
            state = NGameMenuState.Pause;
        else if (state == NGameMenuState.Pause)
            state = NGameMenuState.Game;
    }


    /// <summary>
    /// Отображает игровой процесс
    /// </summary>
    private void ShowNormal()
    {
        SetActive(mainWidget, true);
        DisableAllControls();
        
        SetActive(pauseButton, true);

        // DisableAllControls has just hidden the level widget, so a widget still counting down or
        // fading is shown again, for example after resuming from pause.
        if (showLevelWidget)
            SetActive(levelWidget.gameObject, true);

    }

    /// <summary>
    /// Отображает игровое меню приостановки
    /// </summary>
    private void ShowPause()
    {
        SetActive(mainWidget, true);
        DisableAllControls();

        SetActive(pauseMenuButton, true);
        SetActive(pauseRestartButton, true);
        SetActive(pauseResumeButton, true);
        SetActive(playBackButton, true);
        SetActive(pauseLabel, true);
    }

    /// <summary>
    /// Отображает стартовый интерфейс победы
    /// </summary>
    private void ShowWin()
    {
        SetActive(mainWidget, true);
        DisableAllControls();

        showStats = true;
        // Music drops to 0.2 for 4 scaled seconds, which last longer in real time when
        // winTimeScale is below 1.
        MusicPlayer.Instance.Stifle(4f);  
    }


    /// <summary>
    /// Отображает стартовый интерфейс проигрыша
    /// </summary>
    private void ShowLost()
    {
        SetActive(mainWidget, true);
        DisableAllControls();
        
        showStats = true;
        MusicPlayer.Instance.Stifle(4f);
    }

    /// <summary>
    /// Отображает магазин
    /// </summary>
    private void ShowShop()
    {
        Shop.Instance.Show();
    }

    /// <summary>
    /// Отображает окна загрузки уровня
    /// </summary>
    private void ShowLoading()
    {
        SetActive(mainWidget, false);
        Shop.Instance.Hide();
        // The first loading screen after each scene load is shown with false, and later ones with
        // true, because OnLevelWasLoaded clears the flag.
        LoadingScreens.Instance.Show(showNewLoadingScreen);
        if (!showNewLoadingScreen)
            showNewLoadingScreen = true;
    }




    private void ShowStatsUpdate()
    {
        // Both reveal phases share statsTimer and use unscaled time, so they keep running when
        // winTimeScale or lostTimeScale is 0. With three stats and statsDelay 0.5, the stats
        // appear at about 0.5, 1.0 and 1.5 seconds. Activating the last one hands over to
        // ShowWinOrLostUpdate, which shows the result near 2.0 seconds. stats needs at least one
        // element for this hand-over to happen.
        if(statsTimer >= statsDelay)
        {
            statsTimer = 0f;

            for(int i = 0; i < stats.Length; i++)
            {
                // Picks the first stat that is still hidden; ShowWin and ShowLost hid all of them
                // beforehand.
                if (stats[i].activeInHierarchy == false)
                {
                    if (i == stats.Length - 1)
                    {
                        showStats = false;
                        showWinOrLostUI = true;
                    }

                    SetActive(stats[i], true);
                    SoundPlayer.Instance.Play("shot2", 0.3f);
                    break;
                }
            }
        }
        else
        {
            statsTimer += unscaledDeltaTime;
        }
    }

    private void ShowWinOrLostUpdate()
    {
        if (statsTimer >= statsDelay)
        {
            statsTimer = 0f;
            showWinOrLostUI = false;

            if (state == NGameMenuState.Win)
            {
                SoundPlayer.Instance.Play("Win");
                SetActive(winLabel, true);
                SetActive(restartButton, true);
                SetActive(menuButton, true);
                SetActive(nextButton, true);
                
                // Won has already incremented winCount, so wins 1, 2 and 3 of a streak show an
                // interstitial. From the fourth win on, an analytics hit labelled "Ad not present"
                // is sent instead. Losses always request an interstitial.
                if (winCount <= 3)
                {
                    if (AdsManager.Instance)
                        AdsManager.Instance.ShowInterstitial();
                }
                else
                {
                    if (Analytics.Instance)
                    {
                        // Аналитика:
                        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
                        Analytics.gua.addEventCategory("Ads");
                        Analytics.gua.addEventAction(interstitialClicked.ToString());
                        Analytics.gua.addScreenName(Application.loadedLevelName);
                        Analytics.gua.addEventValue(interstitialClicked ? 1 : 0);
                        Analytics.gua.addEventLabel("Ad not present");
                        Analytics.gua.sendHit();
                    }
                }
            }
            else if (state == NGameMenuState.Lost)
            {
                SoundPlayer.Instance.Play("Lost");
                SetActive(lossLabel, true);
                SetActive(menuButton, true);
                SetActive(restartButton, true);

                if (AdsManager.Instance)
                    AdsManager.Instance.ShowInterstitial();
            }
        }
        else
        {
            statsTimer += unscaledDeltaTime;
        }
    }

    public void ShowLevelWidget(string text)
    {
        if (string.IsNullOrEmpty(text) == false)
            levelLabel.text = text;
        SetActive(levelWidget.gameObject, true);

        levelWidget.alpha = 1f;
        levelWidgetTimer = 0f;
        showLevelWidget = true;
    }

    /// <summary>
    /// With levelWidgetTime 2 and levelWidgetDis 0.5, the widget stays opaque for 2 scaled seconds.
    /// Alpha then drops by deltaTime/0.5 each frame and reaches 0 after another 0.5 seconds.
    /// Because the time is scaled, both the countdown and the fade stop while timeScale is 0.
    /// </summary>
    private void ShowLevelWidgetUpdate()
    {
        if (levelWidgetTimer > levelWidgetTime)
        {
            levelWidget.alpha = Mathf.Clamp01(levelWidget.alpha - deltaTime / levelWidgetDis);
            if (levelWidget.alpha <= 0f)
            {
                SetActive(levelWidget.gameObject, false);
                levelWidgetTimer = 0f;
                showLevelWidget = false;
            }
        }
        else
        {
            levelWidgetTimer += deltaTime;
        }
    }

    private void DisableAllControls()
    {
        // Each field must be assigned; SetActive logs an error for a missing one and skips it.
        SetActive(pauseButton, false);

        SetActive(pauseMenuButton, false);
        SetActive(pauseRestartButton, false);
        SetActive(pauseResumeButton, false);
        SetActive(playBackButton, false);
        SetActive(winLabel, false);
        SetActive(lossLabel, false);
        SetActive(pauseLabel, false);

        SetActive(restartButton, false);
        SetActive(menuButton, false);
        SetActive(nextButton, false);

        foreach (GameObject stat in stats)
            SetActive(stat, false);

        SetActive(levelWidget.gameObject, false);
    }


    #region Кнопки

    public void OnPauseButton_Click()
    {
        SoundPlayer.Instance.PlayClick();
        state = NGameMenuState.Pause;
    }

    public void OnMenuButton_Click()
    {
        // Menu, Restart and Next act only while the shop is Hidden, so pressing them again after
        // the shop opens does nothing.
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            SoundPlayer.Instance.PlayClick();
            SendEvent("Menu");
            state = NGameMenuState.Loading;
            Application.LoadLevel(0);
        }
    }

    public void OnRestartButton_Click()
    {
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            SoundPlayer.Instance.PlayClick();
            SendEvent("Restart");
            // Restart and Next load nothing themselves: they open the shop and store
            // nextLevelName, which OnPlayButton_Click loads.
            state = NGameMenuState.Shop;
            nextLevelName = Application.loadedLevelName;
        }
    }

    public void OnNextButton_Click()
    {
        if (Shop.Instance.State == Shop.ShopState.Hidden)
        {
            SoundPlayer.Instance.PlayClick();
            SendEvent("Next");
            state = NGameMenuState.Shop;
            
            CTController ctc = CTController.Instance;
            // Without a CTController, nextLevelName keeps whatever value it already had.
            if (ctc)
            {
                int world = ctc.world;
                int level = ctc.level + 1;
                int mode = 0;
                switch (ctc.levelType)
                {
                    case LevelStats.LevelType.Campaign:
                        mode = 1;
                        break;
                    case LevelStats.LevelType.Survival:
                        mode = 2;
                        break;
                }

                string name = string.Empty;
                // Names follow world_mode_level, with the level padded to three digits. For world
                // 2 in Campaign, current level 7 becomes 8 and gives "2_1_008", and current level
                // 12 gives "2_1_013". Campaign past 50, Survival past 10, and any other level type
                // (mode 0) lead to "Menu".
                if (((mode == 1) && (level <= 50)) || ((mode == 2) && level <= 10))
                {
                    string numString = string.Empty;
                    if (level < 10)
                    {
                        numString = "00";
                    }
                    else if (level < 100)
                    {
                        numString = "0";
                    }
                    name = world + "_" + mode + "_" + numString + level;
                }
                else
                {
                    name = "Menu";
                }
                nextLevelName = name;
            }
        }
    }

    public void OnResumeButton_Click()
    {
        SoundPlayer.Instance.PlayClick();
        state = NGameMenuState.Game;
    }



    public void OnPlayButton_Click()
    {
        // Works only while the shop shows its main Shop screen. Loading is entered before the
        // load, so time freezes and the loading screen appears.
        if (Shop.Instance.State == Shop.ShopState.Shop)
        {
            state = NGameMenuState.Loading;
            SoundPlayer.Instance.PlayClick();
            Application.LoadLevel(nextLevelName);
        }
    }

    #endregion




    public void Won()
    {
        // Won and Lost act only from Game, so a repeated report, or one arriving during pause, is
        // ignored. Each counts one played level in Player.levelsCount, which the main menu checks
        // before offering the daily bonus.
        if (state == NGameMenuState.Game)
        {
            winCount++;
            Player.Instance.levelsCount++;
            state = NGameMenuState.Win;
        }
    }

    public void Lost()
    {
        if (state == NGameMenuState.Game)
        {
            winCount = 0;
            Player.Instance.levelsCount++;
            state = NGameMenuState.Lost;
        }
    }



    public void OnLevelLoaded()
    {
        // Leaving Loading here hides the loading screen and sets timeScale back to 1.
        state = NGameMenuState.Game;
    }


    /// <summary>
    /// Вызывается после того как в игре был загружен уровень
    /// </summary>
    public void OnLevelWasLoaded()
    {
        showNewLoadingScreen = false;
    }

    private void OnApplicationQuit()
    {
        SendEvent("Quit");
    }


    private void OnDestroy()
    {
        // Unity's null check skips unsubscribing when AdsManager has already been destroyed.
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnInterstitialShow -= Instance_OnInterstitialShow;
            AdsManager.Instance.OnInterstitialClick -= Instance_OnInterstitialClick;
            AdsManager.Instance.OnInterstitialHide -= Instance_OnInterstitialHide;
            AdsManager.Instance.OnBannerClick -= Instance_OnBannerClick;
        }
    }

    private void SendEvent(string eventAction)
    {
        if (Analytics.Instance)
        {
            Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
            Analytics.gua.addEventCategory(levelState.ToString());
            Analytics.gua.addEventAction(eventAction);
            Analytics.gua.addScreenName(Application.loadedLevelName);
            Analytics.gua.addEventLabel(Player.SelectedTankId);
            Analytics.gua.addEventValue(CTController.Instance.progress);
            // Custom metric 0 flags progress of at least 75: a progress of 80 sends 1, and 74
            // sends 0.
            Analytics.gua.addCustomMetric(0, (CTController.Instance.progress >= 75) ? 1 : 0);
            Analytics.gua.sendHit();
        }
    }
}
