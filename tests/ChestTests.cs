/*
 * Opens the first chest for a known player and checks that parts are unlocked and that a second
 * open in the same period is refused. It then moves the saved last-played time back, to yesterday
 * and then to the same day of the year a year earlier, and checks that the chest opens again each
 * time.
 */
using System;
using System.IO;
using Xunit;

public class ChestTests : GameTest
{
    static readonly string[] OpenFirstChest = { "press ChestIcon", "press OpenButton#1", "press OnClaimButtonClick", "press OnOpenAnimationComplete", "press OnDoneButtonClick" };

    string Unlocks { get { return File.ReadAllText(Path.Combine(Home, "persistent", "partunlockprogress.txt")); } }

    [Fact]
    public void AChestOpensOncePerPeriodUnlockingPartsAndOpensAgainOnANewDay()
    {
        Play(KnownPlayer);
        int before = Unlocks.Split('\n').Length;

        var shown = Play(Lines(OpenFirstChest, new[] { "press OpenButton#1" }));
        Assert.StartsWith("scene: ChestOpeningScene", shown[2]);
        Assert.True(Unlocks.Split('\n').Length > before);
        // After the extra OpenButton#1 press the chests scene is expected to still be showing,
        // meaning the chest did not open a second time in the same period.
        Assert.StartsWith("scene: ChestsScene", shown[6]);

        // The clock moves past the period: the game was last played yesterday.
        string state = Path.Combine(Home, "persistent", "GameManagerState");
        var lines = File.ReadAllLines(state);
        lines[0] = DateTime.Now.AddDays(-1).ToFileTime().ToString();
        File.WriteAllLines(state, lines);
        Assert.StartsWith("scene: ChestOpeningScene", Play("press ChestIcon", "press OpenButton#1")[2]);

        // Last played on this day of the year, a year ago, after 6 o'clock.
        Play(OpenFirstChest);
        lines = File.ReadAllLines(state);
        // Worked example: take 07:00 on January 1 of last year and add DayOfYear − 1 days. On day
        // 40, that is 07:00 on February 9, one year ago.
        lines[0] = new DateTime(DateTime.Now.Year - 1, 1, 1, 7, 0, 0).AddDays(DateTime.Now.DayOfYear - 1).ToFileTime().ToString();
        File.WriteAllLines(state, lines);
        Assert.StartsWith("scene: ChestOpeningScene", Play("press ChestIcon", "press OpenButton#1")[2]);
    }
}
