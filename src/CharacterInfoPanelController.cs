/*
 * Fills an info panel with the current creature's name and its element and fighting-class icons.
 * UpdateCharacterName reads all three values from CreaturesManager and passes them through the
 * setters, which look up icon paths in PartsManager and load the sprites from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoPanelController : MonoBehaviour
{
	public Text CharacterNameText;
	public Image ElementIconImage;
	public Image FightingClassIconImage;

	public void SetCharacterName(string name)
	{
		CharacterNameText.text = name;
	}

	public void SetElementIcon(ElementClass elementClass)
	{
		string iconPath = PartsManager.Instance.ElementList.GetElementIconPath(elementClass);
		// An empty icon path keeps whatever icon was shown before.
		if (iconPath.Length > 0)
		{
			ElementIconImage.sprite = Resources.Load<Sprite>(iconPath);
		}
	}

	public void SetFightingClassIcon(FightingClass fightingClass)
	{
		string iconPath = PartsManager.Instance.FightingClassList.GetFightingClassIconPath(fightingClass);
		if (iconPath.Length > 0)
		{
			FightingClassIconImage.sprite = Resources.Load<Sprite>(iconPath);
		}

	}

	public void UpdateCharacterName()
	{
		// The part ID stored in each slot is cast straight to the enum, so these IDs must match
		// the enum values.
		SetElementIcon((ElementClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.element));
		SetFightingClassIcon((FightingClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.characterclass));
		SetCharacterName(CreaturesManager.Instance.GetCurrentCreatureName());
	}
}
