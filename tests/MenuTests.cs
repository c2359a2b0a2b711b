/*
 * Checks the main menu: first-run gold and tank, save migration from 0.2.7, the daily bonus
 * streak, level buttons with stars and pages, and the label language. Prefs are seeded as
 * tab-separated key and value strings; the bonus tests build the last-claim date relative to today
 * with Day.
 */
using System;
using Xunit;

public class MenuTests
{
    static string Day(int daysAgo)
    {
        // The date is today minus daysAgo, so Day(1) is yesterday and the streak counts as
        // unbroken.
        DateTime d = DateTime.Now.Date.AddDays(-daysAgo);
        // Entries are split by newlines, so the caller can join them with one more entry in a
        // single pref string.
        return "Day\t" + d.Day + "\nMonth\t" + d.Month + "\nYear\t" + d.Year;
    }

    [Fact]
    public void ANewPlayerStartsWith100GoldTheFirstTankTheLevelTypesMusicAndTheMenuBanner()
    {
        var game = new GameRun().Start();
        string shown = game.Do("frames 3", "show");
        Assert.Contains("menu: LevelsType; shop: Hidden", shown);
        Assert.Contains("gold: 100; tank: BattleTank", shown);
        Assert.Contains("MusicPlayer plays menu", game.Output);
        Assert.Contains("Ads: banner 1 (YOUR_ADMOB_MENU_BANNER_UNIT_ID) created and shown", game.Output);
        // Starting the game saves the version pref as 0.3.0.
        Assert.Equal("0.3.0", game.Pref("Version"));
    }

    [Fact]
    public void ASaveOf027IsMigratedOnce()
    {
        var game = new GameRun("Version\t0.2.7", "tank_3\t1", "SelectedTank\ttank_3", "Gold\t5000", "Level0\t1", "Level4\t2").Start();
        // Migration turns tank_3 into HeavyTank and caps the 5000 gold at 1000.
        Assert.Contains("gold: 1000; tank: HeavyTank", game.Do("frames 1", "show"));
        Assert.Equal("1", game.Pref("HeavyTank"));
        Assert.Contains("Level5**", game.Do("click Campaign", "frames 1", "show"));
        // The old Level4 value of 2 stars moves to key 1_1_5, one index higher.
        Assert.Equal("2", game.Pref("1_1_5"));
        // Level0 is left at 0, so a second start finds nothing to migrate.
        Assert.Equal("0", game.Pref("Level0"));
    }

    [Fact]
    public void TheDailyBonusShowsAndPaysTheStreakCappedAt5DaysAfterAPlayedLevelAndStartsAgainAfterAGap()
    {
        var game = new GameRun("Bonus\t6\n" + Day(1)).Start();
        // The bonus is only offered after at least one played level, so the level count is set to
        // 1 before the menu loads.
        game.Set(game.Get("Player", "Instance"), "levelsCount", 1);
        string shown = game.Do("load Menu", "frames 1", "show");
        Assert.Contains("menu: DailyBonus", shown);
        // Streak 6, last claimed yesterday, is past the 5 day cap and pays 100; claiming gives 100
        // + 100 = 200 and the streak becomes 7.
        Assert.Contains("label BonusGold: 100", shown);
        shown = game.Do("click Claim", "frames 1", "show");
        Assert.Contains("menu: LevelsType", shown);
        Assert.Contains("gold: 200", shown);
        Assert.Equal("7", game.Pref("Bonus"));

        game = new GameRun("Bonus\t9\n" + Day(3)).Start();
        game.Set(game.Get("Player", "Instance"), "levelsCount", 1);
        // A last claim 3 days ago breaks streak 9, so the bonus starts again at 20 and the gold
        // goes from 100 to 120.
        Assert.Contains("label BonusGold: 20", game.Do("load Menu", "frames 1", "show"));
        Assert.Contains("gold: 120", game.Do("click Claim", "frames 1", "show"));
    }

    [Fact]
    public void LevelButtonsShowStarsOpenOnlyAfterAStarAndNameTheirScene()
    {
        var game = new GameRun("1_1_1\t2", "1_1_6\t1").Start();
        string shown = game.Do("frames 1", "click Campaign", "frames 1", "show");
        // Level1 has 2 stars; Level2 opens because Level1 has a star, and Level3 is dim.
        Assert.Contains("Level1**, Level2, Level3(dim)", shown);
        // Level7 opens after the one star on 1_1_6, and Level8 after it is dim.
        Assert.Contains("Level7, Level8(dim)", shown);
        Assert.Contains("NextPage, PreviousPage(dim)", shown);

        // A dim level does nothing when clicked; the menu stays on CampaignLevels.
        Assert.Contains("menu: CampaignLevels", game.Do("click Level3", "frames 1", "show"));
        Assert.Contains("Level11(dim)", game.Do("click NextPage", "frames 1", "show"));
        // Four NextPage clicks reach the last page, where NextPage dims.
        Assert.Contains("NextPage(dim), PreviousPage", game.Do("click NextPage", "click NextPage", "click NextPage", "frames 1", "show"));
        Assert.Contains("menu: Shop; shop: Shop", game.Do("click PreviousPage", "click PreviousPage", "click PreviousPage", "click PreviousPage", "click Level7", "frames 1", "show"));
        // The chosen Level7 loads the scene named 1_1_007, the number padded to three digits.
        Assert.Contains("1_1_007", game.Do("click Play", "frames 2", "show"));
    }

    [Theory]
    [InlineData("ru_RU.UTF-8", "label CampaignLabel: Кампания")]
    [InlineData("en_US.UTF-8", "label CampaignLabel: Campaign")]
    public void LabelsShowTheBuildLanguageOnADeviceOfThatLanguageElseEnglish(string lang, string label)
    {
        var game = new GameRun();
        // LANG must be set before Start so the language is read at startup.
        Environment.SetEnvironmentVariable("LANG", lang);
        Assert.Contains(label, game.Start().Do("frames 1", "show"));
    }
}
