using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
#if (UNITY_IOS || UNITY_TVOS) && !UNITY_EDITOR
using UnityEngine.iOS;
#endif
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CYOSSceneController : MonoBehaviour {
    #region Constants
    private const string Character = "Character";
#endregion

#region Fields
    /// <summary>
    /// Strings for the error modals telling the user they are using a bad name (hopefully to match with a potential server error they didn't catch)
    /// These must match the Language for the server errors
    /// </summary>
    public string TitleForBadCreatureName = "Cannot Use Creature Name";
    public string MessageForBadCreatureName = "Bad Creature Name Message";
    public string TitleForBadUserName = "Cannot Use User Name";
    public string MessageForBadUserName = "Bad User Name Message";
    public string TitleForBadRequest = "Cannot Reach Server";
    public string MessageForBadRequest = "No Server Message";

    public GameObject ButtonListMenuPanel;
    public GameObject EditNameMenuPanel;
    public GameObject EditShareOrderMenuPanel;
    public GameObject CatchphrasePanel;
    public GameObject MusicAndSoundPanel;
    public GameObject ColorThemePanel;
    public GameObject AdvancedColorThemePanel;
    public GameObject ChangeSizePanel;
    public GameObject StatsPanel;
    public GameObject CharacterInfoPanel;
    public GameObject PowersPanel;
    public InputField editNameText;
    public Button SaveNameButton;
    public GameObject CharacterRootPrefab;
    public HelpModal HelpModal;
    public MenuListButtonCreator ButtonCreator;
    public Canvas LandscapeCanvas;
    public Canvas PortraitCanvas;

    public RectTransform LandscapeRotationRegion;

    // Any objects that should show up on screen for this scene, but aren't part of the menu GUI.
    public GameObject selfieCamera;
    public GameObject shareImageCamera;
    private MenuPage currentMenuPage;
    private MenuPage rootMenuPage;
    private GameObject characterRoot;
    private SkylanderCreatureBehaviour creatureBehaviour;
    private static List<CYOSPartSlot> randomizableLookParts = new List<CYOSPartSlot>
    {
        CYOSPartSlot.torso,
        CYOSPartSlot.arms,
        CYOSPartSlot.armguards,
        CYOSPartSlot.backpack,
        CYOSPartSlot.ears,
        CYOSPartSlot.eyematerial,
        CYOSPartSlot.head,
        CYOSPartSlot.headgear,
        CYOSPartSlot.legguards,
        CYOSPartSlot.legs,
        CYOSPartSlot.shoulderguards,
        CYOSPartSlot.tail,
        CYOSPartSlot.weaponr,
        CYOSPartSlot.headscale,
        CYOSPartSlot.musclescale,
        CYOSPartSlot.parametricheight,
        CYOSPartSlot.parametricupperbodymass,
        CYOSPartSlot.parametriclowerbodymass,
        CYOSPartSlot.tailscale,
        CYOSPartSlot.armsaux1,
        CYOSPartSlot.armsaux2,
        CYOSPartSlot.armsaux3,
        CYOSPartSlot.armsskinprimary,
        CYOSPartSlot.armsskinsecondary,
        CYOSPartSlot.armguardsprimary,
        CYOSPartSlot.armguardsseconday,
        CYOSPartSlot.armguardstertiary,
        CYOSPartSlot.backpackprimary,
        CYOSPartSlot.backpacksecondary,
        CYOSPartSlot.backpacktertiary,
        CYOSPartSlot.earsskin,
        CYOSPartSlot.earsprimary,
        CYOSPartSlot.earssecondary,
        CYOSPartSlot.earstertiary,
        CYOSPartSlot.eyepupil,
        CYOSPartSlot.eyesclera,
        CYOSPartSlot.headaux1,
        CYOSPartSlot.headaux2,
        CYOSPartSlot.headaux3,
        CYOSPartSlot.headskinprimary,
        CYOSPartSlot.headskinsecondary,
        CYOSPartSlot.headgearprimary,
        CYOSPartSlot.headgearsecondary,
        CYOSPartSlot.headgeartertiary,
        CYOSPartSlot.legguardsprimary,
        CYOSPartSlot.legguardssecondary,
        CYOSPartSlot.legguardstertiary,
        CYOSPartSlot.legsaux1,
        CYOSPartSlot.legsaux2,
        CYOSPartSlot.legsaux3,
        CYOSPartSlot.legsskinprimary,
        CYOSPartSlot.legsskinsecondary,
        CYOSPartSlot.shoulderguardsprimary,
        CYOSPartSlot.shoulderguardssecondary,
        CYOSPartSlot.shoulderguardstertiary,
        CYOSPartSlot.tailskinprimary,
        CYOSPartSlot.tailskinsecondary,
        CYOSPartSlot.torsoaux1,
        CYOSPartSlot.torsoaux2,
        CYOSPartSlot.torsoaux3,
        CYOSPartSlot.torsoskinprimary,
        CYOSPartSlot.torsoskinsecondary,
    };

    private static List<CYOSPartSlot> randomizableBodyParts = new List<CYOSPartSlot>
    {
        CYOSPartSlot.arms,
        CYOSPartSlot.ears,
        CYOSPartSlot.eyematerial,
        CYOSPartSlot.head,
        CYOSPartSlot.legs,
        CYOSPartSlot.tail,
        CYOSPartSlot.torso,
    };

    private static List<CYOSPartSlot> randomizableGearParts = new List<CYOSPartSlot>
    {
        CYOSPartSlot.armguards,
        CYOSPartSlot.backpack,
        CYOSPartSlot.headgear,
        CYOSPartSlot.legguards,
        CYOSPartSlot.shoulderguards,
    };

    private static List<CYOSPartSlot> randomizableColors = new List<CYOSPartSlot>
    {
        CYOSPartSlot.armsaux1,
        CYOSPartSlot.armsaux2,
        CYOSPartSlot.armsaux3,
        CYOSPartSlot.armsskinprimary,
        CYOSPartSlot.armsskinsecondary,
        CYOSPartSlot.armguardsprimary,
        CYOSPartSlot.armguardsseconday,
        CYOSPartSlot.armguardstertiary,
        CYOSPartSlot.backpackprimary,
        CYOSPartSlot.backpacksecondary,
        CYOSPartSlot.backpacktertiary,
        CYOSPartSlot.earsskin,
        CYOSPartSlot.earsprimary,
        CYOSPartSlot.earssecondary,
        CYOSPartSlot.earstertiary,
        CYOSPartSlot.eyepupil,
        CYOSPartSlot.eyesclera,
        CYOSPartSlot.headaux1,
        CYOSPartSlot.headaux2,
        CYOSPartSlot.headaux3,
        CYOSPartSlot.headskinprimary,
        CYOSPartSlot.headskinsecondary,
        CYOSPartSlot.headgearprimary,
        CYOSPartSlot.headgearsecondary,
        CYOSPartSlot.headgeartertiary,
        CYOSPartSlot.legguardsprimary,
        CYOSPartSlot.legguardssecondary,
        CYOSPartSlot.legguardstertiary,
        CYOSPartSlot.legsaux1,
        CYOSPartSlot.legsaux2,
        CYOSPartSlot.legsaux3,
        CYOSPartSlot.legsskinprimary,
        CYOSPartSlot.legsskinsecondary,
        CYOSPartSlot.shoulderguardsprimary,
        CYOSPartSlot.shoulderguardssecondary,
        CYOSPartSlot.shoulderguardstertiary,
        CYOSPartSlot.tailskinprimary,
        CYOSPartSlot.tailskinsecondary,
        CYOSPartSlot.torsoaux1,
        CYOSPartSlot.torsoaux2,
        CYOSPartSlot.torsoaux3,
        CYOSPartSlot.torsoskinprimary,
        CYOSPartSlot.torsoskinsecondary,
    };

    public Canvas ThrobberCanvas;
    public Canvas ErrorModalCanvas;

    public GameObject BackButton;
    public GameObject GearNotVisibleTextPanel;

    private string previousMenuPage;

    private string m_ShareImageFileName;

    private string m_ShareImageName;

    private bool m_IsQuitting = false;

    private static bool m_OrientationReady = false;

    private static List<CYOSPartSlot> commonBodyParts = new List<CYOSPartSlot>
    {
        CYOSPartSlot.aura,
        CYOSPartSlot.eyematerial,
        CYOSPartSlot.head,
        CYOSPartSlot.arms,
        CYOSPartSlot.legs,
        CYOSPartSlot.tail,
        CYOSPartSlot.torso,
        CYOSPartSlot.ears,
    };
#endregion

#region Properties
    public static bool OrientationReady
    {
        get
        {
            return m_OrientationReady;
        }
    }
#endregion

#region Methods
    public static string FormatIconPath(string bodyPart)
    {
        return string.Format("MenuIcons/QuestIcons_{0}", bodyPart);
    }
    void Update()
    {
        if (UnityEngine.Input.GetKey(KeyCode.D))
        {
            Debug.Log(CreaturesManager.Instance.GetCurrentCreatureRecipe().Dump(false));
        }

        if (UnityEngine.Input.GetKey(KeyCode.U))
        {
            if (!CreaturesManager.Instance.SettingPart)
            {
                ButtonCreator.RandomizeButtonClicked();
            }
        }
    }

    IEnumerator Start()
    {
        while (!CreaturesManager.Instance.IsLoaded)
        {
            Debug.Log("CyosSceneController is waiting on CreaturesManager");
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        while (!AnimationCacheManager.Instance.IsDoneLoading)
        {
            Debug.Log("CyosSceneController is waiting on AnimationCacheManager");
            yield return new WaitForEndOfFrame();
            yield return null;
        }

        BackButton.SetActive(false);

        characterRoot = (GameObject)Instantiate(CharacterRootPrefab, Vector3.zero, Quaternion.identity);

        characterRoot.transform.SetParent(Camera.main.transform, false);

        creatureBehaviour = characterRoot.transform.Find(Character).GetComponent<SkylanderCreatureBehaviour>();
        CreaturesManager.Instance.Behaviour = creatureBehaviour;
        creatureBehaviour.LandscapeRotationRegion = LandscapeRotationRegion;
        characterRoot.SetActive(true);

        CreaturesManager.Instance.RotateCharacterToFaceCamera();

        OrientationNotificationManager.Instance.OrientationChange += OnOrientationChange;

        rootMenuPage = new MenuPage("IMAGINATOR CREATOR", EditShareOrderMenuPanel, true, true);

        currentMenuPage = rootMenuPage;

        MenuPage skylanderEditMenu = currentMenuPage.AddChildPage("CREATE YOUR SKYLANDER",
            ButtonListMenuPanel, null, string.Empty, CYOSPartSlot.invalid, true, true);

        // Add Imaginator Creator menu
        MenuPage lookMenu = skylanderEditMenu.AddChildPage("LOOK", ButtonListMenuPanel, checkForNewLookItem,
            FormatIconPath("Body"), CYOSPartSlot.invalid, true, true, randomizableLookParts);

        MenuPage bodyMenu = lookMenu.AddChildPage("BODY", ButtonListMenuPanel, checkForNewBodyItem,
            FormatIconPath("Parts"), CYOSPartSlot.invalid, true, true, randomizableBodyParts);

        bodyMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.Head, CYOSPartSlot.head, string.Empty);

        CYOSPartSlot[] bodyMenuItems = new CYOSPartSlot[]
        { CYOSPartSlot.eyematerial, CYOSPartSlot.ears, CYOSPartSlot.torso, CYOSPartSlot.arms,
            CYOSPartSlot.legs, CYOSPartSlot.tail
        };
        addSubMenu(bodyMenu, bodyMenuItems);

        lookMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.WeaponRight, CYOSPartSlot.weaponr,
            FormatIconPath("Weapon"));

        MenuPage gearMenu = lookMenu.AddChildPage("GEAR", ButtonListMenuPanel, checkForNewGearItem,
            FormatIconPath("Gear"), CYOSPartSlot.invalid, true, true, randomizableGearParts);

        gearMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.Helmet, CYOSPartSlot.headgear, FormatIconPath("Headgear"));
        gearMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.Shoulders, CYOSPartSlot.shoulderguards, FormatIconPath("ShoulderGuards"));
        gearMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.ArmGuards, CYOSPartSlot.armguards, FormatIconPath("ArmGuards"));
        gearMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.LegGuards, CYOSPartSlot.legguards, FormatIconPath("LegGuards"));
        gearMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.BackPack, CYOSPartSlot.backpack, FormatIconPath("Backpack"));
        
        lookMenu.AddChildPage("SIZE", ChangeSizePanel, null, FormatIconPath("Size"), CYOSPartSlot.invalid, true, true);

        MenuPage colorsMenu = lookMenu.AddChildPage("COLOR", ButtonListMenuPanel, null,
            FormatIconPath("Color"), CYOSPartSlot.invalid, true, true, randomizableColors);

        colorsMenu.AddChildPage("MAIN THEME", ColorThemePanel, null,
            FormatIconPath("ColorMain"), CYOSPartSlot.invalid, true, true);

        colorsMenu.AddChildPage("ADVANCED THEME", AdvancedColorThemePanel, null,
            FormatIconPath("ColorAdvanced"), CYOSPartSlot.invalid, true, true);

        lookMenu.AddPartsPage(ButtonListMenuPanel,
            creatureBehaviour.CharacterModel.Aura, CYOSPartSlot.aura, string.Empty);

        // Add Personality Creator menu
        MenuPage personalityMenu = skylanderEditMenu.AddChildPage("PERSONALITY",
            ButtonListMenuPanel, checkForNewPersonalityItem, FormatIconPath("Personality"),
            CYOSPartSlot.invalid, true, true);

        MenuPage namePage = personalityMenu.AddChildPage("NAME", EditNameMenuPanel, null,
            FormatIconPath("Name"), CYOSPartSlot.invalid, true, true);

        namePage.ShowStatsPanel = false;
        namePage.ShowNamePanel = false;

        personalityMenu.AddChildPage("VOICE", CatchphrasePanel, null,
            FormatIconPath("Voice"), CYOSPartSlot.invalid, true, true);

        personalityMenu.AddChildPage("MUSIC & EFFECTS", MusicAndSoundPanel, null,
            FormatIconPath("Music"), CYOSPartSlot.invalid, true, true);

        //Add Powers Creator Menu
        MenuPage powersMenu = skylanderEditMenu.AddChildPage("POWERS", PowersPanel, checkForNewPowersItem,
        FormatIconPath("Powers"), CYOSPartSlot.invalid, false, false);
        MenuPage weaponPowersMenu = powersMenu.AddChildPage("WEAPON POWER", PowersPanel, null,
        FormatIconPath("Powers"), CYOSPartSlot.primarypower, false, false);
        MenuPage elementalPowersMenu = powersMenu.AddChildPage("ELEMENTAL POWER", PowersPanel, null,
        FormatIconPath("Powers"), CYOSPartSlot.secondarypower, false, false);
        MenuPage secretPowersMenu = powersMenu.AddChildPage("SECRET TECHNIQUE", PowersPanel, null,
        FormatIconPath("Powers"), CYOSPartSlot.tertiarypower, false, false);

        powersMenu.DisableOrientationChange = true;
        secretPowersMenu.DisableOrientationChange = true;
        weaponPowersMenu.DisableOrientationChange = true;
        elementalPowersMenu.DisableOrientationChange = true;

        currentMenuPage.SetActive(false);

        currentMenuPage.SetActive(true);

        displayStatsPanel();

        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;

        ThrobberCanvas.gameObject.SetActive(true);

        CreaturesManager.Instance.RefreshAllParts(OnCompleteCharacterRefresh);

        previousMenuPage = string.Empty;

        editNameText.onEndEdit.AddListener(delegate { EditNameFieldEndEdit (editNameText.text); } );

        ChestsSceneController.Sender = "CYOSScene";
        if (CreaturesManager.Instance.WasJustChirped)
        {
            HelpModal.Show("CONGRATULATIONS!", "ImaginatorTransferredMessage", null, "Ok, got it.");
            CreaturesManager.Instance.WasJustChirped = false;
            CreaturesManager.Instance.SaveCreatures(true);
        }
    }

    private void OnCompleteCharacterRefresh()
    {
        creatureBehaviour.LandscapePosition = Camera.main.transform.Find("LandscapeCameraTrackEnd").gameObject;
        creatureBehaviour.PortraitPosition = Camera.main.transform.Find("PortraitCameraTrackEnd").gameObject;

        creatureBehaviour.OnOrientationChange(DeviceOrientation.Unknown);

        shareImageCamera.transform.SetParent(GameObject.Find(Character).transform, false);

        UnityHelpers.InvokeAfterTime(0.5f, ()=> {
            BackButton.SetActive(true);
            ThrobberCanvas.gameObject.SetActive(false);
        });

        m_OrientationReady = true;
    }

    void addSubMenu(MenuPage partsMenu, CYOSPartSlot[] bodyMenuItems)
    {
        // Add any head/body/tail parts
        for (int i = 0; i < bodyMenuItems.Length; ++i)
        {
            if (creatureBehaviour.CharacterModel.PartsInfo.ContainsKey(bodyMenuItems[i]))
            {
                PartModel part = creatureBehaviour.CharacterModel.PartsInfo[bodyMenuItems[i]];
                partsMenu.AddPartsPage(ButtonListMenuPanel, part.Part,
                    part.PartType, string.Empty);
            }
            else
            {
                Debug.Log("There was no part defined/assigned for this part type.");
            }
        }
    }

    public void OnDynamicMenuClick(int ID, int previousPartID)
    {
        if (!CreaturesManager.Instance.SettingPart)
        {
            bool partSettable = CreaturesManager.Instance.SetPartToCurrentCreature(
                currentMenuPage.PartSlot, ID, Creature.PartChangeScope.SinglePart, CreaturesManager.Instance.RefreshSize);

            GearNotVisibleTextPanel.SetActive(!partSettable);

            UpdateStatsPanel(ID, previousPartID);
        }
    }

    void setScreenAutorotation()
    {
        Screen.autorotateToPortrait = !currentMenuPage.DisableOrientationChange;
        Screen.autorotateToPortraitUpsideDown = !currentMenuPage.DisableOrientationChange;
    }

    public void OnTreasureChestClicked()
    {
        TakeCreatureSelfie();
        CreaturesManager.Instance.SaveCurrentCreature();
        CreaturesManager.Instance.SaveCreatures(false);
        Resources.UnloadUnusedAssets();
    }

    public void GoBack()
    {
        // The landscape group is only made non-interactable while portrait shows, so it blocks
        // going back only while the landscape canvas is up.
        if ((LandscapeCanvas.enabled && !LandscapeCanvas.GetComponent<CanvasGroup>().interactable) || !BackButton.activeSelf)
        {
            return;
        }

        if (currentMenuPage.Parent != null)
        {
            // No previous menu - so we need to just jump back the the lower menu.
            if (string.IsNullOrEmpty(previousMenuPage))
            {
                m_OrientationReady = false;

                CreaturesManager.Instance.SaveCurrentCreature();
                CreaturesManager.Instance.SaveCreatures(false);
                currentMenuPage.SetActive(false);
                currentMenuPage = currentMenuPage.Parent;

                setScreenAutorotation();
                currentMenuPage.SetActive(true);

                displayStatsPanel();

                // kind of a hack -- when going back digging down one level has to play the back click
                AudioUIManager.Instance.BackClick();

                TakeCreatureSelfie();
            }
            else
            {
                jumpToMenuPageTitle(previousMenuPage);
                previousMenuPage = string.Empty;
            }
            Resources.UnloadUnusedAssets();
        }
    }

    public void SelectChildMenu(int index)
    {
        if ((index >= 0) && (index < currentMenuPage.ChildList.Count))
        {
            // send SetActive(false) to current menu page so it can remove all menu objects
            currentMenuPage.SetActive(false);

            // set the new menu page
            currentMenuPage = currentMenuPage.ChildList[index];

            setScreenAutorotation();

            // send SetActive(true) to new menu page so it can show all new menu object
            currentMenuPage.SetActive(true);

            displayStatsPanel();

            AudioUIManager.Instance.ButtonClick();
            Resources.UnloadUnusedAssets();
        }
    }

    void selectSiblingMenu(MenuPage parent, int index)
    {
        // send SetActive(false) to current menu page so it can remove all menu objects
        currentMenuPage.SetActive(false);

        // set the new menu page
        currentMenuPage = parent.ChildList[index];

        setScreenAutorotation();

        // send SetActive(true) to new menu page so it can show all new menu object
        currentMenuPage.SetActive(true);

        displayStatsPanel();

        AudioUIManager.Instance.ButtonClick();
        Resources.UnloadUnusedAssets();
    }

    public void SelectNextSiblingMenu()
    {
        MenuPage parent = currentMenuPage.Parent;
        if (parent != null)
        {
            int index = parent.ChildList.IndexOf(currentMenuPage);
            int newIndex = index + 1;
            if (newIndex >= parent.ChildList.Count)
            {
                newIndex = 0;
            }

            selectSiblingMenu(parent, newIndex);
        }
    }

    public void SelectPreviousSiblingMenu()
    {
        MenuPage parent = currentMenuPage.Parent;
        if (parent != null)
        {
            int index = parent.ChildList.IndexOf(currentMenuPage);
            int newIndex = index - 1;
            if (newIndex < 0)
            {
                newIndex = parent.ChildList.Count - 1;
            }

            selectSiblingMenu(parent, newIndex);
        }
    }

    public void SelectSiblingMenu(int index)
    {
        selectSiblingMenu(currentMenuPage.Parent, index);
    }

    public void DeselectCurrentMenu()
    {
        currentMenuPage.SetActive(false);
    }

    public string GetCurrentMenuTitleText()
    {
        return currentMenuPage.TitleText;
    }

    public string GetCurrentIconImage()
    {
        return currentMenuPage.MenuIconImage;
    }

    public List<MenuPage> GetCurrentMenuChildList()
    {
        return currentMenuPage.ChildList;
    }

    public List<MenuPage> GetCurrentMenuSiblings()
    {
        return currentMenuPage.Parent.ChildList;
    }

    public int GetChildCountBelowCurrentLevel()
    {
        int result = 0;
        MenuPage parent = currentMenuPage.Parent;
        if (parent != null)
        {
            foreach (MenuPage child in parent.ChildList)
            {
                result += child.ChildList.Count;
            }
        }
        return result;
    }

    public int GetCurrentMenuPageIndex()
    {
        int index = -1;

        MenuPage parent = currentMenuPage.Parent;
        if (parent != null)
        {
            index = parent.ChildList.IndexOf(currentMenuPage);
        }
        return index;
    }

    public PartsList GetCurrentPartsList()
    {
        return currentMenuPage.PartsList;
    }

    public int GetCurrentPartID()
    {
        int partID = -1;
        if (currentMenuPage.PartSlot != CYOSPartSlot.invalid)
        {
            partID = CreaturesManager.Instance.GetPartIDFromCurrentCreature(currentMenuPage.PartSlot);
        }

        return partID;
    }

    public CYOSPartSlot GetCurrentPartSlot()
    {
        return currentMenuPage.PartSlot;
    }

    public List<CYOSPartSlot> GetCurrentRandomizableParts()
    {
        return currentMenuPage.RandomizableParts;
    }

    public void EditNameFieldChanged()
    {
        SaveNameButton.interactable = !(string.IsNullOrEmpty(editNameText.text));
    }

    public void EditNameFieldEndEdit(string newName)
    {
        string filtered = LanguageManager.Instance.FilterCharacters(editNameText.text);
        if (filtered != editNameText.text)
        {
            editNameText.text = filtered;
            ErrorModal em = ErrorModalCanvas.gameObject.GetComponent<ErrorModal>();
            em.Title = LocalizationManager.GetText("IllegalCharactersChangedTitle");
            em.Message = LocalizationManager.GetText("IllegalCharactersChangedMessage");
            em.gameObject.SetActive(true);
        }
        SaveNameButton.interactable = !(string.IsNullOrEmpty(editNameText.text));
    }

    public void EditNameOKButtonClick()
    {
        IfGivenNameOk(editNameText.text, EditNameOKButtonSuccess);
    }

    public void EditNameOKButtonSuccess()
    {
        CreaturesManager.Instance.SetNameToCurrentCreature(editNameText.text);

        // and go back
        GoBack();
    }

    public void SetCurrentCreatureIndex(int index)
    {
        CreaturesManager.Instance.CurrentCreatureIndex = index;
    }

    void displayStatsPanel()
    {
        UpdateStatsPanel();
        CharacterInfoPanel .SetActive(currentMenuPage.ShowNamePanel);
        StatsPanel.SetActive(currentMenuPage.ShowStatsPanel);
        GearNotVisibleTextPanel.SetActive(
        !CreaturesManager.Instance.CheckIfPartCanBeEquipped(currentMenuPage.PartSlot));
    }

    public void UpdateStatsPanel(int newPartID = -1, int previousPartID = -1)
    {
        //update stats
        StatsOverlayPanelController statController = StatsPanel.GetComponent<StatsOverlayPanelController>();
        statController.UpdateStats(creatureBehaviour.CharacterModel, newPartID, previousPartID);

        //update name
        CharacterInfoPanelController nameController = CharacterInfoPanel.GetComponent<CharacterInfoPanelController>();
        nameController.UpdateCharacterName();
    }

    public void EditCreatureButtonClicked()
    {
        SelectChildMenu(0);
    }

    public void IfGivenNameOk(string name, Action successAction, bool keepThrobber = false, bool allowOnNoServer = true)
    {
        ThrobberCanvas.gameObject.SetActive(true);
        ErrorModal em = ErrorModalCanvas.GetComponent<ErrorModal>();

        CSServices.Instance.FilterContent(name, (RESTStatus statusA, CSServices.FilterResult filterA) =>
        {
            if (statusA.IsSuccess)
            {
                if (filterA.replacement == name)
                {
                    ThrobberCanvas.gameObject.SetActive(keepThrobber);
                    successAction();
                }
                else
                {
                    ThrobberCanvas.gameObject.SetActive(false);
                    em.Title = LocalizationManager.GetText("Cannot Use This Name");
                    em.Message = LocalizationManager.GetText ("Bad Current Name Message");
                    em.gameObject.SetActive(true);
                }
            }
            else
            {
                if (allowOnNoServer)
                {
                    ThrobberCanvas.gameObject.SetActive(keepThrobber);
                    successAction();
                }
                else
                {
                    ThrobberCanvas.gameObject.SetActive(false);
                    em.Title = LocalizationManager.GetText(TitleForBadRequest);
                    em.Message = LocalizationManager.GetText(MessageForBadRequest);
                    em.gameObject.SetActive(true);
                }
            }
        });
    }

    public void IfCreatureAndUserNamesOk(Action successAction, bool keepThrobber = false)
    {
        ThrobberCanvas.gameObject.SetActive(true);
        ErrorModal em = ErrorModalCanvas.GetComponent<ErrorModal>();

        string creatureName = CreaturesManager.Instance.GetCurrentCreatureName();

        CSServices.Instance.VetContent(new string[]{creatureName,PlayerInfo.Instance.CreatorName}, (RESTStatus status, CSServices.FilterResult filter, bool[] accepted)=>{            
            if (status.IsSuccess && accepted != null)
            {
                if (accepted[0])
                {
                    if (accepted[1])
                    {
                        ThrobberCanvas.gameObject.SetActive(keepThrobber);
                        successAction();
                    }
                    else
                    {
                        ThrobberCanvas.gameObject.SetActive(false);
                        em.Title = LocalizationManager.GetText(TitleForBadUserName);
                        em.Message = LocalizationManager.GetText(MessageForBadUserName);
                        em.gameObject.SetActive(true);
                    }
                }
                else
                {
                    ThrobberCanvas.gameObject.SetActive(false);
                    em.Title = LocalizationManager.GetText(TitleForBadCreatureName);
                    em.Message = LocalizationManager.GetText(MessageForBadCreatureName);
                    em.gameObject.SetActive(true);
                }
            }
            else
            {
                ThrobberCanvas.gameObject.SetActive(false);
                em.Title = LocalizationManager.GetText(TitleForBadRequest);
                em.Message = LocalizationManager.GetText(MessageForBadRequest);
                em.gameObject.SetActive(true);
            }
        });
    }

    public void ShareButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        Resources.UnloadUnusedAssets();
        Resources.UnloadUnusedAssets();
        m_ShareImageFileName = string.Format("{0}.png", Guid.NewGuid());

        m_ShareImageName = LocalizationManager.GetText("SHARING_TEXT");
        ShareImageCamera toTake = shareImageCamera.GetComponent<ShareImageCamera>();
        toTake.TakeHighResBodyShot(m_ShareImageFileName);
        SharingBridge.Instance.ShareWithImageAndText(Path.Combine(Application.persistentDataPath, m_ShareImageFileName), m_ShareImageName);

        string eventName = "ImaginatorShared";
        var eventArgs = new Dictionary<string, object> {
            { "userName", DWServices.Instance.Username },
            { "creatorName", PlayerInfo.Instance.CreatorName },
            { "recipe", CreaturesManager.Instance.GetCurrentCreatureRecipe().GetSerialized() }
        };
        Analytics.CustomEvent (eventName, eventArgs);

        Resources.UnloadUnusedAssets();
    }

    public void PlaceOrderButtonClicked()
    {
        ErrorModal em = ErrorModalCanvas.GetComponent<ErrorModal>();
        AudioUIManager.Instance.ButtonClick();

        ThrobberCanvas.gameObject.SetActive(true);
        Resources.UnloadUnusedAssets();

        // Ensure we're authorized with imagidex
        if (DWServices.Instance.IsAuthorized)
        {
            PlaceOrderTests();
        }
        else
        {
            DWServices.Instance.AuthorizeOrCreate((bool succ) => {
                if (succ)
                {
                    PlaceOrderTests();
                }
                else
                {
                    ThrobberCanvas.gameObject.SetActive(false);
                    em.Title = LocalizationManager.GetText(TitleForBadRequest);
                    em.Message = LocalizationManager.GetText(MessageForBadRequest);
                    em.gameObject.SetActive(true);
                }
            });
        }
    }

    public void PlaceOrderTests()
    {
        ErrorModal em = ErrorModalCanvas.GetComponent<ErrorModal>();
        AudioUIManager.Instance.ButtonClick();

        DWServices.Instance.StartSession(CreaturesManager.Instance.GetCurrentCreatureRecipe(),
        PlayerInfo.Instance.CreatorName, delegate(RESTStatus dwstat) {
            IfCreatureAndUserNamesOk(delegate()
            {
                VMServices.Instance.Authorize((VMServices.AccessResponse accresp, RESTStatus status) =>
                {
                    ThrobberCanvas.gameObject.SetActive(false);
                    if (status.IsSuccess)
                    {
                        if (accresp.status)
                        {
                            string eventName = "StoreOpened";
                            var eventArgs = new Dictionary<string, object>
                            {
                                { "unoID", DWServices.Instance.UnoID },
                                { "userName", DWServices.Instance.Username },
                                { "sessionID", DWServices.Instance.SessionID },
                                { "creatorName", PlayerInfo.Instance.CreatorName },
                                { "recipe", CreaturesManager.Instance.GetCurrentCreatureRecipe().GetSerialized() }
                            };
                            Analytics.CustomEvent (eventName, eventArgs);

                            Application.OpenURL (accresp.url);
                        }
                        else
                        {
                            em.Title = LocalizationManager.GetText(TitleForBadRequest);
                            em.Message = LocalizationManager.GetText(MessageForBadRequest);
                            em.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        em.Title = LocalizationManager.GetText(TitleForBadRequest);
                        em.Message = LocalizationManager.GetText(MessageForBadRequest);
                        em.gameObject.SetActive(true);
                    }

                }, CreaturesManager.Instance.GetCurrentCreatureRecipe());
            }, true);
        });
    }

    public void GoBackToMyCreationsList()
    {
        TakeCreatureSelfie();
        CreaturesManager.Instance.SaveCurrentCreature();
        CreaturesManager.Instance.SaveCreatures(true);

        string eventName = "ImaginatorSaved";
        var eventArgs = new Dictionary<string, object> {
            { "userName", DWServices.Instance.Username },
            { "creatorName", PlayerInfo.Instance.CreatorName },
            { "recipe", CreaturesManager.Instance.GetCurrentCreatureRecipe().GetSerialized() }
        };
        
        Analytics.CustomEvent (eventName, eventArgs);

        AudioUIManager.Instance.BackClick();
        WELRITECSceneManager.Instance.SwitchScene("MyCreations");
    }

    private void OnOrientationChange(DeviceOrientation orientation)
    {
        if (orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown)
        {
            PortraitCanvas.GetComponent<CanvasGroup>().alpha = 1;
            var landscapeCanvasGroup = LandscapeCanvas.GetComponent<CanvasGroup>();
            landscapeCanvasGroup.alpha = 0;
            LandscapeCanvas.enabled = false;
            landscapeCanvasGroup.interactable = false;
        }
        else
        {
            PortraitCanvas.GetComponent<CanvasGroup>().alpha = 0;
            var landscapeCanvasGroup = LandscapeCanvas.GetComponent<CanvasGroup>();
            LandscapeCanvas.enabled = true;
            landscapeCanvasGroup.alpha = 1;
            landscapeCanvasGroup.interactable = true;
        }
    }

    public void OnOrientationChangeClick(bool isLandscape)
    {
        OnOrientationChange(isLandscape ? DeviceOrientation.LandscapeRight : DeviceOrientation.Portrait);

        if (isLandscape)
        {
            creatureBehaviour.OnOrientationChange(DeviceOrientation.LandscapeRight);
        }
        else
        {
            creatureBehaviour.OnOrientationChange(DeviceOrientation.Portrait);
        }
    }

    public void TakeCreatureSelfie()
    {
        SelfieCamera toTake = selfieCamera.GetComponent<SelfieCamera>();
        toTake.TakeSelfieImage(CreaturesManager.Instance.GetCurrentCreatureImageFileName());
    }

    private bool checkForNewLookItem()
    {
        return checkForNewBodyItem() || checkForNewGearItem() ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.WeaponRight.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Aura.PartModel.PartsListFile);
    }

    public bool checkForNewBodyItem()
    {
        return  checkForNewPartsListPart(creatureBehaviour.CharacterModel.Head.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Eyes.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Torso.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Arms.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Legs.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Tail.PartModel.PartsListFile);
    }

    public bool checkForNewGearItem()
    {
        return  checkForNewPartsListPart(creatureBehaviour.CharacterModel.Helmet.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.Shoulders.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.ArmGuards.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.LegGuards.PartModel.PartsListFile) ||
                checkForNewPartsListPart(creatureBehaviour.CharacterModel.BackPack.PartModel.PartsListFile);
    }

    private bool checkForNewPowersItem()
    {
        return false;
    }

    private bool checkForNewPersonalityItem()
    {
        return false;
    }

    private bool checkForNewPartsListPart(string partsListName)
    {
        return PartsManager.Instance.CheckForNewPart(partsListName, UnlocksManager.Instance);
    }

    string getStatString(int stat, string description)
    {
        string statStr = string.Empty;
        if (stat != 0)
        {
            string color = (stat <= 0 ? "#FF0000" : "#00FF00");
            statStr = string.Format("<color={0}>{1}{2} {3}</color>  ",
                color, (stat <= 0 ? "-" : "+"), Mathf.Abs(stat), LocalizationManager.GetText (description));
        }
        return statStr;
    }

    public string GetPartStatsString(int newPartID, int previousPartID)
    {
        PartRarity rarity = GetPartRarity(newPartID);

        string color;
        switch (rarity)
        {
            case PartRarity.Common:
                color = "#808080";
                break;
            case PartRarity.Epic:
                color = "#00FF00";
                break;
            case PartRarity.Rare:
                color = "#800080";
                break;
            case PartRarity.Ultimate:
                color = "#FFFF00";
                break;
            default:
                color = "#FFFFFF";
                break;
        }

        string statStr;
        if (commonBodyParts.Contains(currentMenuPage.PartSlot))
        {
            statStr = string.Empty;
        }
        else
        {
            statStr = string.Format("<color={0}>{1}</color>", color, LocalizationManager.GetText (rarity.ToString())) + " ";
        }

        Attributes attr = new Attributes();
        currentMenuPage.PartsList.GetPartAttributes(newPartID, attr);

        if (newPartID == previousPartID)
        {
             statStr += "<color=#FFFFFF>(" + LocalizationManager.GetText ("Equipped") + ")</color> ";
        }

        statStr += getStatString(attr.Attack, "Attack");
        statStr += getStatString(attr.Armor, "Armor");
        statStr += getStatString(attr.Speed, "Speed");
        statStr += getStatString(attr.Luck, "Luck");

        return statStr;
    }

    public PartRarity GetPartRarity(int partID)
    {
        return currentMenuPage.PartsList.FindPart(partID).PartRarity;
    }

    bool jumpToMenuPageTitle(string menuPageTitle)
    {
        MenuPage searchResult = findMenuPage(menuPageTitle);

        // if we found the MenuPage
        if (searchResult != null)
        {
            // disable the old menu
            currentMenuPage.SetActive(false);

            // set the new menu
            currentMenuPage = searchResult;

            setScreenAutorotation();

            // and enable the next one
            currentMenuPage.SetActive(true);

            displayStatsPanel();

            // play the correct sound from here (Hack)
            AudioUIManager.Instance.ButtonClick();
        }

        return (searchResult != null);
    }

    public void JumpToEditNameScreen()
    {
        previousMenuPage = currentMenuPage.SearchName;
        jumpToMenuPageTitle("NAME");
    }

    public void JumpToMenuRoot()
    {
        jumpToMenuPageTitle(rootMenuPage.SearchName);
    }

    public void SwitchToCreature(ulong id)
    {
        CreaturesManager.Instance.SwitchToCreature(id);

        // and go to root
        JumpToMenuRoot();
    }

    MenuPage findMenuPage(MenuPage parent, string name)
    {
        MenuPage result = null;
        if (parent.SearchName == name)
        {
            return parent;
        }

        foreach (MenuPage page in parent.ChildList)
        {
            if (page.SearchName == name)
            {
                result = page;
            }
            else
            {
                result = findMenuPage(page, name);
            }

            // we found it.
            if (result != null)
            {
                break;
            }
        }
        return result;
    }

    MenuPage findMenuPage(string name)
    {
        MenuPage page = findMenuPage(rootMenuPage, name);
        if (page == null)
        {
            Debug.LogError("Could not find menu page " + name);
        }
        return page;
    }

    private void OnApplicationQuit()
    {
        m_IsQuitting = true;

        // should happen now since we don't have OnApplicationPause(true) - but if we do, move these to OnApplicationPause(true)
        TakeCreatureSelfie();
        CreaturesManager.Instance.SaveCurrentCreature();
        CreaturesManager.Instance.SaveCreatures(true);
    }

    private void OnDestroy()
    {
        Destroy(shareImageCamera);
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        // this can be hit when the application gets quit and the vuforia singleton manager gets lost
        if (!m_IsQuitting)
        {
            OrientationNotificationManager.Instance.OrientationChange -= OnOrientationChange;

            // Some project may not give enough time before destruction for this to run
            // so maybe if it does run it might be sending some messages to an invalid target.
            // Safest way is to set the targets to null to eliminate all the issues.
            creatureBehaviour.LandscapePosition = null;
            creatureBehaviour.PortraitPosition = null;

            // set this to null to decouple the characterRoot from the main camera so it gets destroyed correctly.
            // without this the characterRoot doesn't get destroyed which is also a huge memory leak as it includes
            // unloadedTextures and the ANims.
            characterRoot.transform.parent = null;

            // turn it off first so that all the objects get destroyed, then destroy the character root for the final cleanup
            characterRoot.SetActive(false);
            CreaturesManager.Instance.Behaviour.CleanUp();
            CreaturesManager.Instance.Behaviour = null;
            Destroy(characterRoot);
        }
    }
#endregion
}
