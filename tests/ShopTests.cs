/*
 * Checks the level shop and the store: granted, bought, refused and hidden items, real-money gold
 * packs, settings sliders, the loading screen, and the way back and escape walk up the menus until
 * the game quits. InShop reaches the shop by starting a run and clicking Campaign and then Level1.
 */
using Xunit;

public class ShopTests
{
    static GameRun InShop(params string[] prefs)
    {
        var game = new GameRun(prefs).Start();
        game.Do("frames 3", "click Campaign", "frames 1", "click Level1", "frames 1");
        return game;
    }

    [Fact]
    public void ItemsAreGrantedBoughtRefusedHiddenAndSelected()
    {
        var game = InShop("Gold\t400", "1_1_5\t1");
        string shown = game.Do("show");
        // BattleTank is granted and saved as owned, and HeavyTank isn't listed.
        Assert.Contains("BattleTank, ScoutTank, PU_Health", shown);
        Assert.DoesNotContain("HeavyTank", shown);
        Assert.Contains("label SelectedLabel: Selected", shown);
        Assert.Equal("1", game.Pref("BattleTank"));

        shown = game.Do("click PU_Speed", "frames 1", "click Unlock", "frames 1", "show");
        // PU_Speed costs 50 of the 400 gold, leaving 350, and the shop stays open.
        Assert.Contains("label GoldLabel: 350", shown);
        Assert.Contains("shop: Shop", shown);
        Assert.Equal("1", game.Pref("PU_Speed"));

        shown = game.Do("click remove_ads", "frames 1", "show");
        // remove_ads can't be unlocked with gold; its button is dim and a click spends nothing.
        Assert.Contains("Unlock(dim)", shown);
        Assert.Contains("gold: 350", game.Do("click Unlock", "frames 1", "show"));

        shown = game.Do("key escape", "frames 1", "click ScoutTank", "frames 1", "click Unlock", "frames 1", "show");
        // ScoutTank costs 300 of the 350, leaving 50, and becomes the selected tank.
        Assert.Contains("gold: 50; tank: ScoutTank", shown);
        Assert.Contains("label GoldLabel: 50", shown);
    }

    [Fact]
    public void TheStoreShowsItsPricesAndOnlyAPaidPurchaseCreditsGold()
    {
        var game = new GameRun();
        // Prices and owned items are set on the billing manager before Start, so the store finds
        // them on its first query.
        game.Call("AndroidInAppPurchaseManager", "SetPrice", "gold_500", "$4.99");
        game.Call("AndroidInAppPurchaseManager", "Own", "gold_100");
        game.Start();
        game.Do("frames 3", "click Campaign", "frames 1", "click Level1", "frames 1");
        // An owned consumable is consumed when the store starts.
        Assert.Contains("Billing: gold_100 consumed", game.Output);

        string shown = game.Do("click GetMoreGold", "frames 1", "show");
        Assert.Contains("label gold_500Price: $4.99", shown);
        shown = game.Do("click Buy_gold_500", "frames 2", "show");
        // Buying without payment fails and credits nothing.
        Assert.Contains("gold_500 purchase failed: not paid", shown);
        Assert.Contains("gold: 100", shown);

        game.Call("AndroidInAppPurchaseManager", "Pay", "gold_500");
        shown = game.Do("click Buy_gold_500", "frames 3", "show");
        Assert.Contains("Billing: gold_500 consumed", shown);
        // After payment the pack is consumed and its 500 gold is added to the 100, giving 600.
        Assert.Contains("gold: 600", shown);
        Assert.Contains("shop: Shop", game.Do("click OK", "frames 1", "show"));

        game.Call("AndroidInAppPurchaseManager", "Pay", "remove_ads");
        shown = game.Do("click RemoveAds", "frames 1", "click Buy_remove_ads", "frames 3");
        // Buying remove_ads destroys the menu banner and turns AdsEnabled off.
        Assert.Contains("Ads: banner 1 destroyed", shown);
        Assert.False((bool)game.Get("AdsManager", "Instance").GetType().GetProperty("AdsEnabled").GetValue(game.Get("AdsManager", "Instance")));
    }

    [Fact]
    public void SettingsSaveTheVolumesShowTheOffIconAndApplyMusicAtOnce()
    {
        var game = new GameRun().Start();
        string shown = game.Do("frames 2", "click Settings", "frames 1", "slide SoundSlider 0", "slide MusicSlider 0.4", "show");
        Assert.Contains("icons: SoundOff, MusicOn", shown);
        Assert.Contains("at volume 0.4", shown);
        Assert.Equal("0", game.Pref("SoundVolume"));
        // Volumes are saved as prefs, music is applied at once, and a zero slider shows the off
        // icon.
        Assert.Equal("0.4", game.Pref("MusicVolume"));
        Assert.Contains("menu: LevelsType", game.Do("click Back", "frames 1", "show"));
    }

    [Fact]
    public void PlayShowsALoadingScreenAndLoadsTheChosenLevel()
    {
        var game = InShop();
        string shown = game.Do("click Play", "show");
        Assert.Contains("menu: Loading", shown);
        Assert.Contains("label LoadingLabel: Loading...", shown);
        // The loading screen shows on the click frame, and the scene loads on the next frame.
        Assert.Contains("scene: 1_1_001", game.Do("frames 1", "show"));
    }

    [Fact]
    public void BackAndEscapeStepBackThenEscapeQuitsAfterTheClosingInterstitial()
    {
        Assert.Contains("buttons: Level1", InShop().Do("click Back", "frames 2", "show"));
        var game = InShop();
        game.Do("click PU_Health", "frames 1");
        // The first escape closes the item detail and stays in the shop; later ones step back to
        // CampaignLevels and then LevelsType.
        Assert.Contains("shop: Shop", game.Do("key escape", "frames 30", "show"));
        Assert.Contains("menu: CampaignLevels", game.Do("key escape", "frames 30", "show"));
        Assert.Contains("menu: LevelsType", game.Do("key escape", "frames 30", "show"));
        string shown = game.Do("key escape", "frames 1");
        Assert.Contains("interstitial YOUR_ADMOB_CLOSE_INTERSTITIAL_UNIT_ID loading", shown);
        // Escape on the top menu loads the closing interstitial, and the game quits only after it
        // is closed.
        Assert.DoesNotContain("Application: quit", shown);
        shown = game.Do("frames 5");
        Assert.Contains("interstitial closed", shown);
        Assert.Contains("Application: quit", shown);

        game = new GameRun("remove_ads\t1").Start();
        shown = game.Do("frames 3", "key escape", "frames 1");
        // With remove_ads owned, no ad is loaded and escape quits at once.
        Assert.DoesNotContain("interstitial", game.Output);
        Assert.DoesNotContain("banner", game.Output);
        Assert.Contains("Application: quit", shown);
    }
}
