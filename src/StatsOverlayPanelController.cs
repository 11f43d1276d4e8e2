/*
 * Shows the creature's attack, armor, speed and luck as rich text, optionally with the change a
 * part swap would cause. UpdateStats starts from the default stats of the current fighting class
 * and adds the attributes of every equipped part. In the slot whose equipped ID equals a positive
 * newPartID, it adds the previous part's attributes instead and records new minus previous as the
 * modifier. The totals and modifiers then pass through the Set methods, which format each one with
 * getStatText.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StatsOverlayPanelController : MonoBehaviour 
{
	public Text AttackStatsText;
	public Text ArmorStatsText;
	public Text SpeedStatsText;
	public Text LuckStatsText;
	
	#region Methods
	/// <summary>
	/// Writes the base value in yellow followed by a space, then, for a non-zero modifier, the
	/// signed magnitude in green or red. Stat 12 with modifier -3 gives
	/// "&lt;color=#ECE400&gt;12&lt;/color&gt; &lt;color=#FF0000&gt;-3&lt;/color&gt;"; with modifier
	/// 0, only the yellow part and the trailing space remain.
	/// </summary>
	private string getStatText (int stat, int modifier = 0)
	{
		// Set base stat text.
		string text = string.Format ("<color={0}>{1}</color> ", "#ECE400", stat);
		
		// format modifier texts
		if (modifier != 0) {
			// Only non-zero modifiers reach these <= 0 tests, so they act as a negative check.
			// Mathf.Abs removes the sign because the sign is written out separately.
			text += string.Format ("<color={0}>{1}{2}</color>", 
				(modifier <= 0) ? "#FF0000" : "#00FF00",
				(modifier <= 0) ? "-" : "+", Mathf.Abs (modifier));
		}

		return text;
	}

	public void SetAttackStat (int attack, int modifier = 0)
	{
		AttackStatsText.text = getStatText (attack, modifier);
	}

	public void SetArmorStat (int armor, int modifier = 0)
	{
		ArmorStatsText.text = getStatText (armor, modifier);
	}

	public void SetSpeedStat (int speed, int modifier = 0)
	{
		SpeedStatsText.text = getStatText (speed, modifier);
	}

	public void SetLuckStat (int luck, int modifier = 0)
	{
		LuckStatsText.text = getStatText (luck, modifier);
	}

	
	/// <summary>
	/// Both IDs default to -1, which fails the newPartID &gt; 0 test, so a call without them shows
	/// plain totals with zero modifiers.
	/// </summary>
	public void UpdateStats (CharacterModel characterModel, int newPartID = -1, int previousPartID = -1)
    {
		// Get the stats of the default character, in this case the character class.
		FightingClass charClass = (FightingClass) CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.characterclass);
		Attributes currentCharacterAttributes = new Attributes ();
		currentCharacterAttributes.eCA_CyosArmor = PartsManager.GetDefaultCharacterStat (charClass, "eCA_CyosArmor");
		currentCharacterAttributes.eCA_CyosAttack = PartsManager.GetDefaultCharacterStat (charClass, "eCA_CyosAttack");
		currentCharacterAttributes.eCA_CyosSpeed = PartsManager.GetDefaultCharacterStat (charClass, "eCA_CyosSpeed");
		currentCharacterAttributes.eCA_CyosLuck = PartsManager.GetDefaultCharacterStat (charClass, "eCA_CyosLuck");

		// Set the modifiers to zero since we are calculating a general increase/decrease of base stat.
		Attributes currentCharacterModifierAttributes = new Attributes ();
		currentCharacterModifierAttributes.eCA_CyosArmor = 0;
		currentCharacterModifierAttributes.eCA_CyosAttack = 0;
		currentCharacterModifierAttributes.eCA_CyosLuck = 0;
		currentCharacterModifierAttributes.eCA_CyosSpeed = 0;

		// Now go through the rest of the equipped parts to see how they affect the default stats.
        foreach (KeyValuePair<CYOSPartSlot, PartModel> slot in characterModel.PartsInfo) {
            CYOSPartSlot partSlot = slot.Key;
            string partSlotListFile = slot.Value.PartsListFile;

			// Entries keyed as the invalid slot are left out of the totals.
			if (partSlot == CYOSPartSlot.invalid) {
                continue;
            }

			int equippedPartID = CreaturesManager.Instance.GetPartIDFromCurrentCreature (partSlot);
			// Slots whose equipped ID is the unknown marker add nothing. The swap branch runs only
			// when the new part is already equipped, and the base total is built as if the
			// previous part were still in place.
			if (equippedPartID != CYOSDefaultPartValues.PART_ID_UNKNOWN) {
				// Check if the newPart is the part already equipped.
				if (equippedPartID == newPartID && newPartID > 0) {
					// This means we are doing a change to a different part, and need to check stat modifiers.
					Attributes previousPartAttributes = new Attributes();
					PartsManager.Instance.GetPartAttributes(partSlotListFile, previousPartID, previousPartAttributes);

					Attributes newPartAttributes = new Attributes();
					PartsManager.Instance.GetPartAttributes(partSlotListFile, newPartID, newPartAttributes);

					// Modifiers are assigned rather than summed, so only the last slot that
					// matches newPartID sets them. Example: previous attack 3 and new attack 5 add
					// 3 to the base and give a +2 modifier.
					currentCharacterModifierAttributes.eCA_CyosArmor = newPartAttributes.Armor - previousPartAttributes.Armor;
					currentCharacterModifierAttributes.eCA_CyosAttack = newPartAttributes.Attack - previousPartAttributes.Attack;
					currentCharacterModifierAttributes.eCA_CyosLuck = newPartAttributes.Luck - previousPartAttributes.Luck;
					currentCharacterModifierAttributes.eCA_CyosSpeed = newPartAttributes.Speed - previousPartAttributes.Speed;

					currentCharacterAttributes.eCA_CyosArmor += previousPartAttributes.Armor;
					currentCharacterAttributes.eCA_CyosAttack += previousPartAttributes.Attack;
					currentCharacterAttributes.eCA_CyosLuck += previousPartAttributes.Luck;
					currentCharacterAttributes.eCA_CyosSpeed += previousPartAttributes.Speed;
				} else {
					Attributes equippedPartAttributes = new Attributes ();
					PartsManager.Instance.GetPartAttributes (partSlotListFile, equippedPartID, equippedPartAttributes);

					currentCharacterAttributes.eCA_CyosArmor += equippedPartAttributes.Armor;
					currentCharacterAttributes.eCA_CyosAttack += equippedPartAttributes.Attack;
					currentCharacterAttributes.eCA_CyosLuck += equippedPartAttributes.Luck;
					currentCharacterAttributes.eCA_CyosSpeed += equippedPartAttributes.Speed;
				}
			}
        }

		SetAttackStat (currentCharacterAttributes.Attack, currentCharacterModifierAttributes.Attack);
		SetArmorStat (currentCharacterAttributes.Armor, currentCharacterModifierAttributes.Armor);
		SetSpeedStat (currentCharacterAttributes.Speed, currentCharacterModifierAttributes.Speed);
		SetLuckStat (currentCharacterAttributes.Luck, currentCharacterModifierAttributes.Luck);
	}
	#endregion
}
