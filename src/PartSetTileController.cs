/*
 * Draws one part-set tile: the set's artwork and name, up to five part icons and a reward icon,
 * each on a rarity-coloured base and blacked out while locked. SetPartSet loads everything and
 * then calls UpdateState, which other panels call again to refresh the lock colours. The same
 * prefab serves two roles. As a small grid tile, its main button opens the set. As the full-screen
 * tile in the single-set panel, its part buttons are live and forward the chosen index there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartSetTileController : MonoBehaviour 
{
	public delegate void OnSetComplete();

	//
	// Private
	//
	public Image SetImage;
	public Text SetNameText;

	private PartSet m_Set;
	private static string BUTTON_BASE_PATH = "UI/CareerProgression/ButtonIcons/ButtonIcons_Base";
	private static string SPRITE_BASE_PATH = "UI/CareerProgression/SetImages/SetImage_";
	
	//
	// Public
	//
	public Image[] PartImages;
	public Image[] ButtonBases;
	public GameObject[] PartHolders;
	public Image UnlockPartImage;
	public Image UnlockButtonBase;
	public GameObject UnlockPartHolder;
	public GameObject MainButton;
	public Button[] PartButtons;
	public GameObject RewardButton;
	/// <summary>
	/// True on the single-set panel, where it enables the part and reward buttons and hides
	/// MainButton.
	/// </summary>
	private bool m_FullScreen;

	public void SetPartSet(PartSet set, bool fullScreen = false)
	{
		m_Set = set;
		SetNameText.text = LocalizationManager.GetText(set.Type).ToUpper();
		m_FullScreen = fullScreen;


		// Builds the art name from the set type by joining every word but the last without spaces.
		// For example, "Fire Dragon Set" gives "FireDragon" and loads SetImage_FireDragon. A
		// one-word type gives an empty name.
		string rawSetImageString = m_Set.Type; 
		string[] seperatedByWords = rawSetImageString.Split(" ".ToCharArray()); 
		rawSetImageString = string.Empty;
		for (int i = 0; i < seperatedByWords.Length - 1; i++) 
		{ 
			rawSetImageString += seperatedByWords[i]; 
		} 

		Sprite setImageSprite = Resources.Load<Sprite>(SPRITE_BASE_PATH + rawSetImageString); 

		if(setImageSprite != null)
			SetImage.sprite = setImageSprite;
		else
			Debug.LogError("Could not load Set Image for " + rawSetImageString + ".");

		// Icons fill the holders from index 0, so PartHolders, ButtonBases and PartImages need at
		// least Parts.Count entries.
		for(int i = 0; i < m_Set.Parts.Count; i++)
		{
			Part part = m_Set.Parts[i];
			Sprite overlayImage = Resources.Load<Sprite>(part._iconGuiMaterial);
			PartHolders[i].SetActive(true);
			ButtonBases[i].sprite = GetButtonBase(part);
			PartImages[i].sprite = overlayImage;
		}

		// Hides the trailing 5 - Parts.Count holders, counting down from index 4. With 4 parts, i
		// starts at 4 and stops at 3, hiding only holder 4; with 5 parts, none are hidden.
		for(int i = 4; i > 4 - (5 - m_Set.Parts.Count); i--) // 4 parts per set + 1 reward unlock = 5 part holders, also there are 3 sets with 4 parts
		{
			PartHolders[i].SetActive(false);
		}

		UnlockPartImage.sprite = Resources.Load<Sprite>(set.RewardPart._iconGuiMaterial);
		UpdateState();
	}

	/// <summary>
	/// Re-reads unlock state: each part icon is white when unlocked and black when locked, and the
	/// buttons are interactable only in full-screen mode. It loops over PartIDs.Count, so PartIDs
	/// is expected to line up with the Parts drawn by SetPartSet.
	/// </summary>
	public void UpdateState()
	{

		int count = m_Set.PartIDs.Count;
		for(int i = 0; i < count; i++)
		{
			PartButtons[i].interactable = m_FullScreen;
			PartImages[i].color = Color.white;

			if(UnlocksManager.Instance.IsPartUnlocked(m_Set.PartIDs[i]))
			{
				PartImages[i].color = Color.white;
			}
			else
			{
				PartImages[i].color = Color.black;
			}
		}
		if(UnlocksManager.Instance.IsPartUnlocked(m_Set.RewardPartID))
			UnlockPartImage.color = Color.white;
		else
			UnlockPartImage.color = Color.black;

		RewardButton.GetComponent<Button>().interactable = m_FullScreen;
		UnlockButtonBase.sprite = GetButtonBase(m_Set.RewardPart);
		MainButton.SetActive(!m_FullScreen);
	}

	/// <summary>
	/// Maps rarity to a base sprite: Rare to Purple, Ultimate to Yellow, Epic to Green, and any
	/// other rarity to the "2" base. A null part logs an error and yields null.
	/// </summary>
	private Sprite GetButtonBase(Part part)
	{
		if(part == null)
		{
			Debug.LogError("Could not find part.");
		}
		else
		{
			switch(part.PartRarity)
			{
			case PartRarity.Rare:
				return Resources.Load<Sprite>(BUTTON_BASE_PATH + "Purple");
			case PartRarity.Ultimate:
				return Resources.Load<Sprite>(BUTTON_BASE_PATH + "Yellow");
			case PartRarity.Epic:
				return Resources.Load<Sprite>(BUTTON_BASE_PATH + "Green");
			default:
				return Resources.Load<Sprite>(BUTTON_BASE_PATH + "2");
			}
		}
		return null;
	}	

	/// <summary>
	/// The static CurrentPartSet must be set before the panel switch, because enabling
	/// SingleSetPanel reads it. This relies on a scene object named CollectionSetsSceneController.
	/// </summary>
	public void OnMainClick()
	{
		SingleSetPanelController.CurrentPartSet = m_Set;
		GameObject.Find("CollectionSetsSceneController").GetComponent<CollectionSetsSceneController>().OnSetTileClick();
	}

	/// <summary>
	/// Each icon handler passes its holder index to the single-set panel, where index 5 selects the
	/// reward part.
	/// </summary>
	public void OnIconZeroClick()
	{
		AudioUIManager.Instance.ButtonClick();
		GameObject.Find("SingleSetPanel").GetComponent<SingleSetPanelController>().SetCurrentPart(0);
	}

	public void OnIconOneClick()
	{
		AudioUIManager.Instance.ButtonClick();
		GameObject.Find("SingleSetPanel").GetComponent<SingleSetPanelController>().SetCurrentPart(1);
	}

	public void OnIconTwoClick()
	{
		AudioUIManager.Instance.ButtonClick();
		GameObject.Find("SingleSetPanel").GetComponent<SingleSetPanelController>().SetCurrentPart(2);
	}

	public void OnIconThreeClick()
	{
		AudioUIManager.Instance.ButtonClick();
		GameObject.Find("SingleSetPanel").GetComponent<SingleSetPanelController>().SetCurrentPart(3);
	}

	public void OnIconFourClick()
	{
		AudioUIManager.Instance.ButtonClick();
		GameObject.Find("SingleSetPanel").GetComponent<SingleSetPanelController>().SetCurrentPart(4);
	}

	public void OnIconFiveClick()
	{
		AudioUIManager.Instance.ButtonClick();
		GameObject.Find("SingleSetPanel").GetComponent<SingleSetPanelController>().SetCurrentPart(5);
	}
}
