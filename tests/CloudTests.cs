/*
 * Creates a creature, deletes the local asyncfsstore folder, then checks that My Creations still
 * lists the creature and that exactly one creature file is written back locally.
 */
using System.IO;
using Xunit;

public class CloudTests : GameTest
{
    [Fact]
    public void ACreatureSavedToTheCloudLoadsBackAfterTheLocalCopyIsRemoved()
    {
        Play(Lines(KnownPlayer, Create("Ziggy")));
        Directory.Delete(Path.Combine(Home, "persistent", "asyncfsstore"), true);

        Assert.Equal("scene: MyCreations\n  creatureNameText: Ziggy", Play("press MyCreationsButtonClicked")[1]);
        Assert.Single(Directory.GetFiles(Path.Combine(Home, "persistent", "asyncfsstore", "creatures")));
    }
}
