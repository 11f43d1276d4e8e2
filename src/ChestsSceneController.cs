/*
 * When enabled, shows the completion panel instead of the chests panel once the unlocks manager
 * reports all regular parts, set parts and senseis unlocked. The back button plays the back sound
 * and switches to the scene named by the static Sender field, which all instances share.
 */
using UnityEngine;

public class ChestsSceneController : MonoBehaviour
{
    #region Public Variables
    public static string Sender = string.Empty;
    public GameObject ChestsPanel;
    public GameObject CompletePanel;
    #endregion
    #region Monobehaviour Methods

    void OnEnable()
    {
        if (UnlocksManager.Instance.CheckAllRegularPartsUnlocked() && UnlocksManager.Instance.CheckAllSetPartsUnlocked()
		    && UnlocksManager.Instance.CheckAllSenseisUnlocked())
        {
            ChestsPanel.SetActive(false);
            CompletePanel.SetActive(true);
        }
        else
        {
            ChestsPanel.SetActive(true);
            CompletePanel.SetActive(false);
        }
    }

    #endregion
    #region Public Methods
    public void OnBackClick()
    {
        AudioUIManager.Instance.BackClick();
        WELRITECSceneManager.Instance.SwitchScene(ChestsSceneController.Sender);
    }
    #endregion
}
