/*
 * Follows a first start through the terms, a refused name and an accepted one, then checks that a
 * later start opens the start scene.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartAsksForTermsThenANameThatPassesTheFilterAndLaterStartsRemember()
    {
        var shown = Play("press AcceptButtonclicked", "type NameField darnbob", "press SaveButtonClicked", "type NameField Bob", "press SaveButtonClicked");
        Assert.StartsWith("scene: SettingsScene", shown[0]);
        Assert.StartsWith("scene: PlayerInfoScene", shown[1]);
        // Index 3 is the scene after saving the refused name.
        Assert.StartsWith("scene: PlayerInfoScene", shown[3]);
        Assert.Contains("Cannot Use User Name", shown[3]);
        Assert.StartsWith("scene: StartScene", shown[5]);

        Assert.StartsWith("scene: StartScene", Play()[0]);
    }
}
