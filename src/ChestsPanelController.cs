/*
 * Fills three chest slots on enable: the first two with the current period's chests from
 * GameManager, and the right slot with a fresh Platinum chest. The two period chests give way to a
 * message once every regular part is unlocked, and the Platinum slot gives way to another message
 * once every sensei is unlocked.
 */
using UnityEngine;

public class ChestsPanelController : MonoBehaviour 
{
	public GameObject LeftChest;
	public GameObject MiddleChest;
	public GameObject RightChest;
	public GameObject AllPartsUnlockedText;
	public GameObject AllSenseisUnlockedText;

	void OnEnable() 
	{
		// Indices 0 and 1 are read directly, so the period must supply at least two chests. The
		// second argument to SetCurrentChest is the slot index.
		GameChest[] chests = GameManager.Instance.GetChestsForCurrentPeriod();
		LeftChest.GetComponent<TimedChest>().SetCurrentChest(chests[0], 0);
		MiddleChest.GetComponent<TimedChest>().SetCurrentChest(chests[1], 1);
		RightChest.GetComponent<TimedChest>().SetCurrentChest(new GameChest(GameChestType.Platinum), 2);

		if(UnlocksManager.Instance.CheckAllRegularPartsUnlocked())
		{
			AllPartsUnlockedText.SetActive(true);
			LeftChest.SetActive(false);
			MiddleChest.SetActive(false);
		}
		else
		{
			AllPartsUnlockedText.SetActive(false);
			LeftChest.SetActive(true);
			MiddleChest.SetActive(true);
		}

		if(UnlocksManager.Instance.CheckAllSenseisUnlocked())
		{
			AllSenseisUnlockedText.SetActive(true);
			RightChest.SetActive(false);
		}
		else
		{
			AllSenseisUnlockedText.SetActive(false);
			RightChest.SetActive(true);
		}
	}

	public void OnBackButtonClick()
	{
		AudioUIManager.Instance.BackClick();
		WELRITECSceneManager.Instance.SwitchScene("StartScene");
	}
}
