/*
 * Runs the chest opening screen for the chest held in the static CurrentChest. The claim button
 * plays the chest holder's open animation and sound. When that animation ends,
 * OnOpenAnimationComplete unlocks a random special character for a platinum chest or a set of
 * parts for any other type, places the prizes in crystals, sends a ChestOpened analytics event and
 * shrinks the modal. Each crystal click handler plays that crystal's tap animation once.
 * OnCrystalOpenComplete counts reveals until every prize is shown, then enables the OK button for
 * non-platinum chests and changes the instruction text.
 */
using UnityEngine;
using System.Collections.Generic; 
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ChestPanelController : MonoBehaviour
{
    public Button ClaimButton, ClaimBigButton;
    public GameObject ChestHolder;
    public GameObject[] Crystals;
    public GameObject[] CrystalAnims;
    public GameObject ChestModal;
    public GameObject OKButton;
    public Text InstructionText;

    /// <summary>
    /// Must be set before this panel is enabled, because OnEnable reads its Type to pick the chest
    /// sprites.
    /// </summary>
    public static GameChest CurrentChest;
    public ChestController ChestController;

    [Range(0, 5.0f)]
    public float ChestOpenSoundDelay;

    /// <summary>
    /// Number of prize crystals shown, compared with m_numOpened to tell when all are revealed.
    /// </summary>
    int m_NumPrizes;
    /// <summary>
    /// Makes the unlock, the analytics event and the shrink happen only on the first call.
    /// </summary>
    bool m_AlreadyOpened;


    void OnEnable()
    {
        ChestController.SetChestType(CurrentChest.Type);
    }


    void Update()
    {
        CheckForCrystalTap();
    }

    void CheckForCrystalTap()
    {
	}

    public void OnClaimButtonClick()
    {
        AudioUIManager.Instance.ButtonClick();

        // Both claim buttons go inactive so the chest cannot be claimed again while it opens.
        ClaimButton.interactable = false;
        ClaimBigButton.interactable = false;

        ChestHolder.GetComponent<Animator>().Play("Open");

        AudioUIManager.Instance.PlaySound("ChestOpen", ChestOpenSoundDelay);

    }



    public void OnOpenAnimationComplete()
    {
        if (!m_AlreadyOpened)
        {
            m_AlreadyOpened = true;
            // A platinum chest gives one special character, shown in the Bardi crystal, instead of
            // parts, and marks the day's character chest as opened.
            if (CurrentChest.Type == GameChestType.Platinum)
            {
                SenseiType s = UnlocksManager.Instance.UnlockRandomSensei();

                Crystals[(int)SenseiCrystalType.Bardi].GetComponent<ItemUnlockCrystalController>().SetSensei(s);
                Crystals[(int)SenseiCrystalType.Bardi].GetComponent<ItemUnlockCrystalController>().SetPart(null);
                Crystals[(int)SenseiCrystalType.Bardi].GetComponent<Animator>().Play("EnterScene");
                Crystals[(int)SenseiCrystalType.Bardi].GetComponent<ItemUnlockCrystalController>().ActivateSparkles();

                GameManager.Instance.SetSenseiOpened();
                m_NumPrizes = 1;
            }
            else
            {
                List<Part> parts = CurrentChest.UnlockChest();
                // Chooses crystals so a smaller prize count stays centred: two parts use Star and
                // Bolt, three use Arrow, Drill and Key. Any other count, including zero or five,
                // uses the first five crystals in order. UnlockChest returns at most five parts,
                // so this array is large enough.
                GameObject[] centeredCrystals = new GameObject[5];
                switch (parts.Count)
                {
                    case 1:
                        centeredCrystals[0] = Crystals[(int)RegularCrystalType.Drill];
                        break;
                    case 2:
                        centeredCrystals[0] = Crystals[(int)RegularCrystalType.Star];
                        centeredCrystals[1] = Crystals[(int)RegularCrystalType.Bolt];
                        break;
                    case 3:
                        centeredCrystals[0] = Crystals[(int)RegularCrystalType.Arrow];
                        centeredCrystals[1] = Crystals[(int)RegularCrystalType.Drill];
                        centeredCrystals[2] = Crystals[(int)RegularCrystalType.Key];
                        break;
                    case 4:
                        centeredCrystals[0] = Crystals[(int)RegularCrystalType.Arrow];
                        centeredCrystals[1] = Crystals[(int)RegularCrystalType.Star];
                        centeredCrystals[2] = Crystals[(int)RegularCrystalType.Bolt];
                        centeredCrystals[3] = Crystals[(int)RegularCrystalType.Key];
                        break;
                    default:
                        {
                            for (int i = 0; i < 5; ++i)
                            {
                                centeredCrystals[i] = Crystals[i];
                            }
                        }
                        break;
                }
                for (int i = 0; i < parts.Count; ++i)
                {
                    Debug.Log("Part unlocked: " + parts[i]._name);
                    // Adds one per part, so from the field's starting value of 0 it ends equal to
                    // parts.Count.
                    m_NumPrizes++;
                    // SenseiType.invalid marks a part crystal as holding no character.
                    centeredCrystals[i].GetComponent<ItemUnlockCrystalController>().SetSensei(SenseiType.invalid);
                    centeredCrystals[i].GetComponent<ItemUnlockCrystalController>().SetPart(parts[i]);
                    centeredCrystals[i].GetComponent<Animator>().Play("EnterScene");
                    centeredCrystals[i].GetComponent<ItemUnlockCrystalController>().ActivateSparkles();
                }



            }

            string eventName = "ChestOpened";
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("userName", DWServices.Instance.Username);
            dict.Add("creatorName", PlayerInfo.Instance.CreatorName);
            dict.Add("chestType", CurrentChest.Type.ToString());
            // numberOfPrizes is 1 for a platinum chest and the part count for any other chest.
            dict.Add("numberOfPrizes", m_NumPrizes);

            Analytics.CustomEvent(eventName, dict);



        ChestModal.GetComponent<Animator>().Play("ChestShrinkAnimation");

        }
    }

    public void OnDoneButtonClick()
    {
        AudioUIManager.Instance.ButtonClick();

        // Loads ChestsScene, leaving this screen.
        WELRITECSceneManager.Instance.SwitchScene("ChestsScene");
    }

    int m_numOpened;
    /// <summary>
    /// Each call counts one more revealed crystal. When the count equals m_NumPrizes, for example
    /// on the third call for three parts, the finish text is set.
    /// </summary>
    public void OnCrystalOpenComplete()
    {
        Debug.LogWarning("NumOpened: " + m_numOpened);
        m_numOpened++;
        if (m_numOpened == m_NumPrizes)
        {
            // A platinum chest never turns on OKButton here.
            if (CurrentChest.Type != GameChestType.Platinum)
            {
                OKButton.SetActive(true);
            }
            InstructionText.text = LocalizationManager.GetText("Great work!");
        }
    }
    public void OnCrystal0Click()
    {
		// The same index selects both Crystals and CrystalAnims, so the two arrays must list
		// matching crystals in the same order.
		int i = 0;

		// Setting Opened makes later taps on this crystal do nothing.
		if (!Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened) 
		{
			CrystalAnims [i].GetComponent<CrystalAnimController> ().OnTap ();
			Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened = true;
		}
	}

	public void OnCrystal1Click()
	{
		int i = 1;

		if (!Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened) 
		{
			CrystalAnims [i].GetComponent<CrystalAnimController> ().OnTap ();
			Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened = true;
		}
	}

	public void OnCrystal2Click()
	{
		int i = 2;

		if (!Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened) 
		{
			CrystalAnims [i].GetComponent<CrystalAnimController> ().OnTap ();
			Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened = true;
		}
	}

	public void OnCrystal3Click()
	{
		int i = 3;

		if (!Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened) 
		{
			CrystalAnims [i].GetComponent<CrystalAnimController> ().OnTap ();
			Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened = true;
		}
	}

	public void OnCrystal4Click()
	{
		int i = 4;

		if (!Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened) 
		{
			CrystalAnims [i].GetComponent<CrystalAnimController> ().OnTap ();
			Crystals [i].GetComponent<ItemUnlockCrystalController> ().Opened = true;
		}
	}

}
