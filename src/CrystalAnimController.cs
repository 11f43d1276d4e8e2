/*
 * Plays the crystal's crack-open animation on tap, then hands completion first to the item reveal
 * and then to the chest panel.
 */
using UnityEngine;

public class CrystalAnimController : MonoBehaviour {

	public GameObject CrystalAnim;
	public ItemUnlockCrystalController ItemUnlock;
	public ChestPanelController ChestPanelController;
	
	public void OnTap()
	{
		AudioUIManager.Instance.ButtonClick();
		CrystalAnim.GetComponent<Animator>().Play("CrackOpen");
	}

	public void OnCrackOpenComplete()
	{
		ItemUnlock.OnCrackOpenComplete();
		ChestPanelController.OnCrystalOpenComplete();
	}
}
