/*
 * Builds and walks a tree of menu pages for the character designer. Each MenuPage holds a
 * localized title, the panel it shows, an optional parts list and slot, and a link to its parent,
 * so going back follows Parent while ChildList holds the pages added under it. AddChildPage is
 * where sub-pages are made: it sets Parent and appends to ChildList. AddPartsPage builds on it to
 * make one page per part type, or returns null when the part has nothing to list. SetActive shows
 * or hides the page's panel and, for part pages, tells the creature's behaviour to look at or away
 * from that slot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single node in the menu navigation tree.
/// Each page has panel object and an optinal parent, which takes it back one
/// "level" in the tree structure.
/// Each page can provide a single "undo" action and update the title bar 
/// text (TitleText) to give the user an indication of where in the hierarchy of
/// menu's they are.
/// </summary>
public class MenuPage
{
    public string TitleText;
    public string SearchName;
    public MenuPage Parent;
    public List<MenuPage> ChildList;
    public PartsList PartsList;
    public GameObject MenuPanelObject;
	public string MenuIconImage;
    public List<CYOSPartSlot> RandomizableParts;
    public bool DisableOrientationChange;

    public MenuPage(string title, GameObject menuPanelObject, bool showStatsPanel = true, bool showNamePanel = true)
    {
        this.Parent = null;
        // The title key is localized for display, while SearchName keeps the raw key exactly as
        // passed in.
        this.TitleText = LocalizationManager.GetText(title);
        this.SearchName = title;
        this.PartsList = null;
        // invalid marks a page with no part slot; SetActive then skips the look-at request.
        this.PartSlot = CYOSPartSlot.invalid;
        this.ChildList = new List<MenuPage>();
        this.MenuPanelObject = menuPanelObject;
        this.MenuIconImage = string.Empty;
        this.ShowStatsPanel = showStatsPanel;
        this.ShowNamePanel = showNamePanel;
        this.CheckNewItem = null;
        this.RandomizableParts = null;
        this.DisableOrientationChange = false;
    }

    public CYOSPartSlot PartSlot { get; set; }
    public bool ShowStatsPanel { get; set; }
    public bool ShowNamePanel { get; set; }
    public System.Func<bool> CheckNewItem { get; set; }

    /// <summary>
    /// Make a sub-page for this menu page.
    /// </summary>
    /// <param name="title">The title to display while on this sub page</param>
    /// <param name="menuPanelObject">The panel to show by default on this menu</param>
    /// <param name="checkNewItem">Check if the page has a new item to see</param>
    /// <returns>The new sub page</returns>
    public MenuPage AddChildPage(string title, GameObject menuPanelObject, System.Func<bool> checkNewItem = null, string menuIconImage = "", CYOSPartSlot slot = CYOSPartSlot.invalid, bool showStatsPanel = true, bool showNamePanel = true, List<CYOSPartSlot> randomizableParts = null)
    {
        MenuPage newMenu = new MenuPage(title, menuPanelObject, showStatsPanel, showNamePanel);
        newMenu.Parent = this;
		newMenu.MenuIconImage = menuIconImage;
        newMenu.CheckNewItem = checkNewItem;
        newMenu.PartSlot = slot;
        newMenu.RandomizableParts = randomizableParts;

        // Appending here is what makes the child reachable from this page; the child itself only
        // stores the Parent link.
        ChildList.Add(newMenu);

        return newMenu;
    }

    public MenuPage AddPartsPage(GameObject menuPanelObject, IPartFactory part, CYOSPartSlot slot, string iconPath = "")
    {
        // Parts with no model or no list yield no page, so callers must handle a null return.
        if((part == null) || (part.PartModel == null) || (part.PartModel.PartsList == null))
            return null;

        // A torso slot gets no page for the Thrown fighting class.
        if((slot == CYOSPartSlot.torso) && (part.PartModel.FightingClass == FightingClass.Thrown))
            return null;

        // The title comes from the slot description table indexed by the part's type, with two
        // fixed overrides: eye material reads EYES, and legs on a Blades part read TASSET.
        string partName = CYOSPartSlotReverseLookup.CYOSPartSlot_Description[(int)part.PartModel.PartType];
        if (part.PartModel.PartType == CYOSPartSlot.eyematerial)
            partName = "EYES";
        else if (part.PartModel.PartType == CYOSPartSlot.legs && part.PartModel.FightingClass == FightingClass.Blades)
            partName = "TASSET";

        string partName2 = part.PartModel.PartsListFile;

        // The predicate captures the list file name and, on each call, asks PartsManager, together
        // with the unlocks manager, whether that list has a new part.
        System.Func<bool> isNewPredicate = delegate { return PartsManager.Instance.CheckForNewPart(partName2, UnlocksManager.Instance); };

        MenuPage slotPage = null;
        if(string.IsNullOrEmpty(iconPath))
            slotPage = AddChildPage(partName, menuPanelObject, isNewPredicate, CYOSSceneController.FormatIconPath(partName), slot);
        else
            slotPage = AddChildPage(partName, menuPanelObject, isNewPredicate, iconPath);
        // These are set after creation because the custom-icon branch does not pass the slot, and
        // to replace AddChildPage's defaults with stats shown and name hidden.
        slotPage.PartSlot = slot;
        slotPage.PartsList = part.PartModel.PartsList;
        slotPage.ShowStatsPanel = true;
        slotPage.ShowNamePanel = false;

        return slotPage;
    }

    public void SetActive(bool active)
    {
        MenuPanelObject.SetActive(active);
        if(PartSlot != CYOSPartSlot.invalid)
            CreaturesManager.Instance.Behaviour.RequestLookAt(PartSlot, active);
    }
}
