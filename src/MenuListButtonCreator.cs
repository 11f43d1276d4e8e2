/*
 * Fills a grid with buttons each time it is enabled: part buttons for the current parts list, or
 * else category buttons for the child menu pages. Part buttons are sorted, the grid is scrolled
 * toward the selected part, and a found/total count is shown. Clicking a part highlights it, marks
 * it viewed, shows its name and stats, and forwards the change to the scene controller, then
 * further part clicks are blocked for a quarter second timed in Update. Randomize either fills
 * every randomizable slot with random unlocked parts and theme colors, or clicks a random unlocked
 * button. All buttons are destroyed on disable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuListButtonCreator : MonoBehaviour
{
    public GameObject CategoryButtonPrefab;
	public GameObject PartButtonPrefab;
    public GameObject ContentPanel;
    public GameObject RandomizeButton;
	public Text PartNameText;
    public Text PartStatsText;
    public Text PartNumberText;
    public GameObject ViewPort;
    public CYOSSceneController SceneController;
    public Image PageIconImage;
	public GameObject BlankPanel;
	
	private List<GameObject> buttonList = new List<GameObject>();
	/// <summary>
	/// Part ID of the highlighted button, seeded from the scene controller's current part when the
	/// grid is built.
	/// </summary>
	private int selectedButtonID = -1;
    private float buttonTimeLimit = 0.25f; //seconds
    /// <summary>
    /// The part that was current when the grid was built; every new selection passes it along for
    /// stats and OnDynamicMenuClick, and it is not updated on click.
    /// </summary>
    private int previousPartID = -1;
    /// <summary>
    /// Together with currentButtonTime, blocks part clicks until Update has counted past
    /// buttonTimeLimit.
    /// </summary>
    private bool buttonPaused = false;
    private float currentButtonTime = 0;
    private RectTransform contentPanelRectTransform;
    /// <summary>
    /// Used both to size part cells and to cap how far the grid scrolls.
    /// </summary>
    private float viewPortHeight = 0.0f;

    void OnEnable()
    {
        buttonPaused = false;
        currentButtonTime = 0;

        // Stays 0 unless a selected part button is found, so category menus open at the top.
        float verticalOffset = 0.0f;

        //Initialize the selected button to the current one   
        previousPartID = SceneController.GetCurrentPartID();
        selectedButtonID = previousPartID;
        //Init the "found count"
        int foundCount = 0;

        PartNameText.text = string.Empty;
        PartStatsText.text = string.Empty;
        PartNumberText.text = string.Empty;

        GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup>();

        viewPortHeight = ViewPort.GetComponent<RectTransform>().rect.height;
        contentPanelRectTransform = ContentPanel.GetComponent<RectTransform>();

        PartsList partList = SceneController.GetCurrentPartsList();
        if (partList != null)
        {
			BlankPanel.SetActive(false);

            RandomizeButton.SetActive(true);

            // Three columns are assumed. Example: content width 960 gives 960 / 3 - 10 = 310,
            // viewport height 600 gives 200, so cells are 200 by 200.
            float cellWidth = contentPanelRectTransform.rect.width / 3 - 10; //10 for the padding between boxes
            float squareSize = viewPortHeight / 3;
            float cellSize = Mathf.Min(cellWidth, squareSize);
            gridLayout.cellSize = new Vector2(cellSize, cellSize);

            for (var partEnumerator = partList.GetEnumerator(); partEnumerator.MoveNext();)
            {
                Part part = partEnumerator.Current;

                // we do this here because the function is defined for the very beginning of this very outer for loop
                int localID = part._id;

                GameObject newButton = Instantiate<GameObject>(PartButtonPrefab);

                PanelButtonController pbc = newButton.GetComponent<PanelButtonController>();
                if (part._iconGuiMaterial.Length > 0)
                {
                    pbc.SetButtonImage(part._iconGuiMaterial);
                }
                else
                {
                    Debug.LogWarningFormat("No icon path specified for part {0} (asset path='{1}')!", part._name, part._assetPath);
                }
                pbc.SetPartRarity(part.PartRarity);
                pbc.SetButtonID(part._id, part._name);
                // The current part shows its name and stats right away, loses its new marker and
                // is recorded as viewed.
                if (selectedButtonID == localID)
                {
                    pbc.SetSelected(true);
                    PartNameText.text = LocalizationManager.GetText(getPartName(localID)).ToUpper();
                    PartStatsText.text = SceneController.GetPartStatsString(localID, previousPartID);
                    pbc.SetNewItem(false);
                    UnlocksManager.Instance.SetPartAsViewed(localID);


                }
                else
                {
                    pbc.SetSelected(false);
                }

                UnityEngine.UI.Button bton = newButton.GetComponent<UnityEngine.UI.Button>();
                // Clears listeners before adding ours; locked parts get none, so they cannot be
                // selected.
                bton.onClick.RemoveAllListeners();
                if (UnlocksManager.Instance.IsPartUnlocked(part._id))
                {
                    bton.onClick.AddListener(() => { partsListButtonClick(localID, newButton); });
                    pbc.SetUnlocked(true);
                    pbc.SetNewItem(!UnlocksManager.Instance.HasPartBeenViewed(part._id));
                    // A NONE part, in any letter case, is not counted as found.
                    foundCount += pbc.ButtonName.ToUpper() == "NONE" ? 0 : 1;
                }
                else
                {
                    pbc.SetUnlocked(false);
                    pbc.SetNewItem(false);
                     
                }
                buttonList.Add(newButton);
            }

            // Order: unlocked before locked; within the same lock state a NONE button first; then
            // ascending rarity sort value, with ties broken by ascending ID.
            buttonList.Sort(delegate(GameObject a, GameObject b)
            {
                int retVal = 0;

                PanelButtonController pbc1 = a.GetComponent<PanelButtonController>();
                PanelButtonController pbc2 = b.GetComponent<PanelButtonController>();

                if (pbc1.Unlocked != pbc2.Unlocked)
                {
                    retVal = !pbc1.Unlocked ? 1 : -1;
                }
                else if ((pbc1.ButtonName.ToUpper() == "NONE") != (pbc2.ButtonName.ToUpper() == "NONE"))
                {
                    retVal = pbc1.ButtonName.ToUpper() == "NONE" ? -1 : 1;
                }
                else
                {
                    retVal = pbc1.GetRaritySortInt() - pbc2.GetRaritySortInt();
                    if (retVal == 0)
                    {
                        retVal = pbc1.ID - pbc2.ID;
                    }
                }

                return retVal;
            });

            // Largest scroll offset: the height of all rows minus the viewport. Example: 10
            // buttons make 4 rows, and with 200 px cells and a 600 px viewport that is 800 - 600 =
            // 200. Rows that all fit in the viewport give 0.
            float verticalBound = Mathf.Max(0f, Mathf.Ceil(buttonList.Count / 3.0f) * cellSize - viewPortHeight);
            int count = 0;

            for (var buttonEnumerator = buttonList.GetEnumerator(); buttonEnumerator.MoveNext();)
            {
                GameObject button = buttonEnumerator.Current;

                // Parenting in sorted order makes the grid show the sorted order, since each
                // button becomes the last child.
                button.transform.SetParent(ContentPanel.transform, false);

                PanelButtonController pbc = button.GetComponent<PanelButtonController>();
                if (pbc.Selected)
                {
                    // Example: the selected button at position 7 is in row floor(7 / 3) = 2,
                    // giving 400, which the bound above clamps to 200.
                    verticalOffset = Mathf.Floor(count / 3.0f) * cellSize;
                    verticalOffset = verticalOffset > verticalBound ? verticalBound : verticalOffset;
                }
                ++count;
            }
            // The total drops one for a NONE button only when that button sorted to the front.
            PartNumberText.text = string.Format("{0}/{1}", foundCount, getTotalPartCount());
        }
        else if (SceneController.GetCurrentMenuChildList().Count > 0)
        {
			BlankPanel.SetActive(false);

            // Randomize is offered in a category menu only when that menu has randomizable slots.
            RandomizeButton.SetActive(SceneController.GetCurrentRandomizableParts() != null);

            // Category buttons use a fixed 640 by 160 cell instead of the square part cells.
            gridLayout.cellSize = new Vector2(640, 160);

            int locationInList = 0;
            foreach (MenuPage childMenu in SceneController.GetCurrentMenuChildList())
            {
                // we do this here because the function is defined for the very beginning of this very outer for loop
                int localIndex = locationInList;

                GameObject newButton = Instantiate<GameObject>(CategoryButtonPrefab);
                newButton.transform.SetParent(ContentPanel.transform, false);

                CategoryButtonController categoryButtonController = newButton.GetComponent<CategoryButtonController>();
                categoryButtonController.SetText(childMenu.TitleText);
                categoryButtonController.SetButtonImage(childMenu.MenuIconImage);
                // CheckNewItem is optional; without it no new marker is shown.
                if (childMenu.CheckNewItem != null)
                {
                    categoryButtonController.NewItem = childMenu.CheckNewItem();
                }
                else
                {
                    categoryButtonController.NewItem = false;
                }

                UnityEngine.UI.Button bton = newButton.GetComponent<UnityEngine.UI.Button>();
                bton.onClick.RemoveAllListeners();
                bton.onClick.AddListener(() => { SceneController.SelectChildMenu(localIndex); });
                
                buttonList.Add(newButton);

                ++locationInList;
            }
        }

        // Applies the scroll offset found above, which is 0 for category menus or when no part
        // button was selected.
        contentPanelRectTransform.localPosition = new Vector3(0.0f, verticalOffset, 0.0f);
    }

    void OnDisable()
    {
        clearButtonList();
    }

    private void clearButtonList()
    {
		foreach (GameObject button in buttonList)
		{
            Destroy(button);
		}
		
		buttonList.Clear();
    }

    private void partsListButtonClick(int id, GameObject buttonObject)
    {
        // Clicks on the already-selected part, or during the pause after a click, do nothing.
        if (id != selectedButtonID && !buttonPaused)
        {
            // Every highlight is cleared before the new button is highlighted.
            resetButtons();

            selectedButtonID = id;

            PanelButtonController pbc = buttonObject.GetComponent<PanelButtonController>();
            pbc.SetSelected(true);
            pbc.SetNewItem(false);
            UnlocksManager.Instance.SetPartAsViewed(id);


            PartNameText.text = LocalizationManager.GetText(getPartName(id)).ToUpper();
            // Stats compare against previousPartID, the part from when the grid was built, not the
            // last click.
            PartStatsText.text = SceneController.GetPartStatsString(id, previousPartID);

            SceneController.OnDynamicMenuClick(id, previousPartID);

            //Once a button is clicked, we pause the ability to click another button until a timer runs out.
            buttonPaused = true;
        }
    }

    private void resetButtons()
    {
        foreach (GameObject button in buttonList)
        {
            PanelButtonController pbc = button.GetComponent<PanelButtonController>();
            pbc.SetSelected(false);
        }
    }

    private string getPartName(int partID)
    {
        // Looks the name up in the scene controller's current list, so this works only while a
        // parts list is shown.
        return SceneController.GetCurrentPartsList().FindPartName(partID);
    }

    /// <summary>
    /// Picks uniformly among the unlocked parts in the slot's list, or returns -1 when there is no
    /// list or nothing is unlocked.
    /// </summary>
    private int getRandomPartID(CYOSPartSlot partSlot, int classFlags = -1)
    {
        int retVal = -1;
        PartsList partsList = CreaturesManager.Instance.GetCurrentPartsList(partSlot);
        if (partsList != null)
        {
            List<Part> availableParts = new List<Part>();
            foreach (Part part in partsList)
            {
                if (UnlocksManager.Instance.IsPartUnlocked(part._id))
                {
                    availableParts.Add(part);
                }
            }
            if (availableParts.Count > 0)
            {
                // The integer overload excludes the upper bound, so the index runs from 0 to Count
                // - 1.
                int randomIndex = UnityEngine.Random.Range(0, availableParts.Count);
                Part chosenPart = availableParts[randomIndex];
                retVal = chosenPart._id;
            }
        }

        return retVal;
    }

    public void RandomizeButtonClicked()
    {
         // Frees unused assets before a batch of parts is swapped in.
         Resources.UnloadUnusedAssets();

        List<CYOSPartSlot> partSlots = SceneController.GetCurrentRandomizableParts();

        if (partSlots != null)
        {
            // Grab the color theme first
            CYOSColorTheme randomTheme = ColorDatabase.Instance.GetRandomColorTheme(CreaturesManager.Instance.GetCurrentCreatureElementName());

            foreach (CYOSPartSlot partSlot in partSlots)
            {
                setRandomValueForPartSlot(partSlot, randomTheme);
            }

            // The throbber stays up until RefreshAllParts calls back; the stats panel updates at
            // once without waiting.
            ThrobberController.Instance.gameObject.SetActive(true);
            CreaturesManager.Instance.RefreshAllParts(() =>
            {
                ThrobberController.Instance.gameObject.SetActive(false);
            });
            SceneController.UpdateStatsPanel();

        }
        else
        {
            // Counts the leading run of unlocked buttons, which depends on the sort placing
            // unlocked buttons first. Example: 5 unlocked then locked gives an index from 0 to 4.
            int nonlockedCount = 0;

            int i;
            for (i = 0; i < buttonList.Count; i++)
            {
                if (buttonList[i].GetComponent<PanelButtonController>().Unlocked)
                {
                    nonlockedCount++;
                }
                else
                {
                    break;
                }
            }

            int randomLocation = UnityEngine.Random.Range(0, nonlockedCount);

            GameObject buttonObject = buttonList[randomLocation];
            UnityEngine.UI.Button bton = buttonObject.GetComponent<UnityEngine.UI.Button>();
            // Invoking the listener goes through partsListButtonClick, so the pause and
            // already-selected checks still apply.
            bton.onClick.Invoke();
        }
    }

    private void setRandomValueForPartSlot(CYOSPartSlot partSlot, CYOSColorTheme colorTheme)
    {
        // Model slots get a random unlocked part; color slots get the theme entry at the index
        // ThemeIndexPartSlotDictionary maps for that slot; any other slot is left unchanged.
        switch(partSlot)
        {
            // Random Parts that correspond to the Character Model
            case (CYOSPartSlot.arms):
            case (CYOSPartSlot.armguards):
            case (CYOSPartSlot.aura):
            case (CYOSPartSlot.backpack):
            case (CYOSPartSlot.ears):
            case (CYOSPartSlot.eyematerial):
            case (CYOSPartSlot.head):
            case (CYOSPartSlot.headgear):
            case (CYOSPartSlot.legguards):
			case (CYOSPartSlot.legs):
            case (CYOSPartSlot.shoulderguards):
			case (CYOSPartSlot.tail):
            case (CYOSPartSlot.torso):
            case (CYOSPartSlot.weaponl):
            case (CYOSPartSlot.weaponr):
                // A -1 from getRandomPartID is stored as it is.
                CreaturesManager.Instance.SetPartIDForCurrentCreature(partSlot, getRandomPartID(partSlot));
                break;
            // Random Parts that correspond to the Element's Color Theme
            case (CYOSPartSlot.armsaux1):
            case (CYOSPartSlot.armsaux2):
            case (CYOSPartSlot.armsaux3):
            case (CYOSPartSlot.armsskinprimary):
            case (CYOSPartSlot.armsskinsecondary):

            case (CYOSPartSlot.armguardsprimary):
            case (CYOSPartSlot.armguardsseconday):
            case (CYOSPartSlot.armguardstertiary):

            case (CYOSPartSlot.backpackprimary):
            case (CYOSPartSlot.backpacksecondary):
            case (CYOSPartSlot.backpacktertiary):

            case (CYOSPartSlot.earsskin):
            case (CYOSPartSlot.earsprimary):
            case (CYOSPartSlot.earssecondary):
            case (CYOSPartSlot.earstertiary):

            case (CYOSPartSlot.eyepupil):
            case (CYOSPartSlot.eyesclera):

            case (CYOSPartSlot.headaux1):
            case (CYOSPartSlot.headaux2):
            case (CYOSPartSlot.headaux3):
            case (CYOSPartSlot.headskinprimary):
            case (CYOSPartSlot.headskinsecondary):

            case (CYOSPartSlot.headgearprimary):
            case (CYOSPartSlot.headgearsecondary):
            case (CYOSPartSlot.headgeartertiary):

            case (CYOSPartSlot.legguardsprimary):
            case (CYOSPartSlot.legguardssecondary):
            case (CYOSPartSlot.legguardstertiary):
            case (CYOSPartSlot.legsaux1):
            case (CYOSPartSlot.legsaux2):
            case (CYOSPartSlot.legsaux3):
            case (CYOSPartSlot.legsskinprimary):
            case (CYOSPartSlot.legsskinsecondary):

            case (CYOSPartSlot.shoulderguardsprimary):
            case (CYOSPartSlot.shoulderguardssecondary):
            case (CYOSPartSlot.shoulderguardstertiary):

            case (CYOSPartSlot.tailskinprimary):
            case (CYOSPartSlot.tailskinsecondary):

            case (CYOSPartSlot.torsoaux1):
            case (CYOSPartSlot.torsoaux2):
            case (CYOSPartSlot.torsoaux3):
            case (CYOSPartSlot.torsoskinprimary):
            case (CYOSPartSlot.torsoskinsecondary):
                CreaturesManager.Instance.SetPartIDForCurrentCreature(partSlot, colorTheme[CreaturesManager.Instance.ThemeIndexPartSlotDictionary[partSlot]].ID);
                break;
        }

    }
    /// <summary>
    /// Adds frame time while paused and clears the pause once it passes 0.25 s, which is about 16
    /// frames at 60 fps.
    /// </summary>
    void Update()
    {
        if (buttonPaused)
        {
            currentButtonTime += Time.deltaTime;
            if (currentButtonTime > buttonTimeLimit)
            {
                buttonPaused = false;
                currentButtonTime = 0;
            }
        }
    }

    /// <summary>
    /// The NONE check looks only at the first button, where the sort places a NONE part if it
    /// shares the first button's lock state.
    /// </summary>
    private int getTotalPartCount()
    {
        int retVal = buttonList.Count;

        if (buttonList.Count > 0)
        {
            PanelButtonController pbc = buttonList[0].GetComponent<PanelButtonController>();
            if (pbc.ButtonName.ToUpper() == "NONE")
            {
                retVal--;
            }
        }

        return retVal;
    }
}
