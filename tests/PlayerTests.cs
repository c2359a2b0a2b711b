/*
 * Calls the static Player gold methods on a run that is never started and checks the gold value
 * and the Gold pref.
 */
using Xunit;

public class PlayerTests
{
    [Fact]
    public void GoldIsAddedSavedAndSpentOnlyWhenThePlayerHasIt()
    {
        var game = new GameRun("Gold\t40");
        game.Call("Player", "MakeGold", 25);
        // The result is 25, not 65, so the seeded 40 isn't added when the run isn't started.
        Assert.Equal(25, game.Get("Player", "Gold"));
        Assert.Equal("25", game.Pref("Gold"));

        // A negative amount and an amount above the balance are both refused and spend nothing;
        // exactly the balance is allowed and leaves 0.
        Assert.False((bool)game.Call("Player", "SpendGold", -5));
        Assert.False((bool)game.Call("Player", "SpendGold", 26));
        Assert.Equal(25, game.Get("Player", "Gold"));
        Assert.True((bool)game.Call("Player", "SpendGold", 25));
        Assert.Equal(0, game.Get("Player", "Gold"));
        Assert.Equal("0", game.Pref("Gold"));
    }
}
