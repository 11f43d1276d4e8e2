/*
 * Checks that sound settings persist across starts and that the locale picks the label language,
 * falling back to English.
 */
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SoundAndMusicSettingsSurviveARestart()
    {
        // Music is pressed three times, an odd count, so it ends off, like the single sound
        // effects press.
        Play(Lines(KnownPlayer, new[] { "press OptionsButtonClicked", "press SoundEffectsButtonClicked", "press MusicButtonClicked", "press MusicButtonClicked", "press MusicButtonClicked" }));

        var shown = Play("press OptionsButtonClicked")[1];
        Assert.Contains("SoundEffectsButtonText: SOUND EFFECTS OFF", shown);
        Assert.Contains("MusicButtonText: MUSIC OFF", shown);
    }

    [Fact]
    public void TheDeviceLanguageChoosesTheLabelsAndOneWithoutAFileFallsBackToEnglish()
    {
        Assert.Contains("SoundEffectsButtonText: EFFETS SONORES OUI", PlayIn("fr_FR.UTF-8")[0]);
        Assert.Contains("SoundEffectsButtonText: SOUND EFFECTS ON", PlayIn("de_DE.UTF-8")[0]);
    }
}
