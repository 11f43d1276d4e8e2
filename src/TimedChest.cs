/*
 * Drives one chest slot on a chest panel. The slot holds either the platinum chest, tied to
 * trainer periods, or a part chest taken from the current period's list by slot index. Each frame
 * it re-checks the chest when a new period begins and refreshes the countdown text. An openable
 * chest glows and shows its open button. A closed one is blacked out and shows the timer. A click
 * stores the chest for the opening scene and switches to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimedChest : MonoBehaviour 
{
	/// <summary>
	/// Static, so one click on any chest disables the buttons of every TimedChest until one is
	/// enabled again.
	/// </summary>
	private static bool BUTTON_CLICKED = false;
	/// <summary>
	/// Both {0} placeholders take the chest type name, e.g. Platinum gives
	/// ".../Platinum/TreasureChestPlatinum_Full".
	/// </summary>
	private static string CHEST_SPRITE_PATH = "UI/CareerProgression/TreasureChest/{0}/TreasureChest{0}_Full";

	public GameObject ChestHolder;
	public Image ChestImage;
	public Image GlowImage;
	public Image TimerBackgroundImage;
	public Button OpenButton;
	public Button ImageButton;
	public Text AvailableText;
	public Text OpenButtonText;
	public Text TimerText;
	public Text TimerPrefixText;

	public GameObject TimerObject;
	public GameObject OpenButtonObject;

	GameChest CurrentChest;
	bool m_GlowOn;
	int m_Slot;
	bool m_Openable;

	void OnEnable()
	{
		// Each chest gets its own random animator speed between 0.15 and 0.3, so chests on screen
		// move at different rates.
		ChestImage.GetComponent<Animator>().speed = Random.Range(0.15f, 0.3f);
		GlowImage.GetComponent<Animator>().speed = Random.Range(0.15f, 0.3f);
		BUTTON_CLICKED = false;
		OpenButton.interactable = true;
		ImageButton.interactable = true;
	}
	
	/// <summary>
	/// The slot indexes into the current period's chest list when the chest is rebuilt as a part
	/// chest.
	/// </summary>
	public void SetCurrentChest(GameChest chest, int slot)
	{
		m_Slot = slot;
		CurrentChest = chest;
		if(CurrentChest.Type == GameChestType.Platinum)
		{
			setPlatinumChest();
		}
		else
		{
			setPartChest();
		}
	}

	void Update()
	{
		if (BUTTON_CLICKED)
		{
			OpenButton.interactable = false;
			ImageButton.interactable = false;
		}

		// For a platinum chest, the chest is rebuilt each frame while the new-trainer-period flag
		// is set. Otherwise it is rebuilt while the new-chest-period flag is set.
		if(CurrentChest.Type == GameChestType.Platinum)
		{
			if (GameManager.Instance.IsNewSenseiPeriod)
				setPlatinumChest();
		} 
        else if (GameManager.Instance.IsNewChestPeriod) 
		{
			setPartChest();
		}

		if(CurrentChest.Type == GameChestType.Platinum)
		{
            TimerText.text = GameManager.Instance.GetNextSenseiUnlockTime();
		}
		else
		{
            TimerText.text = GameManager.Instance.GetNextPartUnlockTime();
		}
	}

	void setPlatinumChest()
	{
		CurrentChest = new GameChest(GameChestType.Platinum);
        if(!UnlocksManager.Instance.CheckAllSenseisUnlocked() && !CurrentChest.Opened)
		{
			EnableChest();
		}
		else
		{
			DisableChest();
		}
	}

	void setPartChest()
	{
		// Throws if m_Slot is outside the current period's chest list.
		CurrentChest = GameManager.Instance.GetChestsForCurrentPeriod()[m_Slot];
        if (!UnlocksManager.Instance.CheckAllRegularPartsUnlocked() && !CurrentChest.Opened)
		{
			EnableChest();
		}
		else
		{
			DisableChest();
		}
	}

	void EnableChest()
	{
		ChestImage.sprite  = Resources.Load<Sprite>(string.Format(CHEST_SPRITE_PATH,CurrentChest.Type.ToString()));
		// The flag keeps repeated Enable calls from restarting the glow animation every frame
		// during a new period.
		if(!m_GlowOn)
		{
			m_GlowOn = true;	
			GlowImage.GetComponent<Animator>().SetTime(0.0f);	
			GlowImage.GetComponent<Animator>().Play("Glow");
		}
		OpenButtonObject.SetActive(true);
		TimerObject.SetActive(false);
		ChestImage.color = Color.white;
		m_Openable = true;
	}

	void DisableChest()
	{
		if (m_GlowOn)
		{
			m_GlowOn = false;
			GlowImage.GetComponent<Animator>().SetTime(0.0f);
			GlowImage.GetComponent<Animator>().Stop();
		}
		OpenButtonObject.SetActive(false);
		TimerObject.SetActive(true);
		ChestImage.color = Color.black;
		m_Openable = false;
	}

	public void OnOpenButtonClick()
	{
		// Both checks must pass: no chest has been clicked since the last OnEnable, and this chest
		// is currently openable.
		if (!BUTTON_CLICKED && m_Openable)
		{
			BUTTON_CLICKED = true;
			AudioUIManager.Instance.ButtonClick();
			ChestPanelController.CurrentChest = CurrentChest;
			WELRITECSceneManager.Instance.SwitchScene("ChestOpeningScene");
		}
	}
}
