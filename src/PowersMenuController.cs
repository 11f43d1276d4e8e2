/*
 * Builds the power-selection buttons when the menu is enabled and destroys them when it is
 * disabled. On enable it moves the character tree to layer 9, hides its aura, and reads the
 * creature's element, fighting class and current part slot. It then shows either three category
 * buttons that open child menus or up to four powers from the matching list. OnDisable restores
 * the layer and aura, so enable and disable must come in pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowersMenuController : MonoBehaviour 
{
	public GameObject PowerButtonPrefab;
	public GameObject ButtonContainer;
    public Text PowerDescriptionText;
	public GameObject PowerDescriptionPanel;
	public CYOSSceneController SceneController;
    public HelpModal HelpModal;

	private List<GameObject> buttonList = new List<GameObject>();
	private PowerList currentpowerList;

	/// <summary>
	/// ID of the power the creature holds in the open slot. buildPowerListMenu compares each power
	/// against it to decide which button is unlocked.
	/// </summary>
	private int selectedButtonID;
	private GameObject character;
	/// <summary>
	/// Saved on enable so OnDisable can put the character back on its original layer.
	/// </summary>
	private int previousCharacterLayer;

	private void OnEnable ()
	{
		character = GameObject.Find("Character");
        previousCharacterLayer = character.layer;
        character.layer = 9;
        setLayerRecursively(character);

        var creature = character.GetComponentInChildren<SkylanderCreatureBehaviour>();
        creature.GetComponentInChildren<ChangeAuraPart>().HideCurrentAura();
        
		PowerDescriptionPanel.SetActive(false);
		// The element and fighting-class IDs are cast to their enums to get the names that key the
		// power lists in PowersDatabase.
		selectedButtonID = CreaturesManager.Instance.GetPartIDFromCurrentCreature(SceneController.GetCurrentPartSlot());
		string elementName = PartsManager.Instance.ElementList.GetElementName((ElementClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.element));
		string fightingClassName = PartsManager.Instance.FightingClassList.GetFightingClassName((FightingClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.characterclass));

        // The invalid slot is the top-level menu, which shows one button per category using the
        // icon of the power currently chosen there. Soul gems get no category button and are
        // looked up by fighting-class name.
        switch (SceneController.GetCurrentPartSlot())
		{
            case CYOSPartSlot.invalid:
				addPowerCategoryButton("Weapon Power", PartsManager.PowersDatabase.GetWeaponPowers(fightingClassName).FindPower(CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.primarypower)).IconPath, 0);
				addPowerCategoryButton("Elemental Power", PartsManager.PowersDatabase.GetElementalPowers(elementName).FindPower(CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.secondarypower)).IconPath, 1);
				addPowerCategoryButton("Secret Technique", PartsManager.PowersDatabase.GetSecretTechniques(fightingClassName).FindPower(CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.tertiarypower)).IconPath, 2);
				break;
            case CYOSPartSlot.primarypower:
				buildPowerListMenu(PartsManager.PowersDatabase.GetWeaponPowers(fightingClassName));
				break;
            case CYOSPartSlot.secondarypower:
				buildPowerListMenu(PartsManager.PowersDatabase.GetElementalPowers(elementName));
				break;
            case CYOSPartSlot.tertiarypower:
				buildPowerListMenu(PartsManager.PowersDatabase.GetSecretTechniques(fightingClassName));
				break;
            case CYOSPartSlot.soulgem:
				buildPowerListMenu(PartsManager.PowersDatabase.GetSoulGems(fightingClassName));
				break;
		}
	}

	/// <summary>
	/// Category buttons are always shown selected and unlocked. A click asks the scene controller
	/// to open the child menu at childMenuIndex (0 weapon, 1 elemental, 2 secret technique).
	/// </summary>
	private void addPowerCategoryButton(string categoryName, string categoryIconPath, int childMenuIndex)
	{
		GameObject temp = Instantiate(PowerButtonPrefab) as GameObject;
		temp.transform.SetParent(ButtonContainer.transform, false);
		PowerButtonController buttonController = temp.GetComponent<PowerButtonController>();
		buttonController.SetButtonImage(categoryIconPath);
		buttonController.SetPowerName(LocalizationManager.GetText(categoryName));
		buttonController.Selected = true;
		buttonController.Locked = false;
		Button button = temp.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
			{
				SceneController.SelectChildMenu(childMenuIndex);
			});
		buttonList.Add(temp);
	}

	/// <summary>
	/// Returns the position of powerID in the list, or 0 when the ID is absent, so an unknown ID
	/// opens the first page.
	/// </summary>
	private int getIndexOfCurrentPower(int powerID, PowerList powerList)
	{
		int index = 0;
		for (int i = 0; i < powerList.PowersList.Count; i++) {
            if (powerList.PowersList[i].ID == powerID)
            {
                index = i;
				break;
			}
		}
		return index;
	}

	private void buildPowerListMenu(PowerList powerList)
    {
		PowerDescriptionText.text = string.Empty;
		// A page holds at most four powers: positions 0 to 3, or 4 to 7 when the held power sits
		// at index 4 or later. With 6 powers and the held one at index 5, startIndex is 4 and
		// endIndex is min(8, 6) = 6, so two buttons appear.
		int startIndex = 0;
		if(getIndexOfCurrentPower(selectedButtonID, powerList) >=4)
    	{
			startIndex = 4;
		}
		int endIndex = Mathf.Min(startIndex + 4, powerList.PowersList.Count);
		currentpowerList = powerList;
		for (int i = startIndex; i < endIndex; i++)
        {
			Power currentPower = powerList.PowersList[i];
			// Each click handler captures this per-iteration copy, so it reports its own power's
			// ID.
			int localID = currentPower.ID;
			GameObject temp = Instantiate(PowerButtonPrefab) as GameObject;
			temp.transform.SetParent(ButtonContainer.transform, false);
			PowerButtonController buttonController = temp.GetComponent<PowerButtonController>();
			if (!string.IsNullOrEmpty(currentPower.IconPath))
            {
                buttonController.SetButtonImage(currentPower.IconPath);
            }
			buttonController.SetPowerName(LocalizationManager.GetText(currentPower.Name));
			Button button = temp.GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			// Only the held power is unlocked, and its description is shown at once. Every other
			// button stays locked; clicking it shows that power's description and then the help
			// dialog.
			if (selectedButtonID == localID)
            {
				buttonController.Locked = false;
				buttonController.Selected = true;
                displayPowerDescriptionText(selectedButtonID);
                button.onClick.AddListener(() => 
				{
					AudioUIManager.Instance.PlaySound("Button");
					displayPowerDescriptionText(localID);
                });
			}
            else
            {
                buttonController.Selected = false;
				buttonController.Locked = true;
                button.onClick.AddListener(()=>
                {
                    AudioUIManager.Instance.PlaySound("Button");
					displayPowerDescriptionText(localID);
                    HelpModal.Show("Greetings, Portal Master!", "PlaySkylandersToUnlockPowers" , new UnityEngine.Events.UnityAction(delegate { }), "OK!");
                });
			}

			buttonList.Add(temp);
		}
    }

	private void resetButtonList()
    {
		foreach (GameObject button in buttonList) {
			PowerButtonController buttonController = button.GetComponent<PowerButtonController>();
			buttonController.Selected = false;
		}
	}

	private void displayPowerDescriptionText(int id)
    {
		// Searches the list built most recently. An ID not found there leaves the text and panel
		// as they were.
		Power power = currentpowerList.FindPower(id);
		if (power != null)
        {
			PowerDescriptionText.text = LocalizationManager.GetText(power.Description);
			PowerDescriptionPanel.SetActive(true);
		}
	}

	private void OnDisable ()
    {
		// Destroying the buttons here stops the next OnEnable from stacking a second set on top of
		// the first.
		clearButtonList();
		character.layer = previousCharacterLayer;
		setLayerRecursively(character);

        var creature = character.GetComponentInChildren<SkylanderCreatureBehaviour>();
        creature.GetComponentInChildren<ChangeAuraPart>().ShowCurrentAura();
    }

	private void clearButtonList()
    {
		foreach (GameObject temp in buttonList)
        {
			Destroy(temp);
		}

        buttonList.Clear();
	}
	
    // if the gameobject is on a particular layer, then its children need to be updated too.
    // since when you switch layers on a parent in unity, the children don't move with it.
	public void setLayerRecursively(GameObject gameObject)
	{
		Transform[] children = gameObject.GetComponentsInChildren<Transform>(true);
		foreach(Transform child in children)
		{
			child.gameObject.layer = gameObject.layer;
		}
	}
}
