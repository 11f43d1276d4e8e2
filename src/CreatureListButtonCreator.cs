/*
 * Builds one list button per saved creature each time this object is enabled, and runs a delete
 * mode over them. A short click opens a creature, or in delete mode toggles its selection; a long
 * press enters delete mode and selects that button. ConfirmDelete swaps to a confirmation panel;
 * DeleteConfirmed removes every selected creature from CreaturesManager, sends an analytics event
 * for each, saves once, and shows either the empty-list panel or the list again. Button position
 * in buttonList matches creature index as it was at build time, which the deletion loop relies on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;

public class CreatureListButtonCreator : MonoBehaviour
{
	public GameObject ButtonPrefab;
	public GameObject ParentPanel;
	public MyCreationsSceneController SceneController;
	
    public GameObject MyCreationsTitle;
    public GameObject DeleteCreationsTitle;
    public GameObject BackButton;
    public GameObject SelectButton;
    public GameObject DeleteButton;
    public GameObject CancelButton;
    public GameObject ChestButton;
    public GameObject CreatureListPanel;
    public GameObject ConfirmDeletePanel;
    public GameObject EmptyListPanel;
	
    /// <summary>
    /// Read by the button callbacks to choose between toggling selection and the normal click or
    /// long-press action.
    /// </summary>
    private bool deleteMode = false;
	/// <summary>
	/// Destroyed and rebuilt on every OnEnable; entry i was built for creature index i.
	/// </summary>
	private List<GameObject> buttonList = new List<GameObject>();

	void OnEnable()
	{
		// Building first means the new buttons also receive ExitDeleteMode, so every enable starts
		// outside delete mode.
		generateCreatureButtonList();
		ExitDeleteMode();
	}

	//We lazyload the images for the buttons so we can get the first parts of the scene rolling faster
	void getButtonImageAsync(MySkylanderListButtonController btn, string filename)
	{
		MySkylanderListButtonController thisbtn = btn;
		
		// The image arrives later; it is applied on Success or RemoteOnlyFailure, and any other
		// status leaves the button without a creature image.
		AsyncFS.Instance.LoadQuick(filename, delegate(AsyncFS.OperationStatus stat, byte[] data)
		{
			if(stat == AsyncFS.OperationStatus.Success || stat == AsyncFS.OperationStatus.RemoteOnlyFailure)
			{
				thisbtn.SetCreatureImage(data);
			}

		});
	}

	private void generateCreatureButtonList()
    {
        clearButtonList();

		CreaturesManager creatureMan = CreaturesManager.Instance;

        for (int i = 0; i < creatureMan.CreatureCount; i++)
        {
			// Copied so each callback captures its own index instead of the loop variable shared
			// by all iterations.
			int localIndex = i;

			GameObject newButton = Instantiate<GameObject>(ButtonPrefab);
            newButton.transform.SetParent(ParentPanel.transform, false);

			//Get the components
			MySkylanderListButtonController msbc = newButton.GetComponent<MySkylanderListButtonController>();
			
			msbc.SetCreatureData(creatureMan.GetCreatureName(i));

			getButtonImageAsync(msbc, creatureMan.GetCreatureImageFileName(i));

			//Magical stuff with the elements
			string icon = PartsManager.Instance.ElementList.GetElementIconPath((ElementClass)CreaturesManager.Instance.GetPartIDFromCreature(i, CYOSPartSlot.element));
			msbc.SetElementIconImage(icon);

            //Magical stuff with the fighting class
            string fcIcon = PartsManager.Instance.FightingClassList.GetFightingClassIconPath((FightingClass)CreaturesManager.Instance.GetPartIDFromCreature(i, CYOSPartSlot.characterclass));
            msbc.SetFightingClassIconImage(fcIcon);

            // shortclick callback
            msbc.SetOnButtonClickCallBack(delegate
            {
                if (deleteMode)
                {
                    AudioUIManager.Instance.ButtonClick();
                    msbc.Selected = !msbc.Selected;
                    // The interactable state of Delete is updated at the end of the frame by the
                    // coroutine, not here.
                    StartCoroutine(refreshDeleteButton());
                }
                else
                {
                    // set deleteButton to non-interactable to remove SELECTION after clicking a creature
                    DeleteButton.GetComponent<Button>().interactable = false;
                    selectCreature(localIndex);
                }
			});

            // longclick callback
            msbc.SetOnLongPressCallBack(delegate
            {
                if (deleteMode)
                {
                    AudioUIManager.Instance.ButtonClick();
                    msbc.Selected = !msbc.Selected;
                    StartCoroutine(refreshDeleteButton());
                }
                else
                {
                    // Selected is set after entering delete mode so the long-pressed button
                    // becomes the first selection.
                    EnterDeleteMode();
                    msbc.Selected = true;
                }
            });
			
			buttonList.Add(newButton);
		}
    }

    private void selectCreature(int index)
    {
		// All buttons are hidden before the scene controller is told which creature was picked.
		foreach (GameObject button in buttonList)
		{
			button.SetActive(false);
		}

        SceneController.CreatureButtonClicked(index);
    }

    private void clearButtonList()
    {
		foreach (GameObject button in buttonList)
		{
			Object.Destroy(button);
		}

		buttonList.Clear();
    }

    public void EnterDeleteMode()
    {
        // Ignored while the scene is moving to CYOS, with no click sound and no layout change.
        if (MyCreationsSceneController.TransitioningToCYOS)
        {
            return;
        }
        AudioUIManager.Instance.ButtonClick();
        deleteMode = true;
        MyCreationsTitle.SetActive(false);
        DeleteCreationsTitle.SetActive(true);
        BackButton.SetActive(false);
        SelectButton.SetActive(false);
        DeleteButton.SetActive(true);
        CancelButton.SetActive(true);
        ChestButton.SetActive(false);
        // Delete becomes interactable only if some button is already selected once the frame ends.
        StartCoroutine(refreshDeleteButton());
        foreach (GameObject button in buttonList)
        {
            MySkylanderListButtonController msbc = button.GetComponent<MySkylanderListButtonController>();
            msbc.EnterDeleteMode();
        }
    }

    public void ExitDeleteMode()
    {
        deleteMode = false;
        MyCreationsTitle.SetActive(true);
        DeleteCreationsTitle.SetActive(false);
        BackButton.SetActive(true);
        SelectButton.SetActive(true);
        DeleteButton.SetActive(false);
        CancelButton.SetActive(false);
        ChestButton.SetActive(true);
        foreach (GameObject button in buttonList)
        {
            MySkylanderListButtonController msbc = button.GetComponent<MySkylanderListButtonController>();
            msbc.ExitDeleteMode();
        }
    }

    public void ConfirmDelete()
    {
        // With nothing selected, the confirmation panel is not shown and no sound plays.
        if (getSelectedButtonCount() > 0)
        {
            AudioUIManager.Instance.ButtonClick();
            CreatureListPanel.SetActive(false);
            ConfirmDeletePanel.SetActive(true);
        }
    }

    private IEnumerator refreshDeleteButton()
    {
        // since we call setActive on the button, a delay is needed to allow the toggle to take place before checking
        // the toggle state
        yield return new WaitForEndOfFrame();
        // Delete stays clickable only while at least one button is selected.
        DeleteButton.GetComponent<Button>().interactable = getSelectedButtonCount() > 0;
    }

    private int getSelectedButtonCount()
    {
        int retVal = 0;

        for (int i = 0; i < buttonList.Count; i++)
        {
            MySkylanderListButtonController msbc = buttonList[i].GetComponent<MySkylanderListButtonController>();
            if (msbc.Selected)
            {
                retVal++;
            }
        }

        return retVal;
    }

    public void DeleteConfirmed()
    {
        AudioUIManager.Instance.ButtonClick();
        
        string toDeleteSerializedCharacters = string.Empty;
        ConfirmDeletePanel.SetActive(false);
        int numDeleted = 0;
        // Each deletion shifts later creatures down by one in CreaturesManager while buttonList
        // keeps its order, hence i - numDeleted. Example: buttons 1 and 3 selected deletes index
        // 1, then index 3 - 1 = 2, which is the creature that was at 3.
        for (int i = 0; i < buttonList.Count; i++)
        {
            MySkylanderListButtonController msbc = buttonList[i].GetComponent<MySkylanderListButtonController>();
            if (msbc.Selected)
            {
                // The recipe is read before the creature is removed so it can go into the
                // analytics event.
                toDeleteSerializedCharacters = CreaturesManager.Instance.GetCreature(i - numDeleted).GetSerialized();

                // Delete the currently selected creature
                CreaturesManager.Instance.DeleteCreature(i - numDeleted);

                Analytics.CustomEvent("ImaginatorDeleted", new Dictionary<string, object>
                {
                    { "unoID", DWServices.Instance.UnoID },
                    { "userName", DWServices.Instance.Username },
                    { "sessionID", DWServices.Instance.SessionID },
                    { "creatorName", PlayerInfo.Instance.CreatorName},
                    { "recipe", toDeleteSerializedCharacters}
                });
                numDeleted++;
            }
        }

        //If we have deleted anything above, save the file.
        if (numDeleted > 0)
        {
            // Saved once after the loop rather than after each deletion.
            CreaturesManager.Instance.SaveCreatures();
        }

        //No need to check deletion from the list if creature count is 0, because it's just an empty list by then.
        if (CreaturesManager.Instance.CreatureCount == 0)
        {
            EmptyListPanel.SetActive(true);
        }
        else
        {
            CreatureListPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Returns to the list while staying in delete mode, with the current selection kept.
    /// </summary>
    public void DeleteCanceled()
    {
        AudioUIManager.Instance.ButtonClick();
        ConfirmDeletePanel.SetActive(false);
        CreatureListPanel.SetActive(true);
    }

    /// <summary>
    /// Leaves delete mode entirely, unlike DeleteCanceled, which only closes the confirmation
    /// panel.
    /// </summary>
    public void CancelDelete()
    {
        AudioUIManager.Instance.ButtonClick();
        ExitDeleteMode();
    }
}
