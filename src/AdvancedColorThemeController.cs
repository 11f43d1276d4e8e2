/*
 * Drives a two-step recolouring screen: a list of theme selectors, one per colour group, and a
 * single palette panel for fine-tuning one group. OnEnable builds the selectors from the creature
 * manager's colour groups, and OnDisable destroys them. Clicking a selector's icon hides the list,
 * opens the palette for that group and moves m_SceneState to SelectingColor. The Done, Cancel and
 * Random buttons branch on that state. Both the selectors and the palette report changes through
 * setColorThemeToSingleGroup, which writes the colours into the current creature and records the
 * theme on the group's parent slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvancedColorThemeController : MonoBehaviour {
    public GameObject Palette;
    public GameObject ColorThemeSelectorPrefab;

    public bool             AdvancedSelectionMode;
    public GameObject       ThemeSelectorGroup;
    public GameObject       ThemeSelectorContentPanel;

    private ColorGroup      m_CurrentColorGroup;


    /// <summary>
    /// Two screen states. Because fields start at zero, m_SceneState begins as SelectingTheme.
    /// </summary>
    enum SceneState
    {
        SelectingTheme,
        SelectingColor,
    }

    private SceneState m_SceneState;

    /// <summary>
    /// The colour groups chosen on the last build, in display order. A group only gets a selector
    /// object if its part is equipped and modifiable.
    /// </summary>
    List<ColorGroup> theme_selector_slots = new List<ColorGroup>();

	/// <summary>
	/// The palette is populated once here. Its theme callback is set again in OnThemeIconClick each
	/// time it is opened.
	/// </summary>
	void Start () {
        Palette.GetComponent<ColorPalette>().Populate();
        Palette.GetComponent<ColorPalette>().SetThemeChangedCallback(setColorThemeToSingleGroup);
	}

    /// <summary>
    /// The selector GameObjects this controller created. clearSelectorList destroys every one of
    /// them, and findColorThemeSelector searches only these.
    /// </summary>
    private List<GameObject> colorSelectorList = new List<GameObject>();

    /// <summary>
    /// The selectors are rebuilt on every enable, so they reflect the creature's current parts and
    /// colours.
    /// </summary>
    void OnEnable()
    {
        refreshColorSelectorList();
    }

    /// <summary>
    /// Adds to colorSelectorList without clearing it first, so call it through
    /// refreshColorSelectorList to avoid duplicate selectors.
    /// </summary>
    void buildSelectorList()
    {
        theme_selector_slots.Clear();
        // Advanced mode lists each body and gear group separately. Simple mode offers only the
        // whole-body MainColors group. In both modes the eye group is added only when
        // CanHeadEyeColorBeModified allows it.
        if (AdvancedSelectionMode)
        {
            theme_selector_slots.Add(CreaturesManager.Instance.HeadColors);
            if (CreaturesManager.Instance.CanHeadEyeColorBeModified())
            {
                theme_selector_slots.Add(CreaturesManager.Instance.EyeColors);
            }

            theme_selector_slots.Add(CreaturesManager.Instance.EarColors);
            theme_selector_slots.Add(CreaturesManager.Instance.TorsoColors);
            theme_selector_slots.Add(CreaturesManager.Instance.ArmColors);
            theme_selector_slots.Add(CreaturesManager.Instance.LegsColors);
            theme_selector_slots.Add(CreaturesManager.Instance.TailColors);

            theme_selector_slots.Add(CreaturesManager.Instance.HeadGearColors);
            theme_selector_slots.Add(CreaturesManager.Instance.ShoulderGuardsColors);
            theme_selector_slots.Add(CreaturesManager.Instance.ArmGuardsColors);
            theme_selector_slots.Add(CreaturesManager.Instance.LegGuardsColors);
            theme_selector_slots.Add(CreaturesManager.Instance.BackpackColors);
        }
        else
        {
            theme_selector_slots.Add(CreaturesManager.Instance.MainColors);
            if (CreaturesManager.Instance.CanHeadEyeColorBeModified())
            {
                theme_selector_slots.Add(CreaturesManager.Instance.EyeColors);
            }
        }


        // Groups whose parent slot is not equipped, or cannot be recoloured, are skipped and get
        // no selector.
        foreach (var colorGroup in theme_selector_slots)
        {
            if (CreaturesManager.Instance.IsPartSlotEquipped(colorGroup.ParentPartSlot) &&
                CreaturesManager.Instance.CanPartColorBeModified(colorGroup.ParentPartSlot))
            {
                GameObject newThemeSelector = (GameObject)Instantiate(ColorThemeSelectorPrefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the content panel.
                newThemeSelector.transform.SetParent(ThemeSelectorContentPanel.transform, false);
                colorSelectorList.Add(newThemeSelector);

                var themeSelectorComponent = newThemeSelector.GetComponent<ColorThemeSelector>();
                themeSelectorComponent.SetColorGroup(colorGroup);
                themeSelectorComponent.SetButtonClickCallback(OnThemeIconClick);
                // The selector reports value changes through the same handler as the palette, so
                // either route writes colours to the creature the same way.
                themeSelectorComponent.SetValueChangedBallback(setColorThemeToSingleGroup);
                string colorNameString = colorGroup.Name;
                // For the legs group, when the current recipe's Class is 8, the localisation key
                // "Tasset" is used instead of the group's name.
                if (colorGroup.ParentPartSlot == CYOSPartSlot.legs && CreaturesManager.Instance.GetCurrentCreatureRecipe().Class == 8)
                {
                    colorNameString = "Tasset";
                }

                themeSelectorComponent.SetTitleText(LocalizationManager.GetText(colorNameString));

                // GetCurrentColorThemeFromColorGroup fills themeIndex through ref, and the
                // selector receives both the theme and that index.
                int themeIndex = 0;
                var theme = CreaturesManager.Instance.GetCurrentColorThemeFromColorGroup(colorGroup, ref themeIndex);

                themeSelectorComponent.SetTheme(theme, themeIndex, true);
            }
        }
    }

    /// <summary>
    /// Returns the first selector whose ColorGroup is the same reference as colorGroup, or null if
    /// none matches.
    /// </summary>
    ColorThemeSelector findColorThemeSelector(ColorGroup colorGroup)
    {
        ColorThemeSelector foundColorThemeSelector = null;
        foreach (GameObject gobj in colorSelectorList)
        {
            ColorThemeSelector colorThemeSelector = gobj.GetComponent<ColorThemeSelector>();
            if (colorThemeSelector.ColorGroup == colorGroup)
            {
                foundColorThemeSelector = colorThemeSelector;
                break;
            }
        }
        return foundColorThemeSelector;
    }

    /// <summary>
    /// Destroying the selectors here pairs with the rebuild in OnEnable.
    /// </summary>
    void OnDisable()
    {
        clearSelectorList();
    }

    void clearSelectorList()
    {
        foreach (GameObject gobj in colorSelectorList)
        {
            Destroy(gobj);
        }
        colorSelectorList.Clear();
    }

    /// <summary>
    /// Clears before building so colorSelectorList only holds the new selectors.
    /// </summary>
    void refreshColorSelectorList()
    {
        clearSelectorList();
        buildSelectorList();
    }

    /// <summary>
    /// In theme state, Done saves and leaves the screen. In colour state it returns to the theme
    /// list, saves, and re-reads the group's theme from the creature. That re-read lets the
    /// selector show what the palette actually applied.
    /// </summary>
    public void OnDoneButtonClick()
    {
        switch (m_SceneState)
        {
            case SceneState.SelectingTheme:     // Go back to CYOS
                CreaturesManager.Instance.SaveCurrentCreature();
                GameObject.Find("CYOSSceneController").GetComponent<CYOSSceneController>().GoBack();
                break;
            case SceneState.SelectingColor:             // Back to theme selection
                AudioUIManager.Instance.ButtonClick();
                Palette.SetActive(false);

                ThemeSelectorGroup.SetActive(true);
                int themeIndex = 0;
                // m_CurrentColorGroup was set by OnThemeIconClick when the palette was opened.
                var theme = CreaturesManager.Instance.GetCurrentColorThemeFromColorGroup(m_CurrentColorGroup, ref themeIndex);

                var colorThemeSelector = findColorThemeSelector(m_CurrentColorGroup);
                colorThemeSelector.SetTheme(theme, themeIndex, true);

                m_SceneState = SceneState.SelectingTheme;
                CreaturesManager.Instance.SaveCurrentCreature();
                break;
        }
    }

    /// <summary>
    /// Cancel calls RevertTempCreatureToCurrent in both states. In theme state it then leaves the
    /// screen. In colour state it only closes the palette and returns to the theme list.
    /// </summary>
    public void OnCancelButtonClick()
    {
        switch (m_SceneState)
        {
            case SceneState.SelectingTheme:     // Go back to CYOS
                CreaturesManager.Instance.RevertTempCreatureToCurrent();
                GameObject.Find("CYOSSceneController").GetComponent<CYOSSceneController>().GoBack();
                break;
            case SceneState.SelectingColor:             // Back to theme selection
                AudioUIManager.Instance.BackClick();
                ThemeSelectorGroup.SetActive(true);          // Turn this on so color selectors stay on until theme selection turned off.
                m_SceneState = SceneState.SelectingTheme;

                Palette.SetActive(false);
                m_SceneState = SceneState.SelectingTheme;

                CreaturesManager.Instance.RevertTempCreatureToCurrent();

                break;
        }
    }

    /// <summary>
    /// In theme state, each selector picks a random selection using the creature's element name. In
    /// colour state, the palette gets a freshly generated random theme and is refreshed through
    /// OnActive.
    /// </summary>
    public void OnRandomButtonClick()
    {
        switch (m_SceneState)
        {
            case SceneState.SelectingTheme:     // Randomize theme
                foreach (GameObject gobj in colorSelectorList)
                {
                    gobj.GetComponent<ColorThemeSelector>().RandomizeSelection(CreaturesManager.Instance.GetCurrentCreatureElementName());
                }
                break;
            case SceneState.SelectingColor:     // Randomize colors in current palette
                Palette.GetComponent<ColorPalette>().SetColorTheme(CYOSColorTheme.Random);
                Palette.GetComponent<ColorPalette>().OnActive();
                break;
        }
    }

    /// <summary>
    /// Opens the palette for one group. The group is set before the theme, and OnActive runs last
    /// so the palette draws with both.
    /// </summary>
    private void OnThemeIconClick(ColorGroup colorGroup, CYOSColorTheme theme)
    {
        AudioUIManager.Instance.ButtonClick();


        ThemeSelectorGroup.SetActive(false);

        Palette.SetActive(true);
        var colorPalette = Palette.GetComponent<ColorPalette>();

        // Re-registering here means palette changes always go to setColorThemeToSingleGroup,
        // whatever was registered before.
        colorPalette.SetThemeChangedCallback(setColorThemeToSingleGroup);
        colorPalette.SetColorGroup(colorGroup);
        colorPalette.SetColorTheme(theme);
        colorPalette.OnActive();

        // Stored so Done can find this group's selector again when leaving colour state.
        m_CurrentColorGroup = colorGroup;
        m_SceneState = SceneState.SelectingColor;
    }

    /// <summary>
    /// Applies a theme to the creature. A group whose ParentPartSlot is invalid stands for the
    /// whole body and goes through SetSingleThemeToAllParts. Any other group recolours each of its
    /// valid PartSlots individually and then records the theme on the parent slot.
    /// </summary>
    private void setColorThemeToSingleGroup(ColorGroup colorGroup, CYOSColorTheme theme)
    {
        try
        {
            if (colorGroup.ParentPartSlot == CYOSPartSlot.invalid)  // Set the complete theme
            {
                CreaturesManager.Instance.SetSingleThemeToAllParts(theme);
            }
            else
            {
                // PartSlots is read at indices 0 to 4, and entries equal to invalid are skipped.
                for (int partIndex = 0; partIndex < 5; partIndex++)
                {
                    if (colorGroup.PartSlots[partIndex] != CYOSPartSlot.invalid)
                    {
                        // ThemeIndexPartSlotDictionary maps a part slot to the theme entry it
                        // takes. For example, if it maps a slot to 2, that part receives
                        // theme[2].ID.
                        int index = CreaturesManager.Instance.ThemeIndexPartSlotDictionary[colorGroup.PartSlots[partIndex]];
                        CreaturesManager.Instance.SetPartToCurrentCreature(colorGroup.PartSlots[partIndex], theme[index].ID, Creature.PartChangeScope.SinglePart, null);
                    }
                }
                CreaturesManager.Instance.SetThemeForPart(colorGroup.ParentPartSlot, theme);
            }
            // The sound plays only when every step above succeeded.
            playThemeChangeSound();
        }
        catch (System.Exception e)
        {
            // Exceptions are logged, not rethrown, so a failed recolour leaves the screen running
            // with whatever parts were already changed.
            Debug.LogError("Failed to set color for theme:" + theme.Name + e.ToString());
        }
    }

    private void playThemeChangeSound()
    {
        AudioUIManager.Instance.PlaySound("ColorChange");
    }
}
