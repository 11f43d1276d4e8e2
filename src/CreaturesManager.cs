/*
 * Owns the creatures the player has made and runs the database's load and save coroutines.
 * The designer edits a copy of the current creature's recipe; SaveCurrentCreature writes that copy
 * back to the database and RevertTempCreatureToCurrent throws it away. Part, colour and size
 * changes go to the copy and to the live creature (Behaviour) that the open scene hands in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreaturesManager : SingletonBehavior<CreaturesManager>
{
    private CreaturesDatabase m_Database = new CreaturesDatabase();
    private CreatureRecipe m_TempCreature;
    private int m_CurrentCreatureIndex;
    private Dictionary<CYOSPartSlot, int> m_ThemeIndexPartSlotDictionary;

    // Parts are reloaded parent first, so each part finds the one it hangs on already there.
    private static readonly CYOSPartSlot[] s_RefreshOrder = {
        CYOSPartSlot.torso, CYOSPartSlot.head, CYOSPartSlot.eyematerial, CYOSPartSlot.arms, CYOSPartSlot.legs,
        CYOSPartSlot.tail, CYOSPartSlot.ears, CYOSPartSlot.armguards, CYOSPartSlot.legguards, CYOSPartSlot.weaponr,
        CYOSPartSlot.backpack, CYOSPartSlot.shoulderguards, CYOSPartSlot.headgear, CYOSPartSlot.aura };

    public ColorGroup MainColors = new ColorGroup("Main");
    public ColorGroup HeadColors = new ColorGroup("Head", CYOSPartSlot.head, CYOSPartSlot.headskinprimary, CYOSPartSlot.headskinsecondary, CYOSPartSlot.headaux1, CYOSPartSlot.headaux2, CYOSPartSlot.headaux3);
    public ColorGroup EyeColors = new ColorGroup("Eyes", CYOSPartSlot.eyematerial, CYOSPartSlot.eyesclera, CYOSPartSlot.eyepupil, CYOSPartSlot.invalid, CYOSPartSlot.invalid, CYOSPartSlot.invalid);
    public ColorGroup EarColors = new ColorGroup("Ears", CYOSPartSlot.ears, CYOSPartSlot.earsskin, CYOSPartSlot.earsprimary, CYOSPartSlot.earssecondary, CYOSPartSlot.earstertiary, CYOSPartSlot.invalid);
    public ColorGroup TorsoColors = new ColorGroup("Torso", CYOSPartSlot.torso, CYOSPartSlot.torsoskinprimary, CYOSPartSlot.torsoskinsecondary, CYOSPartSlot.torsoaux1, CYOSPartSlot.torsoaux2, CYOSPartSlot.torsoaux3);
    public ColorGroup ArmColors = new ColorGroup("Arms", CYOSPartSlot.arms, CYOSPartSlot.armsskinprimary, CYOSPartSlot.armsskinsecondary, CYOSPartSlot.armsaux1, CYOSPartSlot.armsaux2, CYOSPartSlot.armsaux3);
    public ColorGroup LegsColors = new ColorGroup("Legs", CYOSPartSlot.legs, CYOSPartSlot.legsskinprimary, CYOSPartSlot.legsskinsecondary, CYOSPartSlot.legsaux1, CYOSPartSlot.legsaux2, CYOSPartSlot.legsaux3);
    public ColorGroup TailColors = new ColorGroup("Tail", CYOSPartSlot.tail, CYOSPartSlot.tailskinprimary, CYOSPartSlot.tailskinsecondary, CYOSPartSlot.invalid, CYOSPartSlot.invalid, CYOSPartSlot.invalid);
    public ColorGroup HeadGearColors = new ColorGroup("Headgear", CYOSPartSlot.headgear, CYOSPartSlot.headgearprimary, CYOSPartSlot.headgearsecondary, CYOSPartSlot.headgeartertiary, CYOSPartSlot.invalid, CYOSPartSlot.invalid);
    public ColorGroup ShoulderGuardsColors = new ColorGroup("Shoulder Guards", CYOSPartSlot.shoulderguards, CYOSPartSlot.shoulderguardsprimary, CYOSPartSlot.shoulderguardssecondary, CYOSPartSlot.shoulderguardstertiary, CYOSPartSlot.invalid, CYOSPartSlot.invalid);
    public ColorGroup ArmGuardsColors = new ColorGroup("Arm Guards", CYOSPartSlot.armguards, CYOSPartSlot.armguardsprimary, CYOSPartSlot.armguardsseconday, CYOSPartSlot.armguardstertiary, CYOSPartSlot.invalid, CYOSPartSlot.invalid);
    public ColorGroup LegGuardsColors = new ColorGroup("Leg Guards", CYOSPartSlot.legguards, CYOSPartSlot.legguardsprimary, CYOSPartSlot.legguardssecondary, CYOSPartSlot.legguardstertiary, CYOSPartSlot.invalid, CYOSPartSlot.invalid);
    public ColorGroup BackpackColors = new ColorGroup("Backpack", CYOSPartSlot.backpack, CYOSPartSlot.backpackprimary, CYOSPartSlot.backpacksecondary, CYOSPartSlot.backpacktertiary, CYOSPartSlot.invalid, CYOSPartSlot.invalid);

    /// <summary>
    /// The live creature of the open scene, set by that scene and cleared when it closes.
    /// </summary>
    public SkylanderCreatureBehaviour Behaviour { get; set; }

    public bool SettingPart { get; private set; }

    public bool WasJustChirped { get; set; }

    public bool IsLoaded { get { return m_Database.IsLoaded; } }

    public int CreatureCount { get { return m_Database.CreatureCount; } }

    /// <summary>
    /// Choosing a creature throws away unsaved edits and starts editing a copy of it.
    /// </summary>
    public int CurrentCreatureIndex
    {
        get { return m_CurrentCreatureIndex; }
        set { m_CurrentCreatureIndex = value; RevertTempCreatureToCurrent(); }
    }

    /// <summary>
    /// A colour slot maps to the theme entry that colours it, read from the palette tables:
    /// the palette index of the slot gives the theme index.
    /// </summary>
    public Dictionary<CYOSPartSlot, int> ThemeIndexPartSlotDictionary
    {
        get
        {
            if (m_ThemeIndexPartSlotDictionary == null)
            {
                var dictionary = new Dictionary<CYOSPartSlot, int>();
                var paletteToTheme = ColorDatabase.Instance.PaletteIndexToThemeIndex;
                for (int index = 0; index < CYOSBodyPart.CYOSPartSlotForPaletIndex.Count; index++)
                {
                    CYOSPartSlot slot = CYOSBodyPart.CYOSPartSlotForPaletIndex[index];
                    if (slot != CYOSPartSlot.invalid && paletteToTheme.ContainsKey(index))
                    {
                        dictionary[slot] = paletteToTheme[index];
                    }
                }
                m_ThemeIndexPartSlotDictionary = dictionary;
            }
            return m_ThemeIndexPartSlotDictionary;
        }
    }

    public void EnableStart()
    {
        m_Database.Load(this);
    }

    public void SaveCreatures(bool forceAll = false)
    {
        m_Database.Save(this, forceAll);
    }

    public bool CreatureExists(ulong id)
    {
        return m_Database.CreatureExists(id);
    }

    public CreatureRecipe GetCreature(int index)
    {
        return m_Database.GetCreature(index);
    }

    public string GetCreatureName(int index)
    {
        return m_Database.GetCreatureName(index);
    }

    public string GetCreatureImageFileName(int index)
    {
        CreatureRecipe recipe = m_Database.GetCreature(index);
        return string.IsNullOrEmpty(recipe.ImageFileName) ? m_Database.formulateCreatureImageFilename(recipe) : recipe.ImageFileName;
    }

    public int GetPartIDFromCreature(int index, CYOSPartSlot partSlot)
    {
        return m_Database.GetCreature(index).GetParameterValue(partSlot);
    }

    public void SwitchToCreature(ulong id)
    {
        CurrentCreatureIndex = m_Database.GetCreatureIndexByID(id);
    }

    /// <summary>
    /// Makes a creature of the class and element with that name, saves it and makes it current.
    /// </summary>
    public void AddNewCreature(int characterClass, int element, string name)
    {
        CreatureRecipe recipe = new CreatureRecipe(characterClass, element);
        recipe.Name = name;
        InsertCreature(recipe, false);
    }

    /// <summary>
    /// Adds a recipe made elsewhere, saves it and makes it current; wasChirped tells the designer
    /// that it came in by chirp.
    /// </summary>
    public void InsertCreature(CreatureRecipe recipe, bool wasChirped)
    {
        m_Database.AddCreature(recipe);
        CurrentCreatureIndex = m_Database.CreatureCount - 1;
        WasJustChirped = wasChirped;
        SaveCreatures(true);
    }

    /// <summary>
    /// Removes the creature from the list at once; its files go at the next save.
    /// </summary>
    public void DeleteCreature(int index)
    {
        m_Database.DeleteCreature(index);
        if (m_CurrentCreatureIndex >= m_Database.CreatureCount)
        {
            m_CurrentCreatureIndex = Math.Max(0, m_Database.CreatureCount - 1);
        }
    }

    public void RevertTempCreatureToCurrent()
    {
        CreatureRecipe current = m_Database.GetCreature(m_CurrentCreatureIndex);
        m_TempCreature = (current == null) ? null : new CreatureRecipe(current);
    }

    public void SaveCurrentCreature()
    {
        m_Database.SaveCreature(m_CurrentCreatureIndex, new CreatureRecipe(m_TempCreature));
        SaveCreatures();
    }

    public CreatureRecipe GetCurrentCreatureRecipe()
    {
        return m_TempCreature;
    }

    public string GetCurrentCreatureName()
    {
        return m_TempCreature.Name;
    }

    public void SetNameToCurrentCreature(string name)
    {
        m_TempCreature.Name = name;
    }

    public string GetCurrentCreatureElementName()
    {
        return ((ElementClass)m_TempCreature.Element).ToString();
    }

    public string GetCurrentCreatureImageFileName()
    {
        if (string.IsNullOrEmpty(m_TempCreature.ImageFileName))
        {
            m_TempCreature.ImageFileName = m_Database.formulateCreatureImageFilename(m_TempCreature);
        }
        return m_TempCreature.ImageFileName;
    }

    public int GetPartIDFromCurrentCreature(CYOSPartSlot partSlot)
    {
        return m_TempCreature.GetParameterValue(partSlot);
    }

    public void SetPartIDForCurrentCreature(CYOSPartSlot partSlot, int partID)
    {
        m_TempCreature.SetParameterValue(partSlot, partID);
    }

    /// <summary>
    /// Stores the part in the edited copy and loads it on the live creature when the slot is one of
    /// its models; onComplete runs once the part is on. Returns whether the slot's part can be worn
    /// by the creature's class.
    /// </summary>
    public bool SetPartToCurrentCreature(CYOSPartSlot partSlot, int partID, Creature.PartChangeScope partScope, Action onComplete = null)
    {
        m_TempCreature.SetParameterValue(partSlot, partID);
        IPartFactory part = getPart(partSlot);
        if (part == null)
        {
            if (onComplete != null) onComplete();
            return CheckIfPartCanBeEquipped(partSlot);
        }
        SettingPart = true;
        part.LoadPart(partID, partScope, () => {
            SettingPart = false;
            if (onComplete != null) onComplete();
        });
        return CheckIfPartCanBeEquipped(partSlot);
    }

    /// <summary>
    /// Gear slots hold a "none" part when nothing is worn; the slot of a group with no parent
    /// (the whole body) always counts as equipped.
    /// </summary>
    public bool IsPartSlotEquipped(CYOSPartSlot partSlot)
    {
        if (partSlot == CYOSPartSlot.invalid)
        {
            return true;
        }
        int partID = m_TempCreature.GetParameterValue(partSlot);
        return partID >= 0 && partID % 1000 != 0;
    }

    public bool CheckIfPartCanBeEquipped(CYOSPartSlot partSlot)
    {
        PartsList partsList = GetCurrentPartsList(partSlot);
        return partsList == null || partsList.GetFilteredList(getClassFlags(partSlot)).GetEnumerator().MoveNext();
    }

    public PartsList GetCurrentPartsList(CYOSPartSlot partSlot)
    {
        if (Behaviour != null && Behaviour.CharacterModel.PartsInfo.ContainsKey(partSlot))
        {
            return Behaviour.CharacterModel.PartsInfo[partSlot].PartsList;
        }
        return PartsManager.Instance.FindPartsList(partSlot);
    }

    public bool CanPartColorBeModified(CYOSPartSlot partSlot)
    {
        if (partSlot == CYOSPartSlot.invalid)
        {
            return true;
        }
        Part part = PartsManager.Instance.FindPartFromPartID(m_TempCreature.GetParameterValue(partSlot));
        return part != null && part.ColorCanBeModified();
    }

    public bool CanHeadEyeColorBeModified()
    {
        return m_TempCreature.GetParameterValue(CYOSPartSlot.head) != CYOSDefaultPartValues.SPARKLE_HEAD_VALUE;
    }

    /// <summary>
    /// The theme the edited copy wears on the group's slots, named themeName. A group with no
    /// slots of its own (the whole body) reads the head's.
    /// </summary>
    public CYOSColorTheme GetColorThemeFromColorGroup(ColorGroup colorGroup, string themeName)
    {
        int[] ids = getColorIDs(colorGroup);
        return new CYOSColorTheme(ids[0], ids[1], ids[2], ids[3], ids[4], themeName);
    }

    /// <summary>
    /// Returns the preset theme that matches the group's colours and its index in the presets, or a
    /// "Custom" theme and -1.
    /// </summary>
    public CYOSColorTheme GetCurrentColorThemeFromColorGroup(ColorGroup colorGroup, ref int themeIndex)
    {
        int[] ids = getColorIDs(colorGroup);
        int[] wanted = { -1, -1, -1, -1, -1 };
        foreach (CYOSPartSlot slot in slotsOf(colorGroup))
        {
            if (ThemeIndexPartSlotDictionary.ContainsKey(slot))
            {
                wanted[ThemeIndexPartSlotDictionary[slot]] = ids[ThemeIndexPartSlotDictionary[slot]];
            }
        }
        ColorDatabase colorDatabase = ColorDatabase.Instance;
        themeIndex = colorDatabase.GetColorThemeIndexFromColors(wanted[0], wanted[1], wanted[2], wanted[3], wanted[4]);
        if (themeIndex >= 0)
        {
            return colorDatabase.ColorThemes[themeIndex];
        }
        return GetColorThemeFromColorGroup(colorGroup, "Custom");
    }

    /// <summary>
    /// Colours the parent part of the group with the theme; the slots' IDs are set by the caller.
    /// </summary>
    public void SetThemeForPart(CYOSPartSlot parentPartSlot, CYOSColorTheme theme)
    {
        foreach (ColorGroup colorGroup in colorGroups())
        {
            if (colorGroup.ParentPartSlot == parentPartSlot)
            {
                applyColors(colorGroup, theme);
            }
        }
    }

    public void SetSingleThemeToAllParts(CYOSColorTheme theme)
    {
        foreach (ColorGroup colorGroup in colorGroups())
        {
            if (colorGroup != EyeColors)
            {
                setThemeToGroup(colorGroup, theme);
            }
        }
    }

    public void SetThemeToEyes(CYOSColorTheme theme)
    {
        setThemeToGroup(EyeColors, theme);
    }

    public void SetSizeParameter(CYOSPartSlot partSlot, int size)
    {
        m_TempCreature.SetParameterValue(partSlot, size);
        RefreshSize();
    }

    /// <summary>
    /// Sends the edited copy's size values to the live creature.
    /// </summary>
    public void RefreshSize()
    {
        if (Behaviour == null)
        {
            return;
        }
        CharacterModel model = Behaviour.CharacterModel;
        model.SetHeight(normalizedSize(CYOSPartSlot.parametricheight));
        model.SetLowerBodyMass(normalizedSize(CYOSPartSlot.parametriclowerbodymass));
        model.SetUpperBodyMass(normalizedSize(CYOSPartSlot.parametricupperbodymass));
        model.SetMuscleScale(normalizedSize(CYOSPartSlot.musclescale));
        model.Head.SetSize(CYOSPartSlot.headscale, normalizedSize(CYOSPartSlot.headscale));
        model.Tail.SetSize(CYOSPartSlot.tailscale, normalizedSize(CYOSPartSlot.tailscale));
    }

    /// <summary>
    /// Loads every part of the edited copy on the live creature, then its colours and size.
    /// </summary>
    public void RefreshAllParts(Action onComplete = null)
    {
        StartCoroutine(refreshAllParts(onComplete));
    }

    public void RotateCharacterToFaceCamera()
    {
        if (Behaviour != null)
        {
            Behaviour.transform.localRotation = Quaternion.identity;
        }
    }

    private IEnumerator refreshAllParts(Action onComplete)
    {
        if (Behaviour != null)
        {
            SettingPart = true;
            foreach (CYOSPartSlot slot in s_RefreshOrder)
            {
                IPartFactory part = getPart(slot);
                if (part == null) continue;
                bool loading = true;
                part.LoadPart(m_TempCreature.GetParameterValue(slot), Creature.PartChangeScope.AllParts, () => { loading = false; });
                while (loading)
                {
                    yield return null;
                }
            }
            foreach (ColorGroup colorGroup in colorGroups())
            {
                applyColors(colorGroup, GetColorThemeFromColorGroup(colorGroup, "Custom"));
            }
            RefreshSize();
            // Each part's model stays hidden until its whole creature is loaded.
            Behaviour.SetAllPartsActive(true);
            SettingPart = false;
        }
        if (onComplete != null) onComplete();
    }

    private IPartFactory getPart(CYOSPartSlot partSlot)
    {
        PartModel partModel;
        if (Behaviour != null && Behaviour.CharacterModel.PartsInfo.TryGetValue(partSlot, out partModel))
        {
            return partModel.Part;
        }
        return null;
    }

    private int getClassFlags(CYOSPartSlot partSlot)
    {
        PartModel partModel;
        if (Behaviour != null && Behaviour.CharacterModel.PartsInfo.TryGetValue(partSlot, out partModel))
        {
            return partModel.ClassFlags;
        }
        return -1;
    }

    private float normalizedSize(CYOSPartSlot partSlot)
    {
        return (m_TempCreature.GetParameterValue(partSlot) + 0.1f) / 9f;
    }

    private List<ColorGroup> colorGroups()
    {
        return new List<ColorGroup> { HeadColors, EyeColors, EarColors, TorsoColors, ArmColors, LegsColors, TailColors,
            HeadGearColors, ShoulderGuardsColors, ArmGuardsColors, LegGuardsColors, BackpackColors };
    }

    private IEnumerable<CYOSPartSlot> slotsOf(ColorGroup colorGroup)
    {
        ColorGroup source = colorGroup.ParentPartSlot == CYOSPartSlot.invalid ? HeadColors : colorGroup;
        foreach (CYOSPartSlot slot in source.PartSlots)
        {
            if (slot != CYOSPartSlot.invalid) yield return slot;
        }
    }

    // The colour IDs at the theme positions of the group's slots; positions no slot uses hold 0.
    private int[] getColorIDs(ColorGroup colorGroup)
    {
        int[] ids = new int[5];
        foreach (CYOSPartSlot slot in slotsOf(colorGroup))
        {
            if (ThemeIndexPartSlotDictionary.ContainsKey(slot))
            {
                ids[ThemeIndexPartSlotDictionary[slot]] = Math.Max(0, m_TempCreature.GetParameterValue(slot));
            }
        }
        return ids;
    }

    private void setThemeToGroup(ColorGroup colorGroup, CYOSColorTheme theme)
    {
        foreach (CYOSPartSlot slot in slotsOf(colorGroup))
        {
            if (ThemeIndexPartSlotDictionary.ContainsKey(slot))
            {
                m_TempCreature.SetParameterValue(slot, theme[ThemeIndexPartSlotDictionary[slot]].ID);
            }
        }
        applyColors(colorGroup, theme);
    }

    private void applyColors(ColorGroup colorGroup, CYOSColorTheme theme)
    {
        IPartFactory part = getPart(colorGroup.ParentPartSlot);
        if (part is CYOSBodyPart)
        {
            ((CYOSBodyPart)part).SetColors(theme, colorGroup);
        }
        else if (part is GearBase)
        {
            ((GearBase)part).SetColors(theme, colorGroup);
        }
        else if (part is Eyes)
        {
            ((Eyes)part).SetColors(theme, colorGroup);
        }
    }
}
