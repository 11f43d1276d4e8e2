/*
 * Plays the game to check pictures. Saving a new creature writes one numbered PNG, 512 pixels
 * wide, that the creations list loads, and sharing hands a non-empty image and the sharing text to
 * the share sheet.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PictureTests : GameTest
{
    [Fact]
    public void ASavedCreatureHasAPictureThatMyCreationsLoads()
    {
        Play(Lines(KnownPlayer, Create("Ziggy")));
        // Single() fails the test unless exactly one image was saved.
        string picture = Directory.GetFiles(Path.Combine(Home, "persistent", "asyncfsstore", "creatures", "images")).Single();
        Assert.Matches("IMG-[0-9]+\\.png$", picture);
        Assert.Equal(512, BigGustave.Png.Open(File.ReadAllBytes(picture)).Width);

        Play("press MyCreationsButtonClicked");
        Assert.DoesNotContain("Load failed", Log);
    }

    [Fact]
    public void TheShareShotGoesToTheShareSheetWithTheSharingText()
    {
        Play(Lines(KnownPlayer, Started, new[] { "press ShareButtonClicked" }));
        Assert.True(int.Parse(Regex.Match(Log, "In unity share image size: ([0-9]+)").Groups[1].Value) > 0);
        Assert.Matches("Share sheet: an image of [1-9][0-9]* bytes with \"Look at the creature I made!\"", Log);
        Assert.DoesNotContain("Exception", Log);
    }
}
