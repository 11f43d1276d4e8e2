/*
 * Runs the start screen. On entry it marks the sender for the chests scene, shows a chained help
 * sequence on the first run, saves player data, starts toast generation and maps the Android back
 * key to minimizing the app. The button handlers play a click sound and switch to the named scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSceneController : MonoBehaviour 
{
    public Button ChestIcon;
    public HelpModal HelpModal;

    private void Start()
    {
        Debug.Log("StartSceneController.Start");

        ChestsSceneController.Sender = "StartScene";

        // The flag is set before the help chain starts and is saved below, so the sequence appears
        // only on the first start even if the app closes partway through.
        if (!PlayerInfo.Instance.HasPlayedBefore)
        {
            PlayerInfo.Instance.HasPlayedBefore = true;
            // Found by its child path under the modal, so renaming either child breaks this
            // lookup.
            var spinnerimage = HelpModal.transform.Find("Content Panel").Find("SaveSpinnerImage").gameObject;

            // Each dialog is opened from the previous one's OK callback, because HelpModal holds
            // one callback at a time. The spinner image shows only while the saving notice is up
            // and is hidden when that notice is dismissed.
            HelpModal.Show("Greetings, Portal Master!", "FirstTimeWelcome", delegate () {
                HelpModal.Show("How To Transfer Imaginators", "HowToTransferInstructions", delegate () {
                    HelpModal.Show("How To Transfer Imaginators", "HowToTransferInstructions2", delegate () {
                        HelpModal.Show("How To Transfer Imaginators", "HowToTransferInstructions3", delegate () {
                            spinnerimage.SetActive(true);
                            HelpModal.Show("This Icon Means The App Is Saving", "DoNotShutOffSaving", delegate () {
                                spinnerimage.SetActive(false);
                            }, "Ok, got it.");
                        }, "Ok, got it.");
                    }, "Ok, got it.");
                }, "Ok, got it.");
            }, "Ok, got it.");
        }

        // Runs on every start, not only the first, and before the player has dismissed any help
        // dialog.
        PlayerInfo.Instance.Save();
        GameToastManager.Instance.StartGenerating();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // back button on Android device
        {
            AndroidUtils.Instance.Minimize();
        }
    }

    public void NewSkylanderButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("ElementFightingClassScene");
    }

    public void MyCreationsButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("MyCreations");
    }

    public void ChirpButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("ChirpScene");
    }

    public void PlayerInfoButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("PlayerInfoScene");
    }

    public void OptionsButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("SettingsScene");
    }
}
