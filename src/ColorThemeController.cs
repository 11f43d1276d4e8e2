/*
 * Drives the creature colour screen as two states: a list of theme selectors (one for the whole
 * body, one for the eyes) and a full palette opened from either selector. Selectors are made from
 * a prefab on every enable and destroyed on every disable, so the themes they show are reread from
 * CreaturesManager each time. Tapping a selector icon hides the list, shows the palette and
 * registers the callback that applies each highlighted theme to the creature. Done saves through
 * CreaturesManager and Cancel reverts the temp creature; each either closes the palette or leaves
 * the screen, depending on m_SceneState.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorThemeController : MonoBehaviour {
    /// <summary>
    /// Distance the eyes selector is moved down after it is parented to the holder.
    /// </summary>
    protected const float THEME_SELECTOR_HEIGHT = 175f;

    public GameObject Palette;
    public GameObject ThemeSelectorHolder;

    /// <summary>
    /// Both selectors are assigned only in buildSelectorList, and OnRandomButtonClick dereferences
    /// them, so the random button needs OnEnable to have run first.
    /// </summary>
    private GameObject m_MainSelector;
    private GameObject m_EyesSelector;

    protected CYOSPartSlot m_CurrentPartSlot;
    protected ColorGroup m_CurrentColorGroup;

    public CYOSSceneController SceneController;
    public GameObject ColorThemeSelectorPrefab;

    /// <summary>
    /// Starts as SelectingTheme, the enum's first value; Done and Cancel branch on it.
    /// </summary>
    protected SceneState m_SceneState;
    protected Dictionary<CYOSPartSlot, GameObject> ColorThemeSelectors = new Dictionary<CYOSPartSlot, GameObject>(); // key = Part Slot, value = instantiated prefab

    /// <summary>
    /// Holds every selector instantiated by buildSelectorList so clearSelectorList can destroy them
    /// all, then empty the list.
    /// </summary>
    protected List<GameObject> colorSelectorList = new List<GameObject>();
    protected enum SceneState { SelectingTheme, SelectingColor }

    /// <summary>
    /// The palette is filled once per component lifetime, not on each enable.
    /// </summary>
    void Start () {
        Palette.GetComponent<ColorPalette>().Populate();
    }

    /// <summary>
    /// Rebuilding on each enable makes the selectors show the creature's current themes, and
    /// clearing first keeps older selectors from piling up.
    /// </summary>
    void OnEnable() {
        refreshColorSelectorList();
    }

    /// <summary>
    /// Builds the Main selector, then the Eyes selector. Each gets its colour group, a tap callback
    /// that opens the palette, a value-changed callback that applies themes directly, and the theme
    /// CreaturesManager reports as current with its index filled through ref.
    /// </summary>
    private void buildSelectorList() {
        m_MainSelector = Instantiate(ColorThemeSelectorPrefab);
        m_MainSelector.transform.SetParent(ThemeSelectorHolder.transform, false);
        ColorThemeSelector selector = m_MainSelector.GetComponent<ColorThemeSelector>();
        selector.SetColorGroup(CreaturesManager.Instance.HeadColors);

        selector.SetButtonClickCallback(OnMainThemeIconClick);
        // The main selector applies a picked theme to every part, not only to the head colour
        // group it was given.
        selector.SetValueChangedBallback(setThemeToAllParts);
        selector.SetTitleText(LocalizationManager.GetText("Main"));

        int themeIndex = 0;
        CYOSColorTheme theme = CreaturesManager.Instance.GetCurrentColorThemeFromColorGroup(CreaturesManager.Instance.HeadColors, ref themeIndex);
        selector.SetTheme(theme, themeIndex, true); // Don't animate when restarting

        colorSelectorList.Add(m_MainSelector);

        m_EyesSelector = Instantiate(ColorThemeSelectorPrefab);
        m_EyesSelector.transform.SetParent(ThemeSelectorHolder.transform, false);
        selector = m_EyesSelector.GetComponent<ColorThemeSelector>();
        selector.SetColorGroup(CreaturesManager.Instance.EyeColors);

        selector.SetButtonClickCallback(OnThemeIconClick);
        selector.SetValueChangedBallback(setColorThemeToEyes);
        selector.SetTitleText(LocalizationManager.GetText("Eyes"));

        int eyeThemeIndex = 0;
        CYOSColorTheme eyeTheme = CreaturesManager.Instance.GetCurrentColorThemeFromColorGroup(CreaturesManager.Instance.EyeColors, ref eyeThemeIndex);
        selector.SetTheme(eyeTheme, eyeThemeIndex, true); // Don't animate when restarting

        m_EyesSelector.transform.Translate(Vector3.down * THEME_SELECTOR_HEIGHT); // Offset to overlap 1/2 instead of being below the main selector

        colorSelectorList.Add(m_EyesSelector);

        // Check for sparkles head, hide eyes
        bool isSparklesHead = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.head) == CYOSDefaultPartValues.SPARKLE_HEAD_VALUE;
        // A hidden eyes selector is still in colorSelectorList, so it is destroyed along with the
        // rest.
        m_EyesSelector.SetActive(!isSparklesHead);
    }

    void OnDisable() {
        clearSelectorList(); // Cleanup the color theme selectors
    }

    private void clearSelectorList() { //Clears the content of the Color Theme section
        foreach (GameObject go in colorSelectorList) {
            Destroy(go);
        }
        colorSelectorList.Clear();
    }

    private void refreshColorSelectorList() {
        clearSelectorList();
        buildSelectorList();
    }

    // Called when the user taps a color theme change button. Shows the palette with the currently active theme highlighted.
    public virtual void OnMainThemeIconClick(ColorGroup colorGroup, CYOSColorTheme theme) {
        AudioUIManager.Instance.ButtonClick();

        ThemeSelectorHolder.SetActive(false);
        Palette.SetActive(true);

        Palette.GetComponent<ColorPalette>().SetThemeChangedCallback(setThemeToAllParts); // Register the callback for when they change the highlighted theme
        Palette.GetComponent<ColorPalette>().SetColorGroup(colorGroup); // Set the highlighted theme
        Palette.GetComponent<ColorPalette>().SetColorTheme(theme);
        m_CurrentColorGroup = colorGroup;

        // After this switch, Done and Cancel close the palette instead of leaving the screen.
        m_SceneState = SceneState.SelectingColor;
    }

    // Called when the user taps a color theme change button. Shows the palette with the currently active theme highlighted.
    public virtual void OnThemeIconClick(ColorGroup colorGroup, CYOSColorTheme theme) {
        AudioUIManager.Instance.ButtonClick();

        ThemeSelectorHolder.SetActive(false);
        Palette.SetActive(true);

        Palette.GetComponent<ColorPalette>().SetThemeChangedCallback(setColorThemeToSingleGroup); // Register the callback for when they change the highlighted theme
        Palette.GetComponent<ColorPalette>().SetColorGroup(colorGroup); // Set the highlighted theme
        Palette.GetComponent<ColorPalette>().SetColorTheme(theme);
        m_CurrentColorGroup = colorGroup;

        m_SceneState = SceneState.SelectingColor;
    }

    // Called when a new color highlighted in the palette
    protected void setColorThemeToSingleGroup(ColorGroup colorGroup, CYOSColorTheme theme) {
        // Walks the first five slots of the group, so PartSlots must hold at least five entries,
        // and invalid entries mark unused positions that are skipped. Each valid slot gets the
        // theme entry at that slot's index from ThemeIndexPartSlotDictionary; for example, a slot
        // mapped to index 2 receives theme[2].ID. The parent slot's theme is then recorded.
        for (int i = 0; i < 5; i++) {
            if (colorGroup.PartSlots[i] != CYOSPartSlot.invalid) {
                int themeIndex = CreaturesManager.Instance.ThemeIndexPartSlotDictionary[colorGroup.PartSlots[i]];
                // We are changing the color for only one attachment
                CreaturesManager.Instance.SetPartToCurrentCreature(colorGroup.PartSlots[i], theme[themeIndex].ID, Creature.PartChangeScope.SinglePart);
                CreaturesManager.Instance.SetThemeForPart(colorGroup.ParentPartSlot, theme);
            }
        }

        // Plays once per call, after all slots are updated.
        playThemeChangeSound();
    }

    /// <summary>
    /// Used by both the eyes selector and the eyes palette; hands the whole theme to SetThemeToEyes
    /// and ignores colorGroup.
    /// </summary>
    protected void setColorThemeToEyes(ColorGroup colorGroup, CYOSColorTheme theme) {
        CreaturesManager.Instance.SetThemeToEyes(theme);
        playThemeChangeSound();
    }

    private void playThemeChangeSound() {
        AudioUIManager.Instance.PlaySound("ColorChange");
    }

    /// <summary>
    /// Unlike the other appliers, this one plays no sound and ignores colorGroup.
    /// </summary>
    void setThemeToAllParts(ColorGroup colorGroup, CYOSColorTheme theme) { //Called when the user picks a theme to set to the entire currently spawned creature
        CreaturesManager.Instance.SetSingleThemeToAllParts(theme);
    }

    // Called when the user taps the check mark on the main screen
    public virtual void OnDoneButtonClick() {
        // From the list, Done saves and leaves the screen. From the palette, it saves, returns to
        // the list and rebuilds the selectors so they show the newly chosen themes.
        switch (m_SceneState) {
            case SceneState.SelectingTheme:
                CreaturesManager.Instance.SaveCurrentCreature();
                SceneController.GoBack();
                break;
            case SceneState.SelectingColor:
                AudioUIManager.Instance.ButtonClick();
                Palette.SetActive(false);
                ThemeSelectorHolder.SetActive(true);
                refreshColorSelectorList();
                CreaturesManager.Instance.SaveCurrentCreature();
                m_SceneState = SceneState.SelectingTheme;
                break;
        }
    }

    // Called when the user taps the X button on the main screen
    public virtual void OnCancelButtonClick() {
        // Both branches throw away unsaved changes by reverting the temp creature to the current
        // one; only the list state also leaves the screen.
        switch (m_SceneState) {
            case SceneState.SelectingTheme:
                CreaturesManager.Instance.RevertTempCreatureToCurrent();
                SceneController.GoBack();
                break;
            case SceneState.SelectingColor:
                AudioUIManager.Instance.BackClick();
                ThemeSelectorHolder.SetActive(true);
                CreaturesManager.Instance.RevertTempCreatureToCurrent();
                m_SceneState = SceneState.SelectingTheme;
                Palette.SetActive(false);
                m_SceneState = SceneState.SelectingTheme;
                break;
        }
    }

    /// <summary>
    /// Passes the creature's current element name to both selectors' randomizers, including the
    /// eyes selector when it is hidden.
    /// </summary>
    public virtual void OnRandomButtonClick() {
		AudioUIManager.Instance.ButtonClick();

        string currentElement = CreaturesManager.Instance.GetCurrentCreatureElementName();
        m_MainSelector.GetComponent<ColorThemeSelector>().RandomizeSelection(currentElement);
        m_EyesSelector.GetComponent<ColorThemeSelector>().RandomizeSelection(currentElement);
    }
}
