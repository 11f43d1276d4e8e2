/*
 * For a known player, checks that the sensei count goes from 0/29 to 1/29 after the third chest is
 * opened, and that the bio page shows the unlocked name. Also checks that a part set shows its
 * name and part names.
 */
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
        // Substring(14) removes the two-space indent plus "SenseiName: ", which together are 14
        // characters.
        var names = shown.Split('\n').Where(l => l.StartsWith("  SenseiName: ")).Select(l => l.Substring(14)).ToList();
        string unlocked = Assert.Single(names, n => n != "???");

        // Button numbers start at 1, so a name at list index 0 is pressed as onButtonClick#1.
        var bio = Play("press CollectionsButton", "press OnSenseisButtonClick", "press onButtonClick#" + (names.IndexOf(unlocked) + 1))[3];
        Assert.Contains("SenseiNameText: " + unlocked.ToUpper(), bio);
        Assert.Contains("SenseiBioText: ", bio);
    }

    [Fact]
    public void ASetShowsItsPartsFromTheSetsFile()
    {
        Play(KnownPlayer);
        var shown = Play("press CollectionsButton", "press OnSetsButtonClick", "press OnMainClick", "press OnIconOneClick");
        Assert.Contains("SetNameText: GEAR", shown[2]);
        Assert.Contains("SetsCompleteText: PART SETS 0/63", shown[2]);
        Assert.Contains("SelectedPartNameText: SET ARM GUARDS", shown[3]);
        Assert.Contains("SelectedPartNameText: SET LEG GUARDS", shown[4]);
    }
}
