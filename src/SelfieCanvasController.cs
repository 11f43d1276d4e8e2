/*
 * Fills the selfie overlay with the current creature's name and its element and fighting-class
 * icons, reading them from CreaturesManager each time the canvas is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * This is simply a controller class for the selfie canvas
 * so that you can slightly customize across 1, or 1,000 prefabs.
 */
public class SelfieCanvasController : MonoBehaviour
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
        // An empty icon path leaves the current sprite; the class icon setter does the same.
        if (iconPath.Length > 0)
            ElementIconImage.sprite = Resources.Load<Sprite>(iconPath);
    }

    public void SetFightingClassIcon(FightingClass fightingClass)
    {
        string iconPath = PartsManager.Instance.FightingClassList.GetFightingClassIconPath(fightingClass);
        if (iconPath.Length > 0)
            FightingClassIconImage.sprite = Resources.Load<Sprite>(iconPath);
    }

    public void UpdateStats()
    {
        SetCharacterName(CreaturesManager.Instance.GetCurrentCreatureName());
        // The part IDs stored in the element and class slots are cast straight to their enums.
        SetElementIcon((ElementClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.element));
        SetFightingClassIcon((FightingClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.characterclass));
    }

    void OnEnable()
    {
        UpdateStats();
    }
}
