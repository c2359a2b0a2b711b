/*
 * Checks how levels end: health icons and death, gold drops, winning with its staged results and
 * rewards, survival waves, losing, pause, the result buttons, music and lights. Die lets the
 * enemies wear the player down, Won clears a level by killing its enemies, and Results keeps only
 * the lines that show the outcome so a later screen can be compared with an earlier one.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class OutcomeTests
{
    static int Icons(string shown)
    {
        // Only matches on the first icons line count, so a HealthIcon name printed elsewhere in
        // the output is ignored.
        return Regex.Matches(Regex.Match(shown, "icons: .*").Value, @"HealthIcon\(Clone\)").Count;
    }

    /// <summary>Lets the enemies fire at the player in the open until he dies.</summary>
    static string Die(GameRun game)
    {
        string shown = game.Do("show");
        // At most 100 rounds of 30 frames, that is 3000 frames, are waited; the caller then checks
        // whether the player died.
        for (int i = 0; i < 100 && !shown.Contains("player: dead"); i++)
            shown = game.Do("frames 30", "show");
        return shown;
    }

    /// <summary>The gold and the labels that show outcome.</summary>
    static string Results(string shown)
    {
        return string.Join("\n", shown.Split('\n').Where(l => l.StartsWith("gold: ") || l.StartsWith("label ")));
    }

    /// <summary>
    /// The level number is padded to three digits, so 1 loads 1_1_001 and 50 loads 1_1_050; the 180
    /// frames let the result screen finish.
    /// </summary>
    static GameRun Won(int level = 1, params string[] prefs)
    {
        var game = new GameRun(prefs).Start();
        game.Do("load 1_1_" + level.ToString("000"), "frames 2");
        game.KillEnemies();
        game.Do("frames 180");
        return game;
    }

    [Fact]
    public void IconsFollowHitPointsAndThePlayersDeathVibratesAndLoses()
    {
        var game = new GameRun().Start();
        string shown = game.Do("seed 6", "load 1_1_001", "frames 30", "show");
        Assert.Equal(3, Icons(shown));
        // Waits up to 600 frames, in steps of 10, for the first hit on the player.
        for (int i = 0; i < 60 && shown.Contains("player: hp 3/3"); i++)
            shown = game.Do("frames 10", "show");
        Assert.Contains("player: hp 2/3", shown);
        // The icons follow the hit 60 frames later, going down from 3 to 2.
        Assert.Equal(2, Icons(game.Do("frames 60", "show")));
        shown = Die(game);
        Assert.Contains("game: Lost", shown);
        Assert.Equal(0, Icons(game.Do("frames 60", "show")));
        Assert.Contains("Vibration: 100 ms", game.Output);
        Assert.Contains("Explosion plays explosion", game.Output);
        // On death the player's tank is removed, the device vibrates for 100 ms and an explosion
        // plays.
        Assert.Empty(game.Named("BattleTank(Clone)"));
    }

    [Fact]
    public void APickedGoldDropPaysAtTheEndAndAnUnpickedOneBlinksAndGoes()
    {
        var game = new GameRun().Start();
        game.Do("load 1_1_001", "frames 2");
        dynamic controller = game.Named("Controller")[0].GetComponent(game.Type("CTController"));
        object rotation = game.Get("UnityEngine.Quaternion", "identity");
        // A drop spawned on the player's position is collected within 5 frames.
        dynamic picked = game.Call("UnityEngine.Object", "Instantiate", controller.goldDropPrefab, controller.player.transform.position, rotation);
        picked.GetComponent(game.Type("DropController")).value = 25;
        game.Do("frames 5");
        Assert.Empty(game.Named("GoldDrop(Clone)"));
        game.KillEnemies();
        // The result label shows gold 35, the collected 25 with the level's own reward.
        Assert.Contains("label GoldLabel: Gold 35", game.Do("frames 180", "show"));
        Assert.Contains("gold: 185", game.Do("show"));

        // This drop is placed 15 units in front of the start, out of the player's reach.
        dynamic far = game.Call("UnityEngine.Object", "Instantiate", controller.goldDropPrefab, controller.playerStartPosition.position + controller.playerStartPosition.forward * 15f, rotation);
        var seen = new System.Collections.Generic.HashSet<bool>();
        for (int i = 0; i < 300 && game.Named("GoldDrop(Clone)").Length > 0; i++)
        {
            // Both true and false must be seen for the renderer before the drop goes, which shows
            // it blinks; the loop gives up after 3000 frames.
            seen.Add((bool)far.renderer.enabled);
            game.Do("frames 10");
        }
        Assert.Equal(2, seen.Count);
        Assert.Empty(game.Named("GoldDrop(Clone)"));
    }

    [Fact]
    public void KillingEveryEnemyWinsShowsTheResultInStagesAndPaysStarsAndGold()
    {
        var game = new GameRun("SelectedTank\tHeavyTank", "PU_Health\t1", "1_1_2\t3").Start();
        game.Do("seed 10", "load 1_1_001", "frames 30");
        // Uses HeavyTank with the health power-up so the player survives until both kills.
        string shown = game.ShootUntil(s => s.Contains("game: Win"), 60);
        Assert.Contains("kills: 2/2", shown);
        Assert.DoesNotContain("AccuracyBonusLabel", shown);
        // On the frame of the win, no result label is shown yet; the labels come in stages during
        // the next 180 frames.
        Assert.DoesNotContain("WinLabel", shown);
        shown = game.Do("frames 180", "show");
        Assert.Contains("label AccuracyBonusLabel: Accuracy bonus 0", shown);
        Assert.Contains("label WinLabel: Victory!", shown);
        Assert.Contains("label KillsLabel: Kills 2", shown);
        Assert.Contains("buttons: Menu, Restart, Next", shown);
        Assert.Contains("gold: 110", shown);
        // This win stores 2 stars for 1_1_1.
        Assert.Equal("2", game.Pref("1_1_1"));
        dynamic controller = game.Named("Controller")[0].GetComponent(game.Type("CTController"));
        // Killing the player after the win must change neither the shown results nor the stars.
        controller.player.TakeDamage(100f);
        string after = game.Do("frames 180", "show");
        Assert.Contains("player: dead", after);
        Assert.Equal(Results(shown), Results(after));
        Assert.Equal("2", game.Pref("1_1_1"));
        Assert.Contains("interstitial YOUR_ADMOB_WON_INTERSTITIAL_UNIT_ID loading", game.Output);
        Assert.Contains("interstitial YOUR_ADMOB_WON_INTERSTITIAL_UNIT_ID shown", game.Output);

        game = Won(2, "1_1_2\t3");
        // Won(2) keeps the 3 stars already saved for 1_1_2 rather than lowering them.
        Assert.Equal("3", game.Pref("1_1_2"));
    }

    [Fact]
    public void SurvivalSpawnsNumberedWavesAndClearingTheLastWins()
    {
        var game = new GameRun().Start();
        // The 1_2_ prefix loads survival, which starts at wave 1 with no enemies; one appears
        // within 100 frames.
        string shown = game.Do("load 1_2_001", "frames 1", "show");
        Assert.Contains("label LevelLabel: Wave 1", shown);
        Assert.Contains("enemies: 0", shown);
        Assert.Contains("enemies: 1", game.Do("frames 100", "show"));
        game.KillEnemies();
        shown = game.Do("frames 1", "show");
        Assert.Contains("label LevelLabel: Wave 2", shown);
        // Clearing wave 1 starts wave 2 and the game stays in the Game state.
        Assert.Contains("game: Game", shown);
        Assert.Contains("enemies: 1", game.Do("frames 100", "show"));
        game.KillEnemies();
        Assert.Contains("game: Win", game.Do("frames 1", "show"));
        // Clearing wave 2 wins, and no gold is paid.
        Assert.Contains("label GoldLabel: Gold 0", game.Do("frames 120", "show"));
    }

    [Fact]
    public void LosingShowsTheStatsTheLostLabelMenuRestartAndAnInterstitial()
    {
        var game = new GameRun().Start();
        game.Do("seed 6", "load 1_1_001", "frames 30");
        Die(game);
        // Enemies killed after death don't count; the kills stay at 0.
        game.KillEnemies();
        string shown = game.Do("frames 180", "show");
        Assert.Contains("game: Lost", shown);
        Assert.Contains("gold: 110", shown);
        Assert.Contains("label KillsLabel: Kills 0", shown);
        Assert.Contains("label LossLabel: Defeat", shown);
        Assert.Contains("buttons: Menu, Restart", shown);
        // A loss has no Next button.
        Assert.DoesNotContain("Next", shown);
        Assert.Contains("interstitial YOUR_ADMOB_LOST_INTERSTITIAL_UNIT_ID shown", game.Output);
    }

    [Fact]
    public void PauseStopsTimeAndControlsUntilResumed()
    {
        var game = new GameRun().Start();
        game.Do("load 1_1_001", "frames 2");
        string shown = game.Do("click Pause", "touch 170 100", "frames 30", "show");
        Assert.Contains("game: Pause; shop: Hidden; time scale: 0", shown);
        Assert.Contains("label PauseLabel: Pause", shown);
        // Resume and PlayBack may be listed in either order, so the string is normalised before
        // the check.
        Assert.Contains("buttons: PlayBack, Resume, PauseMenu, PauseRestart", shown.Replace("Resume, PlayBack", "PlayBack, Resume"));
        // A touch while paused neither moves nor turns the tank.
        Assert.Contains("at (0.00, 0.50, -6.00) facing 0", shown);
        Assert.Contains("game: Game; shop: Hidden; time scale: 1", game.Do("release", "click Resume", "frames 1", "show"));
        Assert.Contains("game: Pause", game.Do("key escape", "frames 30", "show"));
        // Escape opens and closes the pause screen.
        Assert.Contains("game: Game", game.Do("key escape", "frames 1", "show"));
    }

    [Fact]
    public void NextRestartAndMenuLeadToTheirScenes()
    {
        var game = Won();
        string shown = game.Do("click Next", "frames 1", "show");
        Assert.Contains("game: Shop; shop: Shop", shown);
        Assert.Contains("scene: 1_1_002", game.Do("click Play", "frames 1", "show"));
        game.Do("frames 2");
        game.KillEnemies();
        game.Do("frames 180", "click Restart", "frames 1", "click Play", "frames 1");
        Assert.Contains("scene: 1_1_002", game.Do("show"));
        game.Do("frames 2", "click Pause");
        Assert.Contains("scene: Menu", game.Do("click PauseMenu", "frames 1", "show"));

        game = Won(50);
        Assert.Contains("scene: Menu", game.Do("click Next", "frames 1", "click Play", "frames 1", "show"));
    }

    [Fact]
    public void MusicPlaysMenuAndGameTracksAndGoesQuietForAWhileOnAWin()
    {
        var game = new GameRun().Start();
        Assert.Contains("MusicPlayer plays menu", game.Do("frames 200"));
        Assert.Contains("MusicPlayer plays game", game.Do("load 1_1_001", "frames 2"));
        game.KillEnemies();
        Assert.Contains("at volume 0.2", game.Do("frames 2", "show"));
        // After a win the music drops to 0.2 for more than 400 frames and is back at 1 within 100
        // more.
        Assert.Contains("at volume 0.2", game.Do("frames 400", "show"));
        Assert.Contains("at volume 1", game.Do("frames 100", "show"));

        game = new GameRun().Start();
        object music = game.Get("MusicPlayer", "Instance");
        ((System.Collections.IList)music.GetType().GetField("menu_List", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(music)).Clear();
        // Over 300 frames it must play at least once and no more than 10 times.
        Assert.InRange(Regex.Matches(game.Do("frames 300"), "MusicPlayer plays").Count, 1, 10);
    }

    [Fact]
    public void LightsRiseAndFadeAndStayOffBelow40FramesASecond()
    {
        var game = new GameRun().Start();
        game.Do("seed 8", "load 1_1_001", "frames 30", "tap 400 300", "frames 2");
        dynamic flash = game.Named("Flash").First(f => f.activeInHierarchy).light;
        float first = flash.intensity;
        game.Do("frames 6");
        // 6 frames after the shot the flash is on and brighter than at first.
        Assert.True(flash.enabled && flash.intensity > first);
        game.Do("frames 60");
        // After 60 frames it has faded to 0 or below.
        Assert.True(flash.intensity <= 0);
        // No unparented explosion stays active.
        Assert.DoesNotContain(game.Named("Explosion"), e => e.transform.parent == null && e.activeInHierarchy);

        game = new GameRun().Start();
        // At 30 frames a second the shot still sounds, but the flash stays off.
        Assert.Contains("BattleTank(Clone) plays shot", game.Do("fps 30", "seed 8", "load 1_1_001", "frames 200", "tap 400 300", "frames 3"));
        string shown = game.Do("show");
        Assert.Contains("light Flash off", shown);
        Assert.DoesNotContain(" on intensity", shown);
    }
}
