/*
 * Plays levels through scripted touches, taps and frames and checks loading, power-ups, driving,
 * firing, enemy fire and level geometry. Numbers such as the player's position or the shot count
 * are read from the text that Show prints, using small regex helpers. Most tests set a seed before
 * loading, so enemy behaviour repeats from run to run. Power-ups are seeded as prefs with the
 * value 1, and the checks show that each is used up when the level loads.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests
{
    static float Number(string shown, string pattern)
    {
        // Group 1 of the first match is parsed with the invariant culture, so "13.40" parses the
        // same whatever locale LANG sets; when nothing matches, the empty group makes Parse throw.
        return float.Parse(Regex.Match(shown, pattern).Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void ALevelLoadsItsTankAndPowerUpsThenPlaysOnceTheCombinersReport()
    {
        var game = new GameRun("PU_Health\t1").Start();
        string shown = game.Do("load 1_1_001", "show");
        // Right after load the game is in the Loading state with time scale 0, and nothing moves
        // until the combiners report.
        Assert.Contains("game: Loading; shop: Hidden; time scale: 0", shown);
        Assert.Contains("label LoadingLabel: Loading...", shown);
        Assert.Contains("player: hp 3/3 at (0.00, 0.50, -6.00)", shown);

        shown = game.Do("frames 1", "show");
        // The health power-up doubles hit points to 6 against a maximum of 3 on the first playing
        // frame.
        Assert.Contains("player: hp 6/3", shown);
        Assert.Contains("game: Game; shop: Hidden; time scale: 1", shown);
        Assert.Contains("label LevelLabel: Level 1", shown);
        Assert.DoesNotContain("LoadingLabel", shown);
        // The level label is gone after 200 frames.
        Assert.DoesNotContain("LevelLabel", game.Do("frames 200", "show"));
        // The power-up pref drops to 0, so it is spent on this level only, and the next level
        // starts at 3/3 again.
        Assert.Equal("0", game.Pref("PU_Health"));

        Assert.Contains("player: hp 3/3", game.Do("load 1_1_002", "frames 1", "show"));
    }

    [Fact]
    public void TheJoystickDrivesAndTurnsTheTankUntilAWallStopsItFasterWithThePowerUp()
    {
        var game = new GameRun().Start();
        // A touch at 170,100 pushes the joystick to the right, so the tank turns to face 90 and x
        // grows past 1 within 60 frames.
        string shown = game.Do("seed 3", "load 1_1_001", "frames 2", "touch 170 100", "frames 60", "show");
        float plain = Number(shown, @"player: hp \S+ at \(([-\d.]+)");
        Assert.True(plain > 1);
        Assert.Contains("facing 90", shown);
        shown = game.Do("frames 300", "show");
        // After 300 more frames x sits between 13 and 13.8, where a wall stops the tank.
        Assert.InRange(Number(shown, @"player: hp \S+ at \(([-\d.]+)"), 13, 13.8f);
        shown = game.Do("release", "touch 100 30", "frames 30", "show");
        // Releasing and touching at 100,30 turns the tank to 180.
        Assert.Contains("facing 180", shown);

        float fast = Number(new GameRun("PU_Speed\t1").Start().Do("seed 3", "load 1_1_001", "frames 2", "touch 170 100", "frames 60", "show"), @"player: hp \S+ at \(([-\d.]+)");
        // The same input with PU_Speed must travel at least 10% farther.
        Assert.True(fast > plain * 1.1f);
    }

    /// <summary>Taps 5 times, a third of a second apart, and counts the shots fired.</summary>
    static int QuickShots(GameRun game)
    {
        // The difference of two shot counts read before and after the taps gives the shots fired
        // by these taps only.
        int before = (int)Number(game.Do("show"), @"shots: (\d+)");
        for (int i = 0; i < 5; i++)
            game.Do("tap 400 240", "frames 20");
        return (int)Number(game.Do("show"), @"shots: (\d+)") - before;
    }

    [Fact]
    public void ATapFiresWhereItHitsSomethingUntilTheBarrelIsHotLaterWithTheFirePowerUp()
    {
        var game = new GameRun().Start();
        game.Do("seed 4", "load 1_1_001", "frames 30");
        // A tap at the bottom edge at 400,479 hits nothing and fires no shot.
        Assert.Contains("shots: 0", game.Do("tap 400 479", "frames 2", "show"));
        string shown = game.ShootUntil(s => s.Contains("enemy hp 1"));
        Assert.Contains("enemy hp 1", shown);
        Assert.Contains("BattleTank(Clone) plays shot", game.Output);

        // The 120 frames let the barrel cool after the shots fired above.
        game.Do("frames 120");
        int shots = QuickShots(game);
        // Of five taps 20 frames apart, only two fire before the barrel is too hot.
        Assert.Equal(2, shots);
        var fire = new GameRun("PU_Fire\t1").Start();
        fire.Do("load 1_1_001", "frames 30");
        Assert.True(QuickShots(fire) > shots);

        // A short touch turns the tank to 45; the tap then fires once and misses, and the player
        // keeps full health.
        shown = new GameRun().Start().Do("load 1_1_001", "frames 2", "touch 170 170", "frames 10", "release", "frames 20", "tap 488 308", "frames 60", "show");
        Assert.Contains("facing 45", shown);
        Assert.Contains("player: hp 3/3", shown);
        Assert.Contains("shots: 1; hits: 0", shown);
    }

    [Fact]
    public void HeavySniperBulletsKillAnEnemyInOneHit()
    {
        var game = new GameRun("PU_HeavyBullets\t1", "PU_SniperBullets\t1", "PU_Health\t1").Start();
        game.Do("seed 5", "load 1_1_001", "frames 30");
        // With heavy and sniper bullets the first kill comes without any enemy ever showing 1 hit
        // point left.
        Assert.Contains("kills: 1/2", game.ShootUntil(s => s.Contains("kills: 1/2")));
        Assert.DoesNotContain("enemy hp 1", game.Output);
    }

    [Fact]
    public void EnemiesFireAtAPlayerTheySeeAndNotThroughWalls()
    {
        var open = new GameRun().Start();
        open.Do("seed 6", "load 1_1_001", "frames 600");
        Assert.Contains("EnemyTank(Clone) plays shot", open.Output);
        string shown = open.Do("show");
        // In the open the enemies fire and take at least one hit point from the player.
        Assert.DoesNotContain("player: hp 3/3", shown);
        var heights = Regex.Matches(shown, @" at \([-\d.]+, ([-\d.]+)");
        Assert.NotEmpty(heights);
        // Each position printed keeps height 0.50, so no tank leaves the ground while being hit.
        Assert.All(heights, m => Assert.Equal("0.50", m.Groups[1].Value));

        var hidden = new GameRun().Start();
        hidden.Do("seed 6", "load 1_1_001", "frames 1");
        dynamic player = hidden.Named("BattleTank(Clone)")[0];
        // Moving the player 11.5 back along forward takes z from -6 to -17.5, where walls stand
        // between him and the enemies.
        player.transform.position = player.transform.position + player.transform.forward * -11.5f;
        Assert.Contains("player: hp 3/3 at (0.00, 0.50, -17.50)", hidden.Do("frames 600", "show"));
    }

    [Fact]
    public void LevelPartsSpanWallsRepaintAndBoundTheMoveArea()
    {
        var game = new GameRun().Start();
        game.Do("load 1_1_001", "frames 1");
        // The lengths are lossy scale x plus z, so a 32 long wall with unit depth reads 32
        // whatever its orientation.
        float[] lengths = game.Named("Collider").Select(c => (float)c.transform.lossyScale.x + (float)c.transform.lossyScale.z).ToArray();
        Assert.Equal(new float[] { 32, 32, 32, 32, 8 }, lengths);
        dynamic wall = game.Named("Collider")[0].transform.parent.gameObject;
        wall.SetActive(false);
        // Turning a wall off and on again must not add colliders; the count stays at 5.
        wall.SetActive(true);
        Assert.Equal(5, game.Named("Collider").Length);
        Assert.All(game.Named("Post"), p => Assert.Null(p.collider));
        Assert.Equal(2, game.Named("Post").Count(p => (string)p.renderer.sharedMaterial.name == "Brick"));
        // A post uses the Brick material exactly when its parent is named Cover.
        Assert.All(game.Named("Post"), p => Assert.Equal((string)p.renderer.sharedMaterial.name == "Brick", (string)p.transform.parent.name == "Cover"));
        dynamic area = game.Named("MoveArea")[0].GetComponent(game.Type("MoveArea"));
        // The move area's bounds are -12 to 12 in x and 1 to 9 in z.
        Assert.Equal(new float[] { -12, 12, 1, 9 }, new float[] { area.minX, area.maxX, area.minZ, area.maxZ });
        // No EnemyLoader object remains once the level has loaded.
        Assert.Empty(game.Named("EnemyLoader"));
    }
}
