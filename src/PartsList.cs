/*
 * Reads parts lists from a text resource with Json.NET, then PartsListDatabase.ReadJSONFile fixes
 * each list up: it sets the "None" part's icon, sorts the parts by id and sorts every material's
 * palette indexes. PartsList depends on that id sort, because FindPart and its indexer use a
 * binary search. Each Part holds IGXMaterial entries. The color methods match a Unity Material to
 * one of them by name, then send each positive palette index through ColorDatabase to a theme slot
 * and write _Color or _Color1, _Color2 and so on. Lazily built singleton dictionaries turn slot
 * and class keys into localized or fixed English names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// IGX Material, The changing of colors in CYOS. Their Materials have to be double checked to see how this information coincides.
/// </summary>
public class IGXMaterial
{
    /// <summary>
    /// Unity appends " (Instance)" to the name of a material copied at runtime, so both forms of
    /// the eye material name are listed.
    /// </summary>
    private const string EyesSkin = "CYOS_Eyes_Skin";
    private const string EyesSkin2 = "CYOS_Eyes_Skin (Instance)";
    /// <summary>
    /// Count of leading characters dropped from both names in the fallback match of GetIgxMaterial;
    /// for example "P1234_Coat" and "P9876_Coat" both reduce to "_Coat" and therefore match.
    /// </summary>
    private const int CPartNumberLength = 5;

    /// <summary>
    /// Not read from JSON and starts empty; SetDefaultShaderColors reads it by channel position and
    /// only logs a warning when it has no entries.
    /// </summary>
    [JsonIgnore]
    public List<Color> DefaultColors;
    /// <summary>
    /// Not read from JSON; the only value set here is false in the constructor.
    /// </summary>
    [JsonIgnore]
    public bool DefaultColorsSet;

    /// <summary>
    /// Initializes a new instance of the IGXMaterial class.
    /// </summary>
    public IGXMaterial()
    {
        // Gives non-null, empty collections to a material whose JSON omits these keys, so the
        // Count checks in the color methods work.
        _name = string.Empty;
        Colors = new ArrayList();
        PaletIndexes = new List<int>();
        DefaultColors = new List<Color>();
        DefaultColorsSet = false;
    }

    public string _name { get; set; }

    /// <summary>
    /// Each element is handled as a Json.NET JContainer of four numbers (r, g, b, a), which the
    /// color code turns into a list and casts to float.
    /// </summary>
    [JsonProperty("_colors")]
    public ArrayList Colors { get; set; }

    /// <summary>
    /// Only positive entries are mapped to theme slots. ReadJSONFile sorts them ascending, so any
    /// zero or negative entries come first.
    /// </summary>
    [JsonProperty("_paletIndexes")]
    public List<int> PaletIndexes { get; set; }

    /// <summary>
    /// Dictionary of texture names and paths:
    /// Key = texture name
    /// Value = texture path
    /// </summary>
    [JsonProperty("_textures")]
    public ArrayList TexturesTemp { get; set; }

    /// <summary>
    /// Cache filled on the first read of Textures; later changes to TexturesTemp are not reflected
    /// in it.
    /// </summary>
    private Dictionary<string, string> texturesInternal;
    /// <summary>
    /// Gets or sets the textures.
    /// </summary>
    public Dictionary<string, string> Textures
    {
        get
        {
            // Each element's text is split on double quotes, so a pair written as "Diffuse":
            // "Tex/a" gives the pieces "", Diffuse, ": ", Tex/a, "" and pieces 1 and 3 become key
            // and value. A repeated texture name makes Dictionary.Add throw.
            if (texturesInternal == null)
            {
                texturesInternal = new Dictionary<string, string>();
                // for reasons unknown to me the textures enumerate as part character, texture path kvps
                foreach (var kvp in TexturesTemp)
                {
                    // strip the textures from the serialized string
                    var components = kvp.ToString().Split('"');
                    texturesInternal.Add(components[1], components[3]);
                }
            }
            return texturesInternal;
        }
    }

    /// <summary>
    /// Determines whether this instance is an eye IGXMaterial.
    /// </summary>
    /// <returns><c>true</c> if this instance is an eye IGXMaterial; otherwise, <c>false</c>.</returns>
    public bool IsEyeMaterial()
    {
        // The literal name "NULL" also counts as an eye material, as do the plain and instanced
        // eye names.
        if (_name == "NULL" || _name == EyesSkin || _name == EyesSkin2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the default shader color on the specified material.
    /// </summary>
    /// <param name="material">The material.</param>
    /// <param name="igxMaterial">The personalization, IGX and Character, For Personalizing of Characters.</param>
    public static void SetDefaultEyeShaderColors(Material material, IGXMaterial igxMaterial)
    {
        // Copies the JSON colors straight onto the material without any theme lookup. On the
        // CStandard shader only the first color goes to _Color. On other shaders color i goes to
        // _Color{i+1}, so three colors fill _Color1 to _Color3.
        material.SetFloat("_DiffuseBlend", 1.0F);
        if (igxMaterial != null)
        {
            // look for cstandard material
            if (material.shader.name == "CStandard")
            {
                // Needs at least one entry in Colors, and each entry needs four components.
                var c = ((Newtonsoft.Json.Linq.JContainer)igxMaterial.Colors[0]).ToList();
                // Assigning to Color32 rounds each component to a byte, and SetColor converts the
                // result back to Color.
                Color32 newColor = new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
                material.SetColor("_Color", newColor);
            }
            else
            {
                // Set the the base color used by the eyes or have it default to white if not set.
                for (int i = 0; i < igxMaterial.Colors.Count; ++i)
                {
                    var c = ((Newtonsoft.Json.Linq.JContainer)igxMaterial.Colors[i]).ToList();
                    Color32 newColor = new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
                    material.SetColor(string.Format("_Color{0}", (i + 1)), newColor);
                }
            }
        }
        material.SetFloat("_DiffuseBlend", 1.0F);
    }

    /// <summary>
    /// Sets the default shader color on the specified material.
    /// </summary>
    /// <param name="material">The material.</param>
    /// <param name="igxMaterial">The personalization, IGX and Character, For Personalizing of Characters.</param>
    public static void SetDefaultShaderColors(Material material, IGXMaterial igxMaterial, CYOSColorTheme theme)
    {
        // For each palette channel i, a positive index picks the theme color, or DefaultColors[i]
        // when that theme slot is marked default. A zero or negative index always uses
        // DefaultColors[0]. For example, PaletIndexes [0, 4] with a non-default slot for 4 gives
        // _Color1 = DefaultColors[0] and _Color2 = the theme color.
        material.SetFloat("_DiffuseBlend", 1.0F);
        if (igxMaterial != null)
        {
            if (igxMaterial.DefaultColors.Count == 0)
            {
                Debug.LogWarningFormat("No default colors available for material: {0}.", material.name);
            }
            else
            {
                for (int i = 0; i < igxMaterial.PaletIndexes.Count; i++)
                {
                    Color32 color;

                    int index = igxMaterial.PaletIndexes[i];

                    if (index > 0)
                    {
                        // PaletteIndexToThemeIndex must contain every positive palette index, and
                        // the theme must have the resulting slot.
                        int themeColorIndex = ColorDatabase.Instance.PaletteIndexToThemeIndex[index];
                        if (theme[themeColorIndex].IsDefault)
                        {
                            // DefaultColors needs at least as many entries as PaletIndexes for
                            // this indexing to stay in range.
                            color = igxMaterial.DefaultColors[i];
                        }
                        else
                        {
                            color = theme[themeColorIndex].Color;
                        }
                    }
                    else
                    {
                        color = igxMaterial.DefaultColors[0];
                    }

                    // CStandard exposes a single color property, so only the first channel is
                    // written before the loop stops.
                    if (material.shader.name == "CStandard")
                    {
                        material.SetColor("_Color", color);
                        break;
                    }

                    material.SetColor(string.Format("_Color{0}", i + 1), color);
                }
            }
        }
        material.SetFloat("_DiffuseBlend", 1.0F);
    }

    /// <summary>
    /// Gets the IGX material because sometimes they the materials are different then what is on the JSON. I'm not sure how this information coincides with the Character Override Data.
    /// </summary>
    /// <param name="partItem">The Item of information on the JSON</param>
    /// <param name="material">The material being processed.</param>
    /// <returns>The IGXMaterial.</returns>
    public static IGXMaterial GetIgxMaterial(Part partItem, Material material)
    {
        if (partItem == null)
        {
            return null;
        }

        // Removes Unity's instance suffix so a runtime copy matches the name stored in the JSON.
        var materialName = material.name.Replace(" (Instance)", string.Empty);

        IGXMaterial returnMaterial = null;
        // An exact name match is tried first, and the first match in list order wins.
        for (int i = 0; i < partItem._materials.Count; i++)
        {
            if (partItem._materials[i]._name == materialName)
            {
                returnMaterial = partItem._materials[i];
                break;
            }
        }

        // Fallback: compares names with their first CPartNumberLength characters removed, and logs
        // a warning when this finds a match.
        if (returnMaterial == null)
        {
            // attempt to prefix match
            if (materialName == null ||
                materialName.Length < CPartNumberLength)
            {
                // A name shorter than five characters can't be reduced, so no material is
                // returned.
                return null;
            }
            // ToCharArray(start, length) takes everything from index five to the end. A name of
            // exactly five characters reduces to an empty string, which cannot match, because
            // candidates must be longer than five characters.
            var partNumber = new string(materialName.ToCharArray(CPartNumberLength, materialName.Length - CPartNumberLength));

            for (int i = 0; i < partItem._materials.Count; i++)
            {
                if (partItem._materials[i]._name == null ||
                    partItem._materials[i]._name.Length <= CPartNumberLength)
                {
                    continue;
                }

                var findPartNumber = new string(partItem._materials[i]._name.ToCharArray(CPartNumberLength, partItem._materials[i]._name.Length - CPartNumberLength));
                if (findPartNumber == partNumber)
                {
                    returnMaterial = partItem._materials[i];
                    Debug.LogWarning("Using fallback for finding material on part " + partItem._materials[i]._name + " material name is" + materialName + " ideally this is fixed in parts.json");
                    break;
                }
            }
        }
        return returnMaterial;
    }

    /// <summary>
    /// Assigns the theme colors for the part this material belongs to, in other words the active part.
    /// </summary>
    /// <param name="theme">The selected theme.</param>
    /// <param name="materials">The materials that are being assigned on the object.</param>
    /// <param name="partItem">The part item selected.</param>
    /// <param name="defaultColorMaterialsToSkip">Special exception for default color behavior.</param>
    public static void AssignThemeColors(CYOSColorTheme theme, Material[] materials, Part partItem, List<Material> defaultColorMaterialsToSkip, ColorGroup colorGroup)
    {
        // If the Part is null from GetPartItem the colors cannot be set.
        if (partItem == null)
        {
            // The method returns without changing any material when there is no part data.
            Debug.LogError("Part was null attempting to assign color theme");
            return;
        }

        // Each material is handled on its own; a skipped material keeps whatever colors it already
        // had.
        for (int materialIndex = 0; materialIndex < materials.Length; ++materialIndex)
        {
            // Do not change colors on default color materials.
            if (defaultColorMaterialsToSkip.Contains(materials[materialIndex]))
            {
                continue;
            }

            // The part number is used to determine what color the part employs.
            IGXMaterial igxMaterial = GetIgxMaterial(partItem, materials[materialIndex]);
            // A material with no matching entry is left unchanged after the warning.
            if (igxMaterial == null)
            {
                Debug.LogWarningFormat("Could not find IGXMaterial: {0} Part Item Name: {1} Part ID: {2}.", materials[materialIndex].name, partItem._name, partItem._id);
                continue;
            }

            // Do not attempt to set colors on parts that do not have supported colors.
            if (igxMaterial.PaletIndexes.Count == 0)
            {
                continue;
            }

            // Eyes are not themed follow the defaults that are in the rigs, you can have other kinds of methods that can assign colors to Eyes like the body parts.
            if (igxMaterial.IsEyeMaterial())
            {
                continue;
            }

            // set foreground color if available
            if (materials[materialIndex].shader.name == "CStandard")
            {
                if (igxMaterial.PaletIndexes.Count > 0)
                {
                    int index = igxMaterial.PaletIndexes[0];
                    if (index > 0)
                    {
                        // The color is set only when the index maps to a valid slot that the given
                        // colorGroup contains; otherwise the material keeps its current color.
                        CYOSPartSlot partSlot = CYOSBodyPart.CYOSPartSlotForPaletIndex[index];
                        //Check if the part is allowed color assignment based on the specific group
                        if (partSlot != CYOSPartSlot.invalid && colorGroup.ContainsPartSlot(partSlot))
                        {
                            int themeIndex = ColorDatabase.Instance.PaletteIndexToThemeIndex[index];
                            // A theme slot number past the end of the theme logs a warning instead
                            // of indexing out of range.
                            if (themeIndex < theme.Count) //incase any of the materials are extended in length, we dont want to setcolor with an IndexOutOfRange
                            {
                                //the m_palette or the theme is only 15 colors, deep colors are no longer something used.
                                Color32 color = theme[themeIndex].Color;

                                // If the color is set to default, use the default color value from the JSON rather than what is in the theme.
                                if (theme[themeIndex].IsDefault && igxMaterial.Colors.Count > 0)
                                {
                                    //We are assigning colors whether they are part of the theme or not, we need to consult the GC_FX_Char_CYOS_customization.json and
                                    //get the default color per material item.
                                    var c = ((Newtonsoft.Json.Linq.JContainer)igxMaterial.Colors[0]).ToList();
                                    color = new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
                                }

                                materials[materialIndex].SetColor("_Color", color);
                            }
                            else
                            {
                                Debug.LogWarning("The themeIndex has no color defined.");
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("There was not a palette index for material:" + materials[materialIndex].name);
                }
                // Skips the multi-channel path below, which is only for shaders with numbered
                // color properties.
                continue;
            }

            // process remaining colors using appropriate property name
            int materialColorIndex = 0;
            for (int i = 0; i < igxMaterial.PaletIndexes.Count; i++)
            {
                int index = igxMaterial.PaletIndexes[i];
                if (index > 0)
                {
                    // The counter grows before the group check, so a channel outside colorGroup
                    // still takes its number, and the channels after it keep their positions.
                    ++materialColorIndex;
                    CYOSPartSlot partSlot = CYOSBodyPart.CYOSPartSlotForPaletIndex[index];
                    //Check if the part is allowed color assignment based on the specific group
                    //This also makes sure the color theme does NOT get applied if the colorGroup does not contain the part slot.
                    //the reasoning for doign this is that in the base part creator the colors are set to default because and then the color
                    //theme is set, thus messing up my color picker.  UDE-805
                    if (partSlot != CYOSPartSlot.invalid && colorGroup.ContainsPartSlot(partSlot))
                    {
                        int themeIndex = ColorDatabase.Instance.PaletteIndexToThemeIndex[index];
                        if (themeIndex < theme.Count) //incase any of the materials are extended in length, we dont want to setcolor with an IndexOutOfRange
                        {
                            //the m_palette or the theme is only 15 colors, deep colors are no longer something used.
                            Color32 color = theme[themeIndex].Color;

                            // If the color is set to default, use the default color value from the JSON rather than what is in the theme.
                            if (theme[themeIndex].IsDefault && igxMaterial.Colors.Count >= materialColorIndex)
                            {
                                //We are assigning colors whether they are part of the theme or not, we need to consult the GC_FX_Char_CYOS_customization.json and
                                //get the default color per material item.  
                                var c = ((Newtonsoft.Json.Linq.JContainer)igxMaterial.Colors[materialColorIndex - 1]).ToList();
                                color = new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
                            }

                            // Inverted parts swap channels using 3 - n: channel 1 goes to _Color2
                            // and channel 2 to _Color1, while a third channel would map to
                            // _Color0.
                            if (partItem._invertColors)
                            {
                                materials[materialIndex].SetColor(string.Format("_Color{0}", 3 - materialColorIndex), color);
                            }
                            else
                            {
                                materials[materialIndex].SetColor(string.Format("_Color{0}", materialColorIndex), color);
                            }
                            // _DiffuseBlend is set only on materials where at least one color was
                            // actually written.
                            materials[materialIndex].SetFloat("_DiffuseBlend", 1.0F);
                        }
                        else
                        {
                            Debug.LogWarning("The themeIndex has no color defined.");
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// At one point these were used to bounce the shoulder guards to make them appear to be be fitted on the background, It was suscepticle to bugs when switching between male to female. The theory was that
/// they needed to automatically bounce.
/// </summary>
public class Offsets
{
    /// <summary>
    /// All three offsets start at zero when the JSON omits them.
    /// </summary>
    public Offsets()
    {
        offsetArmsFrontBack = 0;
        offsetArmsInOut = 0;
        offsetArmsUpDown = 0;
    }

    public double offsetArmsFrontBack { get; set; }

    public double offsetArmsInOut { get; set; }

    public double offsetArmsUpDown { get; set; }
}

/// <summary>
/// Attribues for EQUIPPED ITEMS.
/// </summary>
public class Attributes
{
    public Attributes()
    {
    }
    
    /// <summary>
    /// Nullable so a missing JSON value can be told apart from zero; Armor and the other plain
    /// getters give 0 when it is absent.
    /// </summary>
    public int? eCA_CyosArmor { get; set; }

    public int Armor
    {
        get { return this.eCA_CyosArmor.HasValue ? this.eCA_CyosArmor.Value : 0; }
    }

    public int? eCA_CyosSpeed { get; set; }

    public int Speed
    {
        get { return this.eCA_CyosSpeed.HasValue ? this.eCA_CyosSpeed.Value : 0; }
    }

    public int? eCA_CyosLuck { get; set; }

    public int Luck
    {
        get { return this.eCA_CyosLuck.HasValue ? this.eCA_CyosLuck.Value : 0; }
    }

    public int? eCA_CyosAttack { get; set; }

    public int Attack
    {
        get { return this.eCA_CyosAttack.HasValue ? this.eCA_CyosAttack.Value : 0; }
    }
}

/// <summary>
/// A single CYOS Part for character customization
/// </summary>
public class Part : IComparable<Part>
{
    /// <summary>
    /// FindPart builds a Part with only the id set and uses it as the key for its binary search.
    /// </summary>
    public Part(int ID)
        : this()
    {
        _id = ID;
    }

    public Part()
    {
        // A public field rather than a property; Json.NET still fills it from the JSON.
        _invertColors = false;
    }

    public Attributes _attributes { get; set; }

    public Offsets _offsets { get; set; }

    public List<IGXMaterial> _materials { get; set; }

    public Dictionary<string, string> _attachmentModels { get; set; }

    public int _id { get; set; }

    public string _name { get; set; }

    public string _iconGuiMaterial { get; set; }

    public string _assetPath { get; set; }

    public string _partType { get; set; }

    public string _partNumber { get; set; }

    public string _charClass { get; set; }

    public int _classFlags { get; set; }

    public bool _invertColors;

    public string _playSoundOnSelection { get; set; }

    public string _acquisitionMethod { get; set; }

    /// <summary>
    /// Set only through the _rarity setter; assigning PartRarity directly does not change _rarity.
    /// </summary>
    public PartRarity PartRarity;

    private string m_Rarity;
    public string _rarity { 
        get {
            return m_Rarity;
        }
        set {
            m_Rarity = value;
            // Maps the JSON rarity keys to the enum: Mythic becomes Ultimate, and null or any
            // unknown key falls back to Common.
            switch (value)
            {
                case "eCLR_Common":
                    PartRarity = PartRarity.Common;
                    break;
                case "eCLR_Rare":
                    PartRarity = PartRarity.Rare;
                    break;
                case "eCLR_Epic":
                    PartRarity = PartRarity.Epic;
                    break;
                case "eCLR_Mythic":
                    PartRarity = PartRarity.Ultimate;
                    break;
                default:
                    PartRarity = PartRarity.Common;
                    break;
            }
        } }

    /// <summary>
    /// Orders parts by ascending id, which is what SortByID and the binary search in FindPart rely
    /// on; a null part compares as equal.
    /// </summary>
    public int CompareTo(Part part)
    {
        if (part == null)
        {
            return 0;
        }
        else
        {
            // For example, ids 7 and 12 give -5, so the part with id 7 sorts first.
            return _id - part._id;
        }
    }

    /// <summary>
    /// Gives the first eye material in list order, or null when there is none; _materials must not
    /// be null.
    /// </summary>
    public IGXMaterial FindEyeMaterial()
    {
        foreach(IGXMaterial material in _materials)
        {
            if(material.IsEyeMaterial())
            {
                return material;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds an English key from rarity, an optional class and the slot name, then localizes the
    /// whole string. For example, a Rare eCPT_WeaponPrimary part with class eCCC_Knight gives "Rare
    /// Knight Weapon".
    /// </summary>
    public string GetPartDisplayType()
    {
        string tempPartRarity = string.Empty;
        switch (this.PartRarity)
        {
            case PartRarity.Common:
                tempPartRarity = "Common ";
                break;
            case PartRarity.Rare:
                tempPartRarity = "Rare ";
                break;
            case PartRarity.Epic:
                tempPartRarity = "Epic ";
                break;
            case PartRarity.Ultimate:
                tempPartRarity = "Ultimate ";
                break;
        }
        
        string tempClass = string.Empty;
        // Only weapons get a class prefix. GetNonLocalized throws KeyNotFoundException for a class
        // key missing from the dictionary.
        tempClass = this._partType == "eCPT_WeaponPrimary" ? ClassStringToNameDictionary.Instance.GetNonLocalized(this._charClass) + " " : string.Empty;

        string finalPartType = PartTypeDictionary.Instance.GetNonLocalized(this._partType);
        // handle special case for djinni flags
        if(_classFlags == 128)
        {
            if(_partType == "eCPT_Legs")
            {
                tempClass = ClassStringToNameDictionary.Instance.GetNonLocalized("eCCC_Djinni") + " ";
                finalPartType = "Tasset";
            }
            else if (_partType == "eCPT_Tail")
            {
                tempClass = ClassStringToNameDictionary.Instance.GetNonLocalized("eCCC_Djinni") + " ";
            }
        }

        return LocalizationManager.GetText(tempPartRarity + tempClass + finalPartType);
    }

    /// <summary>
    /// True when any material has at least one positive palette index. The break only leaves the
    /// inner loop, but the result can no longer change.
    /// </summary>
    public bool ColorCanBeModified()
    {
        bool modifiable = false;

        foreach (var material in _materials)
        {
            foreach (var paletIndex in material.PaletIndexes)
            {
                if (paletIndex > 0)
                {
                    modifiable = true;
                    break;
                }
            }
        }
        return modifiable;
    }
}

/// <summary>
/// Dictionary of all CYOS part slot names (which come from the localization manager)
/// So that we can find the localization key from the slot name key
/// Key = slot name key
/// Value = localized slot name derived from slot name key
/// </summary>
public class PartTypeDictionary : Dictionary<string, string>
{
    /// <summary>
    /// Prefix that keeps the fixed English entries apart from the localized ones in this same
    /// dictionary.
    /// </summary>
    private const string NONLOCALMARK = "\xEC40";
    private static PartTypeDictionary m_Instance = null;
    /// <summary>
    /// Localized values are read once, when Instance is first used, and then kept as they are.
    /// </summary>
    private PartTypeDictionary() : base()
    {
        string slotname = "eCPT_";
        Add(slotname + "ArmorArms",     LocalizationManager.GetText("Arm Guards"));
        Add(slotname + "Shoulder",      LocalizationManager.GetText("Shoulder Guards"));
        Add(slotname + "ArmorLegs",     LocalizationManager.GetText("Leg Guards"));
        Add(slotname + "Backpack",      LocalizationManager.GetText("Backpack"));
        Add(slotname + "Helmet",        LocalizationManager.GetText("Headgear"));
        Add(slotname + "Head",          LocalizationManager.GetText("Head"));
        Add(slotname + "Torso",         LocalizationManager.GetText("Chest"));
        Add(slotname + "Arms",          LocalizationManager.GetText("Arms"));
        Add(slotname + "Legs",          LocalizationManager.GetText("Legs"));
        Add(slotname + "WeaponPrimary", LocalizationManager.GetText("Weapon"));
        Add(slotname + "Tail",          LocalizationManager.GetText("Tail"));
        Add(slotname + "Ears",          LocalizationManager.GetText("Ears"));
        Add(slotname + "Effect",        LocalizationManager.GetText("Aura"));

        // also add for the nonlocal versions of the slot names
        Add(NONLOCALMARK + slotname + "ArmorArms",      "Arm Guards");
        Add(NONLOCALMARK + slotname + "Shoulder",       "Shoulder Guards");
        Add(NONLOCALMARK + slotname + "ArmorLegs",      "Leg Guards");
        Add(NONLOCALMARK + slotname + "Backpack",       "Backpack");
        Add(NONLOCALMARK + slotname + "Helmet",         "Headgear");
        Add(NONLOCALMARK + slotname + "Head",           "Head");
        Add(NONLOCALMARK + slotname + "Torso",          "Chest");
        Add(NONLOCALMARK + slotname + "Arms",           "Arms");
        Add(NONLOCALMARK + slotname + "Legs",           "Legs");
        Add(NONLOCALMARK + slotname + "WeaponPrimary",  "Weapon");
        Add(NONLOCALMARK + slotname + "Tail",           "Tail");
        Add(NONLOCALMARK + slotname + "Ears",           "Ears");
        Add(NONLOCALMARK + slotname + "Effect",         "Aura");
    }
    /// <summary>
    /// Built on first access and kept for the life of the program.
    /// </summary>
    public static PartTypeDictionary Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new PartTypeDictionary();
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// Gives the fixed English name; an unknown slot key throws KeyNotFoundException.
    /// </summary>
    public string GetNonLocalized(string key)
    {
        return this[NONLOCALMARK + key];
    }
}

/// <summary>
/// Dictionary used to find the player's visible class (i.e. the human-readable class enum)
/// from the eCCC class string in the CYOS parts list.  This should be used for UI label text.
/// Key = eCCC class name from CYOS parts list
/// Value = visible class name (i.e. the human-readable class enum string)
/// </summary>
public class ClassStringToNameDictionary : Dictionary<string, string>
{
    private const string NONLOCALMARK = "\xEC40";
    private static ClassStringToNameDictionary m_Instance = null;
    /// <summary>
    /// Same layout as PartTypeDictionary: one localized entry and one prefixed English entry for
    /// each of the ten eCCC class keys.
    /// </summary>
    private ClassStringToNameDictionary() : base()
    {
        string classname = "eCCC_";
        Add(classname + "Wizard",       LocalizationManager.GetText("Sorcerer"));
        Add(classname + "Gunslinger",   LocalizationManager.GetText("Quickshot"));
        Add(classname + "Djinni",       LocalizationManager.GetText("Swashbuckler"));
        Add(classname + "Knight",       LocalizationManager.GetText("Knight"));
        Add(classname + "Archer",       LocalizationManager.GetText("Bowslinger"));
        Add(classname + "Bazooker",     LocalizationManager.GetText("Bazooker"));
        Add(classname + "Barbarian",    LocalizationManager.GetText("Smasher"));
        Add(classname + "Brawler",      LocalizationManager.GetText("Brawler"));
        Add(classname + "Ninja",        LocalizationManager.GetText("Ninja"));
        Add(classname + "Dervish",      LocalizationManager.GetText("Sentinel"));

        // also add for the nonlocal versions of the slot names
        Add(NONLOCALMARK + classname + "Wizard",     "Sorcerer");
        Add(NONLOCALMARK + classname + "Gunslinger", "Quickshot");
        Add(NONLOCALMARK + classname + "Djinni",     "Swashbuckler");
        Add(NONLOCALMARK + classname + "Knight",     "Knight");
        Add(NONLOCALMARK + classname + "Archer",     "Bowslinger");
        Add(NONLOCALMARK + classname + "Bazooker",   "Bazooker");
        Add(NONLOCALMARK + classname + "Barbarian",  "Smasher");
        Add(NONLOCALMARK + classname + "Brawler",    "Brawler");
        Add(NONLOCALMARK + classname + "Ninja",      "Ninja");
        Add(NONLOCALMARK + classname + "Dervish",    "Sentinel");
    }
    public static ClassStringToNameDictionary Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ClassStringToNameDictionary();
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// Gives the fixed English class name; an unknown class key throws KeyNotFoundException.
    /// </summary>
    public string GetNonLocalized (string key)
    {
        return this[NONLOCALMARK + key];
    }
}

/// <summary>
/// Dictionary used to find the player's visible class (i.e. the human-readable class enum)
/// from the FightingClass enum.  This should be used for UI label text.
/// Key = FightingClass enum
/// Value = visible class name (i.e. the human-readable class enum string)
/// </summary>
public class ClassEnumToNameDictionary : Dictionary<FightingClass, string>
{
    private static ClassEnumToNameDictionary m_Instance = null;
    /// <summary>
    /// Keyed by FightingClass instead of the eCCC string; the values are localized once, when
    /// Instance is first used.
    /// </summary>
    private ClassEnumToNameDictionary() : base()
    {
        Add(FightingClass.Mage,     LocalizationManager.GetText("Sorcerer"));
        Add(FightingClass.Pistol,   LocalizationManager.GetText("Quickshot"));
        Add(FightingClass.Blades,   LocalizationManager.GetText("Swashbuckler"));
        Add(FightingClass.Sword,    LocalizationManager.GetText("Knight"));
        Add(FightingClass.Archer,   LocalizationManager.GetText("Bowslinger"));
        Add(FightingClass.Bazooka,  LocalizationManager.GetText("Bazooker"));
        Add(FightingClass.Club,     LocalizationManager.GetText("Smasher"));
        Add(FightingClass.Fist,     LocalizationManager.GetText("Brawler"));
        Add(FightingClass.Thrown,   LocalizationManager.GetText("Ninja"));
        Add(FightingClass.Doubler,  LocalizationManager.GetText("Sentinel"));
    }
    public static ClassEnumToNameDictionary Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ClassEnumToNameDictionary();
            }
            return m_Instance;
        }
    }
}

/// <summary>
/// Gives each of the ten FightingClass values a fixed, unlocalized string that differs in several
/// cases from the display names above.
/// </summary>
public class TallarexEnumToNameDictionary : Dictionary<FightingClass, string>
{
    private static TallarexEnumToNameDictionary m_Instance = null;
    private TallarexEnumToNameDictionary() : base()
    {
        Add(FightingClass.Mage, "Shaman");
        Add(FightingClass.Pistol, "Pistols");
        Add(FightingClass.Blades, "Blades");
        Add(FightingClass.Sword, "Sword");
        Add(FightingClass.Archer, "Archer");
        Add(FightingClass.Bazooka, "Bazooka");
        Add(FightingClass.Club, "Club");
        Add(FightingClass.Fist, "Fists");
        Add(FightingClass.Thrown, "Ninja");
        Add(FightingClass.Doubler, "Doubler");
    }
    public static TallarexEnumToNameDictionary Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new TallarexEnumToNameDictionary();
            }
            return m_Instance;
        }
    }
}

/// <summary>
/// Dictionary used to find the player's UI icons
/// Key = eCCC class name from CYOS parts list
/// Value = UI equipment slot icons.
/// </summary>
public class ClassIconDictionary : Dictionary<string, string>
{
    private static ClassIconDictionary m_Instance = null;
    /// <summary>
    /// Each value is the localized text of the given key, with the same ten eCCC class keys as
    /// ClassStringToNameDictionary.
    /// </summary>
    private ClassIconDictionary() : base()
    {
        string classname = "eCCC_";
        Add(classname + "Wizard",       LocalizationManager.GetText("Mage"));
        Add(classname + "Gunslinger",   LocalizationManager.GetText("Pistol"));
        Add(classname + "Djinni",       LocalizationManager.GetText("Blades"));
        Add(classname + "Knight",       LocalizationManager.GetText("Sword"));
        Add(classname + "Archer",       LocalizationManager.GetText("Archer"));
        Add(classname + "Bazooker",     LocalizationManager.GetText("Bazooka"));
        Add(classname + "Barbarian",    LocalizationManager.GetText("Club"));
        Add(classname + "Brawler",      LocalizationManager.GetText("Fist"));
        Add(classname + "Ninja",        LocalizationManager.GetText("Thrown"));
        Add(classname + "Dervish",      LocalizationManager.GetText("Doubler"));
    }
    public static ClassIconDictionary Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ClassIconDictionary();
            }
            return m_Instance;
        }
    }
}
/// <summary>
/// A complete list of all equippable CYOS parts for character customization,
/// deserialized from the GC_FX_Char_CYOS_customization.json file
/// </summary>
[JsonObject]
public class PartsList : IEnumerable<Part>
{
    /// <summary>
    /// Json.NET sets this through the protected setter because of JsonProperty.
    /// </summary>
    [JsonProperty]
    public string ListName { get; protected set; }

    /// <summary>
    /// Private, but still filled by Json.NET because of JsonProperty.
    /// </summary>
    [JsonProperty]
    private List<Part> List = new List<Part>();
#region ILIST and IENUMERABLE methods
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    public int Count
    {
        get { return List.Count; }
    }
#endregion

    /// <summary>
    /// Binary search by id through Part.CompareTo; the list must be sorted with SortByID, or
    /// results are unreliable. Returns null when the id is absent, and any one matching part when
    /// ids repeat.
    /// </summary>
    public Part FindPart(int partID)
    {
        Part part = null;
        int index = List.BinarySearch(new Part(partID));
        if (index >= 0)
        {
            part = List[index];
        }
        return part;
    }

    /// <summary>
    /// Gives an empty string, not null, when the id is not found.
    /// </summary>
    public string FindPartName(int partID)
    {
        string name = string.Empty;
        Part part = FindPart(partID);
        if (part != null)
        {
            name = part._name;
        }
        return name;
    }

    /// <summary>
    /// Linear scan that gives the first part with exactly this name, or null.
    /// </summary>
    public Part FindPartByName(string name)
    {
        Part part = null;
        foreach(Part p in List)
        {
            if (p._name == name)
            {
                part = p;
                break;
            }
        }
        return part;
    }

    /// <summary>
    /// Read-only indexer to retrieve a part using the part ID
    /// </summary>
    public Part this[int id]
    {
        get
        {
            return FindPart(id);
        }
    }

    /// <summary>
    /// Implement the IEnumerable interface
    /// </summary>
    /// <returns></returns>
    public IEnumerator<Part> GetEnumerator()
    {
        return List.GetEnumerator();
    }

    public void SortByID()
    {
        List.Sort();
    }

    /// <summary>
    /// Matches class flags exactly and lazily, only while the caller enumerates. FindPartsList
    /// instead keeps any part that shares a bit.
    /// </summary>
    public IEnumerable<Part> GetFilteredList(int classFlags)
    {
        foreach(Part part in this)
        {
            if (part._classFlags == classFlags)
            {
                yield return part;
            }
        }
        
    }

    /// <summary>
    /// Called from the parse of the JSON file
    /// </summary>
    public void Add(Part part)
    {
        List.Add(part);
    }

    /// <summary>
    /// Retrieve a part at a specific index
    /// </summary>
    public Part GetPartAtIndex(int index)
    {
        // An index outside 0 to Count - 1 gives null instead of throwing.
        Part p = null;
        if ((index >= 0) && (index < List.Count))
        {
            p = List[index];
        }
        return p;
    }
    // Checks whether any part in this list is unlocked but has not been viewed yet.
    public bool CheckForNewPart(UnlocksManager unlocksManager)
    {
        bool newPartDetected = false;
        foreach(Part part in this)
        {
            // Stops at the first part that is unlocked but not yet viewed.
            if (unlocksManager.IsPartUnlocked(part._id) && !unlocksManager.HasPartBeenViewed(part._id))
            {
                newPartDetected = true;
                break;
            }
        }
        return newPartDetected;
    }

    /// <summary>
    /// Fills the given Attributes and returns whether the part exists. Found values are copied as
    /// they are, nulls included; a missing part gives zeros. A found part must have non-null
    /// _attributes.
    /// </summary>
    public bool GetPartAttributes(int partID, Attributes attributes)
    {
        Part part = FindPart(partID);
        if (part != null)
        {
            attributes.eCA_CyosArmor = part._attributes.eCA_CyosArmor;
            attributes.eCA_CyosAttack = part._attributes.eCA_CyosAttack;
            attributes.eCA_CyosLuck = part._attributes.eCA_CyosLuck;
            attributes.eCA_CyosSpeed = part._attributes.eCA_CyosSpeed;
        }
        else
        {
            attributes.eCA_CyosArmor  = 0;
            attributes.eCA_CyosAttack = 0;
            attributes.eCA_CyosLuck   = 0;
            attributes.eCA_CyosSpeed  = 0;
        }
        return (part != null);
    }
}

/// <summary>
/// A list containing all of the partslists in the GC_FX_Char_CYOS_customization.json file
/// </summary>
public class PartsListDatabase : List<PartsList>
{
    /// <summary>
    /// Initializes a new instance of the PartsListDatabase class.
    /// </summary>
    public PartsListDatabase() : base()
    {
    }

    /// <summary>
    /// Open the JSON file named fileName, and deserialize it into memory
    /// </summary>
    public bool ReadJSONFile(string fileName)
    {
        bool success = false;

        // Deserialize the json file into the object model
        try
        {
            // Resources.Load gives null for a missing resource; the following line then throws,
            // and the catch turns that into a false result.
            TextAsset asset = Resources.Load<TextAsset>(fileName);
            var newList = JsonConvert.DeserializeObject<List<PartsList>>(asset.text);
            // Once the file is deserialized we need to do some fixup of the list.
            // Since JSON does not let us set the icons for a part, set them up now to simplify later code.
            foreach (PartsList list in newList)
            {
                Part part = list.FindPartByName("None");
                if (part != null)
                {
                    part._iconGuiMaterial = "UI/PartsPicker/EditNoneIcon";
                }
                // Required by FindPart's binary search.
                list.SortByID();

                //Sorting Palettes by range to avoid Exceptions when applying themes, PaintBucket
                foreach(Part p in list)
                {
                    if (p._materials != null)
                    {
                        foreach (IGXMaterial material in p._materials)
                        {
                            if (material.PaletIndexes != null)
                            {
                                // Ascending order puts zero palette entries first, which the
                                // CStandard path in AssignThemeColors relies on.
                                material.PaletIndexes.Sort();
                            }
                        }
                    }
                }
                // Appends to this database, so a second call adds every list again, and
                // FindPartsList keeps returning the first copy.
                Add(list);
            }
            // Only reached when every list was processed. After an exception, lists already added
            // stay in the database, but the result is false.
            success = true;
        }
        catch (Exception ex)
        {
            Debug.LogError("Exception: " + ex.ToString());
        }

        return (success);  // return whether or not we were successful reading the entire file.
    }

    /// <summary>
    /// Find the requested partslist by comparing the name of the partslist with the string.
    /// </summary>
    public PartsList FindPartsList(string name)
    {
        PartsList partsList = null;
        foreach(var list in this)
        {
            if(list.ListName == name)
            {
                partsList = list;
                break;
            }
        }
        return partsList;
    }

    /// <summary>
    /// A negative classFlags returns the shared list unfiltered. Otherwise a new list keeps parts
    /// that share a bit with classFlags or have no flags at all: with classFlags 5, a part with
    /// flags 4 or 0 is kept and one with flags 2 is dropped. The source is already sorted, so the
    /// copy stays in id order for FindPart.
    /// </summary>
    public PartsList FindPartsList(string name, int classFlags)
    {
        PartsList partsList = FindPartsList(name);

        if (partsList != null && classFlags >= 0)
        {
            PartsList compatibleParts = new PartsList();
            foreach (var part in partsList)
            {
                if ((part._classFlags & classFlags) > 0 || part._classFlags == 0)
                {
                    compatibleParts.Add(part);
                }
            }
            partsList = compatibleParts;
        }

        // An empty or missing list is only logged; the caller still gets the empty list or null.
        if (partsList == null || partsList.ToList().Count == 0)
        {
            Debug.LogError("No parts in list!!: " + name);
        }
        return partsList;
    }

    /// <summary>
    /// Finds the each parts list by name and checks to see if the user has a new part.
    /// </summary>
    public bool CheckForNewPart(string partsListName, UnlocksManager unlocksManager)
    {
        bool newPartDetected = false;
        PartsList pl = FindPartsList(partsListName);
        if (pl != null)
        {
            newPartDetected = pl.CheckForNewPart(unlocksManager);
        }
        return newPartDetected;
    }

    /// <summary>
    /// Checks each parts list to see if the user has a new part.
    /// </summary>
    public bool CheckForNewPart(UnlocksManager unlocksManager)
    {
        bool newPartDetected = false;
        foreach (PartsList pl in this)
        {
            if (pl.CheckForNewPart(unlocksManager))
            {
                newPartDetected = true;
                break;
            }
        }
        return newPartDetected;
    }
}
