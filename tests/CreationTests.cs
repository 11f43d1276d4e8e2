/*
 * Drives the creature designer through scripted presses, typing, holds and slides, then checks
 * both the scenes shown and the files saved. Covers naming through the filter; opening and
 * deleting in My Creations; chosen, refused and random parts; the store view; the size slider; and
 * the voice, music and colour choices. Most tests then check the result again in a later Play
 * call.
 */
using System.Linq;
using Xunit;

public class CreationTests : GameTest
{
    [Fact]
    public void ACreatureMadeAndNamedThroughTheFilterIsListedAfterARestart()
    {
        // Only the first five of Create's steps run before Ziggy is typed and confirmed. The
        // expected pages are the stats page, a "Cannot Use This Name" page, and finally the list
        // showing Ziggy.
        var shown = Play(Lines(KnownPlayer, Create("Stinkyface").Take(5).ToArray(), new[] { "type editNameText Ziggy", "press EditNameOKButtonClick", "press GoBackToMyCreationsList" }));
        Assert.StartsWith("scene: CYOSScene", shown[6]);
        Assert.Contains("ArmorStatsText", shown[6]);
        Assert.Contains("Cannot Use This Name", shown[8]);
        Assert.Equal("scene: MyCreations\n  creatureNameText: Ziggy", shown.Last());

        Assert.Contains("creatureNameText: Ziggy", Play("press MyCreationsButtonClicked")[1]);
    }

    [Fact]
    public void MyCreationsOpensOneAndDeletesOnlyWhenConfirmed()
    {
        Play(Lines(KnownPlayer, Create("Ziggy"), Create("Ace", "press AddNewButtonClicked"), Create("Bea", "press AddNewButtonClicked")));

        // Trace of the presses: the list reads Ziggy, Ace, Bea. Holding #3 targets Bea, but
        // DeleteCanceled then CancelDelete keep her (shown[7]). Holding #1 followed by
        // DeleteConfirmed removes Ziggy, leaving Ace and Bea.
        var shown = Play("press MyCreationsButtonClicked", "press ButtonPrefab(Clone)#2", "press GoBackToMyCreationsList",
            "hold ButtonPrefab(Clone)#3", "press ConfirmDelete", "press DeleteCanceled", "press CancelDelete",
            "hold ButtonPrefab(Clone)#1", "press ConfirmDelete", "press DeleteConfirmed");
        Assert.Equal("scene: MyCreations\n  creatureNameText: Ziggy\n  creatureNameText: Ace\n  creatureNameText: Bea", shown[1]);
        Assert.Contains("CharacterNameText: Ace", shown[2]);
        Assert.Contains("creatureNameText: Bea", shown[7]);

        Assert.Equal("scene: MyCreations\n  creatureNameText: Ace\n  creatureNameText: Bea", Play("press MyCreationsButtonClicked")[1]);
        // No log text may contain "failed", so neither the deletes nor the saves may log a
        // failure.
        Assert.DoesNotContain("failed", Log);
    }
}

public class DesignerTests : GameTest
{
    static readonly string[] ToHeadgear = { "press EditCreatureButtonClicked", "press LOOK", "press GEAR", "press HELMETS" };
    /// <summary>
    /// Reopens the first listed creation so that a later Play call can check what was saved.
    /// </summary>
    static readonly string[] OpenFirst = { "press MyCreationsButtonClicked", "press ButtonPrefab(Clone)#1" };

    [Fact]
    public void ChosenPartsMoveTheStatsRefuseLockedOnesAndAreKeptAfterARestart()
    {
        var shown = Play(Lines(KnownPlayer, Started, ToHeadgear,
            new[] { "press PartButtonPrefab(Clone)#2", "press PartButtonPrefab(Clone)#3", "press GoBack", "press BACKPACK", "press PartButtonPrefab(Clone)#2", "press GoBackToMyCreationsList" }));
        // PLAIN HELMETS with +1 Armor is shown after pressing #2. The same helmet is still shown
        // after pressing #3 (shown[12]), so the #3 choice does not replace it.
        Assert.Contains("PartNameText: PLAIN HELMETS", shown[11]);
        Assert.Contains("+1 Armor", shown[11]);
        Assert.Contains("PartNameText: PLAIN HELMETS", shown[12]);
        Assert.Contains("PartNameText: PLAIN BACKPACK", shown[15]);

        // Reopening shows both the helmet and the backpack chosen earlier.
        shown = Play(Lines(OpenFirst, ToHeadgear, new[] { "press GoBack", "press BACKPACK" }));
        Assert.Contains("PartNameText: PLAIN HELMETS", shown[6]);
        Assert.Contains("PartNameText: PLAIN BACKPACK", shown[8]);
    }

    [Fact]
    public void ATailTakenOffAndPutBackIsShownAgain()
    {
        Play(Lines(KnownPlayer, Started, new[] { "press EditCreatureButtonClicked", "press LOOK", "press BODY", "press TAIL",
            "press PartButtonPrefab(Clone)#2", "press PartButtonPrefab(Clone)#1", "press PartButtonPrefab(Clone)#2" }));
        // Splitting on the phrase gives one more piece than there are matches, so subtracting 1
        // counts the loads. Two loads match the two presses of #2.
        Assert.Equal(2, Log.Split("Loading part:Fluffy Tail on to tail").Length - 1);
    }

    [Fact]
    public void TheStoreViewShowsTheCreatureAndReturnsToTheDesigner()
    {
        var shown = Play(Lines(KnownPlayer, Started, new[] { "open CYOSStoreScene", "press OnViewAllOffersButtonClicked", "press GoBackButtonClicked" }));
        Assert.Equal("scene: CYOSStoreScene", shown[7]);
        // Only log text from the store scene's loading onward is checked, so part loads before the
        // store opened don't count.
        string store = Log.Substring(Log.IndexOf("loading: CYOSStoreScene"));
        Assert.Contains("Loading part:Barrel Chest on to torso", store);
        Assert.Contains("OpenURL http://partnerstore.example/register", store);
        Assert.DoesNotContain("Character object not found", store);
        // The last CharacterNameText line before the store opens must equal the final line after
        // returning, meaning the designer still shows the same creature.
        Assert.Equal(shown[6].Split('\n').Last(line => line.Contains("CharacterNameText")), shown[9].Split('\n').Last());
    }

    [Fact]
    public void RandomPartsComeOnlyFromTheUnlockedOnes()
    {
        var shown = Play(Lines(KnownPlayer, Started, ToHeadgear, Enumerable.Repeat("press RandomizeButtonClicked", 6).ToArray()));
        // Every entry from the twelfth onward must show either NONE or PLAIN HELMETS, the only
        // helmet choices allowed.
        foreach (var page in shown.Skip(11))
            Assert.Matches("PartNameText: (NONE|PLAIN HELMETS)\n", page);
    }

    [Fact]
    public void ASizeSetOnItsSliderIsSavedWithTheCreature()
    {
        Play(Lines(KnownPlayer, Started, new[] { "press EditCreatureButtonClicked", "press LOOK", "press SIZE", "slide Height 4", "press GoBackToMyCreationsList" }));
        // Reads the first saved creature file, where a size of 4 set on the Height slider must be
        // stored as ParametricHeight.
        string saved = System.IO.File.ReadAllText(System.IO.Directory.GetFiles(System.IO.Path.Combine(Home, "persistent", "asyncfsstore", "creatures"))[0]);
        Assert.Contains("\"ParametricHeight\":4", saved);
    }

    [Fact]
    public void ACatchphraseChosenOnTheVoicePageIsKeptAfterARestart()
    {
        string[] toVoice = { "press EditCreatureButtonClicked", "press PERSONALITY", "press VOICE" };
        var made = Play(Lines(KnownPlayer, Started, toVoice,
            new[] { "press OnPrefixNextButtonClick", "press OnSuffixNextButtonClick", "press GoBackToMyCreationsList" }));

        var shown = Play(Lines(OpenFirst, toVoice)).Last();
        foreach (var holder in new[] { "PrefixNameHolder", "SuffixNameHolder" })
        {
            // For each holder, "first" is its line on made[9] and "chosen" its line on made[11].
            // The two must differ, and the chosen line must reappear on the reopened voice page.
            string first = made[9].Split('\n').Single(l => l.Contains(holder)), chosen = made[11].Split('\n').Single(l => l.Contains(holder));
            Assert.NotEqual(first, chosen);
            Assert.Contains(chosen, shown);
        }
    }

    [Fact]
    public void RandomMusicAndEffectsAreKeptAfterARestart()
    {
        string[] toMusic = { "press EditCreatureButtonClicked", "press PERSONALITY", "press MUSIC & EFFECTS" };
        var made = Play(Lines(KnownPlayer, Started, toMusic, new[] { "press OnRandomButtonClick", "press GoBackToMyCreationsList" }));

        var shown = Play(Lines(OpenFirst, toMusic)).Last();
        // The SelectionText lines after the random press must match, in the same order, those on
        // the reopened page.
        Assert.Equal(made[10].Split('\n').Where(l => l.Contains("SelectionText")), shown.Split('\n').Where(l => l.Contains("SelectionText")));
    }

    [Fact]
    public void AMainColourThemeIsKeptAfterARestart()
    {
        string[] toTheme = { "press EditCreatureButtonClicked", "press LOOK", "press COLOR", "press MAIN THEME" };
        var made = Play(Lines(KnownPlayer, Started, toTheme, new[] { "slide Main 0", "press GoBackToMyCreationsList" }));
        Assert.Contains("SelectionText: Custom", made[10]);

        Assert.Contains("TitleText: Main\n  SelectionText: Classic", Play(Lines(OpenFirst, toTheme)).Last());
    }
}
