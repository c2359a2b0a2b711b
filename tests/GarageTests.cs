/*
 * Drives a full game run through scripted commands and checks three areas: ad and analytics hits
 * as the game moves between menu, level, pause and win; the garage, where tanks are listed,
 * previewed and bought with gold; and the analytics hit sent on a restart. Each test seeds saved
 * preferences, calls Start, and feeds command strings to Do. It then asserts on the text Do
 * returns, on reflected objects fetched with Get or Named, or on saved prefs.
 */
using System.Linq;
using Xunit;

public class GarageTests
{
    [Fact]
    public void AdsFollowTheGameStatesTheTimerAndBannerClicks()
    {
        var game = new GameRun().Start();
        // Entering the level hides the menu banner but leaves banner 1 in place, and the pause
        // banner is created only once Pause is clicked.
        string shown = game.Do("frames 2", "load 1_1_001", "frames 2");
        Assert.Contains("Ads: banner 1 (YOUR_ADMOB_MENU_BANNER_UNIT_ID) hidden", shown);
        shown = game.Do("click Pause", "frames 1");
        Assert.Contains("Ads: banner 2 (YOUR_ADMOB_PAUSE_BANNER_UNIT_ID) created and shown", shown);
        // The banner click hit carries the current scene and the label of the screen the banner
        // was on.
        Assert.Contains("Analytics: t=event ec=Ads ea=True cd=1_1_001 ev=1 el=Pause", game.Do("click banner", "frames 2"));

        // Fields changed on the live ads instance take effect at once; the timer runs while the
        // game is paused.
        dynamic ads = game.Get("AdsManager", "Instance");
        ads.interstitialTime = 2f;
        // With a 2 second timer at 60 frames a second, 100 frames is about 1.7 s and too soon,
        // while 30 more frames reach about 2.2 s and both load and show the closing interstitial.
        ads.showInterstitialOnTimer = true;
        Assert.DoesNotContain("interstitial", game.Do("frames 100"));
        shown = game.Do("frames 30");
        Assert.Contains("interstitial YOUR_ADMOB_CLOSE_INTERSTITIAL_UNIT_ID loading", shown);
        Assert.Contains("interstitial YOUR_ADMOB_CLOSE_INTERSTITIAL_UNIT_ID shown", shown);
        // The timer is switched off again so it can't fire during the win checks below.
        ads.showInterstitialOnTimer = false;

        game.Do("click Resume", "frames 1");
        dynamic admob = game.Get("AndroidAdMobController", "instance");
        // With ads unavailable, the win still shows its banner, but the interstitial step reports
        // that there is nothing to load.
        admob.adsAvailable = false;
        shown = game.KillEnemies();
        Assert.Contains("(YOUR_ADMOB_WON_BANNER_UNIT_ID) created and shown", shown);
        Assert.Contains("no interstitial to load", game.Do("frames 2"));
        // Once ads are back, the won interstitial comes within the 180 frames the result screen
        // takes.
        admob.adsAvailable = true;
        Assert.Contains("interstitial YOUR_ADMOB_WON_INTERSTITIAL_UNIT_ID shown", game.Do("frames 180"));
    }

    [Fact]
    public void TheGarageListsTanksPreviewsThemAndUnlocksThemForGold()
    {
        var game = new GameRun("Gold\t400").Start();
        // The run starts with 400 saved gold, below the HeavyTank price and above the ScoutTank
        // one.
        string shown = game.Do("frames 1", "load Garage", "frames 1", "show");
        Assert.Contains("buttons: Back, BattleTank, ScoutTank, HeavyTank, Devastator", shown);
        Assert.Contains("tank BattleTank: owned", shown);
        Assert.Contains("tank ScoutTank: locked", shown);

        shown = game.Do("click HeavyTank", "frames 1", "show");
        // The preview shows its parts over two frames: one of two after the click and both after
        // one more frame.
        Assert.Contains("preview: HeavyTank(Clone) 1/2 parts shown", shown);
        Assert.Contains("label PriceLabel: 600", shown);
        Assert.Contains("preview: HeavyTank(Clone) 2/2 parts shown", game.Do("frames 1", "show"));
        var meshes = game.Named("Meshes").Where(m => m.transform.root.name == "HeavyTank(Clone)").ToArray();
        Assert.NotEmpty(meshes);
        // Meshes under the preview must not get the CombineChildren component.
        Assert.All(meshes, m => Assert.Null(m.GetComponent(game.Type("CombineChildren"))));
        shown = game.Do("click Unlock", "frames 1", "show");
        // The unlock is refused because 400 is below 600, so the gold and the locked state stay as
        // they were.
        Assert.Contains("gold: 400", shown);
        Assert.Contains("tank HeavyTank: locked", shown);

        shown = game.Do("key escape", "frames 30", "click ScoutTank", "frames 1", "click Unlock", "frames 1", "show");
        // ScoutTank is bought from the same 400, and 100 is left, which puts its price at 300.
        Assert.Contains("gold: 100", shown);
        Assert.Contains("Analytics: t=event ec=Unlocked: ScoutTank ev=1", shown);
        Assert.Contains("tank ScoutTank: owned", shown);
        // The purchase is kept as a pref named after the tank, set to 1.
        Assert.Equal("1", game.Pref("ScoutTank"));
        Assert.Contains("scene: Menu", game.Do("key escape", "frames 30", "click Back", "frames 1", "show"));
    }

    [Fact]
    public void ARestartSendsItsHitWithTheLevelsProgress()
    {
        var game = new GameRun().Start();
        game.Do("frames 1", "load 1_1_001", "frames 2");
        // Only active enemy clones count, so TakeDamage goes to a tank that is in play.
        dynamic enemy = game.Named("EnemyTank(Clone)").First(e => e.activeInHierarchy);
        enemy.GetComponent(game.Type("TankAI")).TakeDamage(100f);
        string shown = game.Do("frames 1", "click Pause", "click PauseRestart");
        // Destroying one of the level's two enemies makes the hit's value 50, the level progress,
        // along with the tank name and a zero custom metric.
        Assert.Contains("Analytics: t=event ec=Pause ea=Restart cd=1_1_001 el=BattleTank ev=50 cm0=0", shown);
    }
}
