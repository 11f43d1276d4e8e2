/*
 * Shows one part set in full screen with a detail card for the selected part. OnEnable reuses one
 * tile instance and grants the set's reward part when every part is unlocked. It then configures
 * the tile in full-screen mode and selects part 0. SetCurrentPart fills the card: icon, type text
 * (with a class icon for primary weapons), rarity text and gradient, name, stat line and rarity
 * background. The static CurrentPartSet, set by a grid tile before this panel opens, is the shared
 * input for both steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleSetPanelController : MonoBehaviour 
{

	

	//
	// Public
	//
	public Text TitleText;				// Right aligned text that says "Title Text" - not sure what this is
	public Text SelectedPartTypeText;   // Right aligned text that contains the name of the selected ImaginitePart's part type (e.g "helmet").
	public Text SelectedPartNameText;   // Left aligned text that contains the name of the selected part.
	public Text SelectedPartRarityText; // Right aligned text that contains the rarity type (e.g. "common")
	public Text SelectedPartStatsText;
	public Image SelectedPartIconImage;
	public Image SelectedPartBackgroundImage;
	public GameObject Panel;

	public GameObject ClassIcon;	// Holds the image of the class icon.



	private static string BUTTON_ICON_PATH = "UI/CareerProgression/ButtonIcons/ButtonIcons_Base";
	/// <summary>
	/// Null until a grid tile is clicked. While it is null, OnEnable skips setup and SetCurrentPart
	/// only logs an error.
	/// </summary>
	public static PartSet CurrentPartSet;
	
	//
	// Private
	//
	private GameObject m_SetTileInstance;

    // Use this for initialization
	void OnEnable()
	{
		// The tile is created once and reused across enables.
		if(m_SetTileInstance == null)
		{
			UnityEngine.Object prefab = Resources.Load("UI/Prefabs/pfPartSetTile");
			m_SetTileInstance = (GameObject) Instantiate(prefab);
		}
		if(CurrentPartSet != null)
		{
			// Unlock reward part if we haven't already:
			Part rewardPart = PartsManager.Instance.FindPartFromPartID(CurrentPartSet.RewardPartID);
			// Finishing a set unlocks its reward when the set is viewed. This runs before
			// SetPartSet so that the tile already shows the reward as unlocked.
			if (CurrentPartSet.AreAllPartsUnlocked() && !UnlocksManager.Instance.IsPartUnlocked(rewardPart))
			{
				// Unlock the part
				UnlocksManager.Instance.UnlockPart(rewardPart, false);
				GameToastManager.Instance.AddPartUnlockToast(rewardPart);
			}

			// Set the current viewed set:
			m_SetTileInstance.GetComponent<PartSetTileController>().SetPartSet(CurrentPartSet, true);
			m_SetTileInstance.transform.SetParent(Panel.transform, false);
			// Zero local position places the tile at Panel's origin.
			m_SetTileInstance.transform.localPosition = new Vector3(0, 0, 0);
		}
        SetCurrentPart(0); // Display the first part
    }

	// This function takes in an index (0 - 5) and changes the display to the corresponding
	// part. The index refers to the visual element in the UI (which part is currently selected).
	// The method will sets the update information to keep the display consistent with its descriptor.
	public void SetCurrentPart(int index)
	{
		if(CurrentPartSet == null)
		{
			Debug.LogError("CurrentPartSet is null");
			return;
		}
        // Index 5 picks the reward part; any other index must be below PartIDs.Count.
        Part part = PartsManager.Instance.FindPartFromPartID((index == 5) ? CurrentPartSet.RewardPartID : CurrentPartSet.PartIDs[index]);
		// A missing part logs an error and leaves the card showing the previous part.
		if(part == null)
		{
			Debug.LogError("Part is null");
			return;
		}
		SelectedPartIconImage.sprite = Resources.Load<Sprite> (part._iconGuiMaterial);
		// Locked parts show as a black silhouette.
		SelectedPartIconImage.color = UnlocksManager.Instance.IsPartUnlocked(part) ? Color.white : Color.black;
		SelectedPartTypeText.text = LocalizationManager.GetText(PartTypeDictionary.Instance[part._partType]);

		// Only primary weapons show a class: the type text gains ":" and the class name, and the
		// class icon is loaded by the class's icon key.
		if(part._partType == "eCPT_WeaponPrimary")
		{	
			// Show equip class icon:
			SelectedPartTypeText.text = LocalizationManager.GetText(SelectedPartTypeText.text) + ":" + ClassStringToNameDictionary.Instance[part._charClass];
			ClassIcon.SetActive(true);
			ClassIcon.GetComponent<Image>().sprite = Resources.Load<Sprite> (("Icons/FightingClass/ClassIcon_") + ClassIconDictionary.Instance[part._charClass]);
		}
		else
		{
			// No class icon:
			ClassIcon.SetActive(false);
		}

		SelectedPartRarityText.text = LocalizationManager.GetText(part.PartRarity.ToString()).ToUpper();
		SelectedPartNameText.text = LocalizationManager.GetText(part._name).ToUpper();
		Attributes attributes = part._attributes;

		switch(part.PartRarity)
		{
		case PartRarity.Common:
			SelectedPartRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.CommonRarity;
			break;
		case PartRarity.Epic:
			SelectedPartRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.EpicRarity;
			break;
		case PartRarity.Rare:
			SelectedPartRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.RareRarity;
			break;
		case PartRarity.Ultimate:
			SelectedPartRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.UltimateRarity;
			break;
		}

		string sb = string.Empty;

		// Builds the stat line from positive values only, comma-separated, in the order Armor,
		// Attack, Luck, Speed. For example, Armor 0, Attack 3, Luck 0, Speed 2 gives "+3 Attack,
		// +2 Speed". If every value is zero or less, the line stays empty.
		if(attributes.Armor > 0) { sb = "+" + attributes.Armor.ToString() + " " + LocalizationManager.GetText("Armor");   }
		if(attributes.Attack > 0) {if(sb.Length > 0) sb += ", "; sb += "+" + attributes.Attack.ToString() + " " + LocalizationManager.GetText("Attack");   }
		if(attributes.Luck > 0){ if(sb.Length > 0) sb += ", "; sb += "+" + attributes.Luck.ToString() + " " + LocalizationManager.GetText("Luck");       }
		if(attributes.Speed > 0){  if(sb.Length > 0) sb += ", "; sb += "+" + attributes.Speed.ToString() + " " + LocalizationManager.GetText("Speed");   }


		SelectedPartStatsText.text = sb;

		// Same rarity-to-base mapping as the tile's GetButtonBase, with Common mapped explicitly
		// to the "2" base.
		switch(part.PartRarity)
		{
		case PartRarity.Common:
			SelectedPartBackgroundImage.sprite = Resources.Load<Sprite>(BUTTON_ICON_PATH + "2");
			break;
		case PartRarity.Rare:
			SelectedPartBackgroundImage.sprite = Resources.Load<Sprite>(BUTTON_ICON_PATH + "Purple");
			break;
		case PartRarity.Epic:
			SelectedPartBackgroundImage.sprite = Resources.Load<Sprite>(BUTTON_ICON_PATH + "Green");
			break;
		case PartRarity.Ultimate:
			SelectedPartBackgroundImage.sprite = Resources.Load<Sprite>(BUTTON_ICON_PATH + "Yellow");
			break;
		}
	}

	
}
