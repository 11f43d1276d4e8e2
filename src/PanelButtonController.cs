/*
 * Holds the display state of one part-selection button: its id and name, icon sprite, locked tint,
 * selection highlight, rarity badge and new-item marker. Each setter changes the matching child
 * objects directly, and Selected and Unlocked read that state back. GetRaritySortInt turns the
 * stored rarity into a sort key so lists can put the rarest parts first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelButtonController : MonoBehaviour {
    public Image buttonImage;
    public GameObject BackgroundPanel;
    public GameObject SelectedPanel;
    private bool m_Unlocked = false;
    public GameObject EpicPanel;
    public GameObject MythicPanel;
    public GameObject RarePanel;
    public GameObject NewItemPanel;

	private int m_id;
	private string m_buttonName;
    private PartRarity m_Rarity;

	public bool Unlocked { get { return m_Unlocked; } }
	public int ID { get { return m_id; } }
	public string ButtonName { get { return m_buttonName; } }

	public void SetButtonID(int id, string name = "") {
        m_id = id;
        m_buttonName = name;
    }

    public void SetButtonImage(string image)
    {
        // An empty path hides the icon instead of loading one, and a failed load only logs a
        // warning.
        if (!string.IsNullOrEmpty(image))
        {
            buttonImage.enabled = true;
            buttonImage.sprite = Resources.Load<Sprite>(image);
            if(buttonImage.sprite == null)
                Debug.LogWarningFormat("Failed to load sprite from path '{0}'!", image);
        }
        else
        {
            buttonImage.enabled = false;
        }
    }

    public void SetUnlocked(bool unlocked)
    {
        // Locked parts are drawn as black silhouettes; only m_Unlocked feeds the Unlocked
        // property.
        buttonImage.color = unlocked ? Color.white : Color.black;
        m_Unlocked = unlocked;
    }

    public void SetSelected(bool selected)
    {
        // Unselected buttons get a half-transparent background.
        if (selected)
            BackgroundPanel.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        else
            BackgroundPanel.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);

        SelectedPanel.SetActive(selected);
    }

    public bool Selected
    {
        // Read from the panel's own active state, so it reflects the last SetSelected call.
        get { return SelectedPanel.activeSelf; }
    }

    public void SetPartRarity(PartRarity rarity)
    {
        m_Rarity = rarity;
        // At most one badge shows, and Common shows none.
        EpicPanel.SetActive(rarity == PartRarity.Epic);
        MythicPanel.SetActive(rarity == PartRarity.Ultimate);
        RarePanel.SetActive(rarity == PartRarity.Rare);
    }

    public void SetNewItem(bool newItem)
    {
        NewItemPanel.SetActive(newItem);
    }

    /// <summary>
    /// Gets the sort int for the part rarity, rarest first (ultimate rarity
    /// is shown to the end-user as 'Legendary').
    /// </summary>
    public int GetRaritySortInt()
    {
        int rarityIndex = 0;
        // Ultimate maps to 0, Epic 1, Rare 2 and Common 3; any other rarity keeps 0 and sorts with
        // Ultimate.
        switch (m_Rarity)
        {
            case PartRarity.Ultimate: rarityIndex = 0; break;
            case PartRarity.Epic: rarityIndex = 1; break;
            case PartRarity.Rare: rarityIndex = 2; break;
            case PartRarity.Common: rarityIndex = 3; break;
        }
        return rarityIndex;
    }
}
