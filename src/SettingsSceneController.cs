/*
 * Drives the settings screen, which shares one scene with the privacy and terms panel. Start shows
 * the terms panel until PlayerInfo records acceptance, and the settings panel after that. Button
 * handlers play a UI click, flip and save the sound or music flags in PlayerInfo, open external
 * pages, or switch scenes through WELRITECSceneManager. Accepting the terms sends a player who has no
 * creator name to PlayerInfoScene first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsSceneController : MonoBehaviour
{
    public GameObject SettingsPanel;
    public GameObject PrivacyTermsPanel;
    public Text SoundEffectsButtonText;
    public Text MusicButtonText;

    void Start()
    {
        updateSoundButtonsText();

        if (PlayerInfo.Instance.EULAAccepted)
        {
            PrivacyTermsPanel.SetActive(false);
            SettingsPanel.SetActive(true);
        }
        else
        {
            PrivacyTermsPanel.SetActive(true);
            SettingsPanel.SetActive(false);
        }
    }

    private void updateSoundButtonsText()
    {
        // Builds the localization key from the flag state, e.g. "SOUND EFFECTS ON" or "MUSIC OFF".
        SoundEffectsButtonText.text = LocalizationManager.GetText(string.Format("SOUND EFFECTS {0}", PlayerInfo.Instance.PlaySoundEffects ? "ON" : "OFF"));
        MusicButtonText.text = LocalizationManager.GetText(string.Format("MUSIC {0}", PlayerInfo.Instance.PlayMusic ? "ON" : "OFF"));
    }

    public void UpdateNameButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("PlayerInfoScene");
    }

    public void SoundEffectsButtonClicked()
    {
        // The flag is flipped and saved before the text refresh, so the label shows the stored
        // state.
        PlayerInfo.Instance.PlaySoundEffects = !PlayerInfo.Instance.PlaySoundEffects;
        PlayerInfo.Instance.Save();
        AudioUIManager.Instance.ButtonClick();
        updateSoundButtonsText();
    }

    public void MusicButtonClicked()
    {
        PlayerInfo.Instance.PlayMusic = !PlayerInfo.Instance.PlayMusic;
        PlayerInfo.Instance.Save();
        AudioUIManager.Instance.ButtonClick();
        updateSoundButtonsText();
    }

    public void PrivacyTermsButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        // Swaps panels within the scene and leaves EULAAccepted as it is, so a player who already
        // accepted can read the terms again.
        SettingsPanel.SetActive(false);
        PrivacyTermsPanel.SetActive(true);
    }

    public void HelpAndSupportButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        Application.OpenURL("http://support.example/siapp");
    }

    public void GoBackButtonClicked()
    {
        AudioUIManager.Instance.BackClick();
        WELRITECSceneManager.Instance.SwitchScene("StartScene");
    }

    public void PrivacyPolicyLinkClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        Application.OpenURL("http://hyperurl.co/87fdql");
    }

    public void EULALinkClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        Application.OpenURL("http://hyperurl.co/1o66ft");
    }

    public void AcceptButtonclicked()
    {
        PlayerInfo.Instance.EULAAccepted = true;
        PlayerInfo.Instance.Save();

        AudioUIManager.Instance.BackClick();
        // Acceptance is saved before navigating, so the next Start skips the terms panel; a null
        // or empty CreatorName sends the player to name entry first.
        if (string.IsNullOrEmpty(PlayerInfo.Instance.CreatorName))
        {
            WELRITECSceneManager.Instance.SwitchScene("PlayerInfoScene");
        }
        else
        {
            WELRITECSceneManager.Instance.SwitchScene("StartScene");
        }
    }
}
