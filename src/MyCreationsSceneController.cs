/*
 * Controls the saved-creations screen. It shows either the creature list or the empty-list panel,
 * depending on CreaturesManager's count, and sends button presses to other scenes with a click
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCreationsSceneController : MonoBehaviour
{
	public GameObject CreatureListMenuPanel;
	public GameObject EmtpyListMenuPanel;
	public Button ChestIcon;
	public Button DeleteButton;

	/// <summary>
	/// Static and public, so it can be read without a reference to this screen; cleared on every
	/// enable and set just before switching to the creation scene.
	/// </summary>
	public static bool TransitioningToCYOS = false;

	private void OnEnable()
	{
		TransitioningToCYOS = false;
	}

    public void BackButtonClicked()
	{		
		AudioUIManager.Instance.BackClick();
		WELRITECSceneManager.Instance.SwitchScene("StartScene");
	}
	
	public void CreatureButtonClicked(int index)
	{
		// Blocks the chest and delete buttons during the switch. The chosen index is stored before
		// SwitchScene so the next scene finds it set.
		ChestIcon.interactable = false;
		DeleteButton.interactable = false;
		TransitioningToCYOS = true;
		
		AudioUIManager.Instance.ButtonClick();

		CreaturesManager.Instance.CurrentCreatureIndex = index;
		WELRITECSceneManager.Instance.SwitchScene("CYOSScene");
    }

    public void CreatureButtonLongClicked(int index)
    {
        AudioUIManager.Instance.ButtonClick();
        Debug.Log("Long Press on creature # " + index);
    }

    public void AddNewButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("ElementFightingClassScene");
    }

    // Use this for initialization
    void Start ()
    {
		ChestsSceneController.Sender = "MyCreations";
		// Both panels are hidden first; StartAfterLoad then shows exactly one of them.
		CreatureListMenuPanel.SetActive(false);
		EmtpyListMenuPanel.SetActive(false);
		StartAfterLoad();


    }

	private void StartAfterLoad()
	{
		bool empty = CreaturesManager.Instance.CreatureCount == 0;
		CreatureListMenuPanel.SetActive(!empty);
		EmtpyListMenuPanel.SetActive(empty);
	}
	
	public void ChirpButtonClicked()
	{
		AudioUIManager.Instance.ButtonClick();
		WELRITECSceneManager.Instance.SwitchScene("ChirpScene");
	}
}
