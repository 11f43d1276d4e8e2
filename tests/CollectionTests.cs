using System.Linq;
using Xunit;

public class CollectionTests : GameTest
{
    [Fact]
    public void TheSenseiListShowsTheOneThatThePlatinumChestUnlocked()
    {
        Play(KnownPlayer);
        Assert.Contains("SenseisTitle: SENSEI 0/29", Play("press CollectionsButton", "press OnSenseisButtonClick")[2]);

        var shown = Play("press ChestIcon", "press OpenButton#3", "press OnClaimButtonClick", "press OnOpenAnimationComplete", "press OnDoneButtonClick",
            "press OnBackClick", "press CollectionsButton", "press OnSenseisButtonClick").Last();
        Assert.Contains("SenseisTitle: SENSEI 1/29", shown);
        Assert.Single(shown.Split('\n'), l => l.StartsWith("  SenseiName:") && !l.EndsWith("???"));
    }
}
