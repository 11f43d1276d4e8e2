/*
 * Loads the game's colour data from Resources at initialisation. It reads the palette colours, a
 * map from palette index to theme index, and the preset themes. Each theme colour is snapped to
 * its nearest palette colour, so every preset holds palette entries with real IDs. It then answers
 * lookups by ID, name and colour IDs, and picks random colours or themes, optionally limited to an
 * element.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ColorDatabase : SingletonBehavior<ColorDatabase>
{
    public static UnityEngine.Color COMMON_COLOR = new UnityEngine.Color(0.5294118f, 0.88235295f, 1f);

    public static UnityEngine.Color RARE_COLOR = new UnityEngine.Color(1f, 0.52156866f, 0.96862745f);

    public static UnityEngine.Color EPIC_COLOR = new UnityEngine.Color(0.22745098f, 0.8392157f, 0.23137255f);

    public static UnityEngine.Color MYTHIC_COLOR = new UnityEngine.Color(1f, 0.85882354f, 0f);

    /// <summary>
    /// The preset themes, made only of palette colours, in the order they were read.
    /// </summary>
    public List<CYOSColorTheme> ColorThemes = new List<CYOSColorTheme>();

    /// <summary>
    /// The palette, where each colour's ID equals its position in this list.
    /// </summary>
    public List<CYOSColor> Colors = new List<CYOSColor>();

    /// <summary>
    /// Deserialised from Colors/ThemeIndexToPaletteIndex.
    /// </summary>
    public Dictionary<int, int> PaletteIndexToThemeIndex { get; private set; }

    /// <summary>
    /// A cache for GetPaletteIndexes, filled on the first request for each theme index.
    /// </summary>
    private Dictionary<int, List<int>> themeToPaletteIndex { get; set; }

    /// <summary>
    /// The palette must be filled before BuildIndexedColors runs, because it resolves
    /// nearest-colour IDs through GetColor.
    /// </summary>
    protected override void InitializeInternal()
    {
        base.InitializeInternal();

        var themeList = new ColorThemeList();
        themeList.ReadJSONFile("Colors/ColorThemeList");

        var lookupTable = new ColorLookUpTable();
        lookupTable.ReadJSONFile("Colors/ColorList");

        // The lookup-table position becomes the CYOSColor ID, which ties an ID to the order of
        // ColorList.
        for (int index = 0; index < lookupTable.Count; index++)
        {
            Colors.Add(new CYOSColor(
                lookupTable[index].ColorInts.red,
                lookupTable[index].ColorInts.green,
                lookupTable[index].ColorInts.blue,
                index,
                lookupTable[index].Description));
        }

        var jsonText = Resources.Load("Colors/ThemeIndexToPaletteIndex") as TextAsset;
        PaletteIndexToThemeIndex = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, int>>(jsonText.ToString());

        themeToPaletteIndex = new Dictionary<int, List<int>>(7);

        // BuildIndexedColors is the only theme builder called here, so ColorThemes holds
        // palette-snapped colours.
        BuildIndexedColors(themeList, lookupTable);
    }

    /// <summary>
    /// Collects each value of PaletteIndexToThemeIndex that is also a key mapping to themeIndex,
    /// with no duplicates. The list is cached, so later changes to the dictionary are not
    /// reflected.
    /// </summary>
    public List<int> GetPaletteIndexes(int themeIndex)
    {
        if (!themeToPaletteIndex.ContainsKey(themeIndex))
        {
            var list = new List<int>();
            foreach (var kvp in PaletteIndexToThemeIndex)
            {
                if (PaletteIndexToThemeIndex.ContainsKey(kvp.Value) &&
                    PaletteIndexToThemeIndex[kvp.Value] == themeIndex &&
                    !list.Contains(kvp.Value))
                {
                        list.Add(kvp.Value);
                }
            }
            themeToPaletteIndex.Add(themeIndex, list);
        }

        return themeToPaletteIndex[themeIndex];

    }

    public IGXMaterial ThemeIndexToIgxMaterial(CYOSColorTheme theme, int themeIndex, Material[] renderMaterials)
    {
        return null;
    }

    private void BuildOriginalColors(ColorThemeList themeList)
    {
        for (int index = 0; index < themeList.Count; index++)
        {
            ColorThemes.Add(new CYOSColorTheme(
                new CYOSColor((int)(themeList[index][0].r * 255.0f), (int)(themeList[index][0].g * 255.0f), (int)(themeList[index][0].b * 255.0f), 0, "Color"),
                new CYOSColor((int)(themeList[index][1].r * 255.0f), (int)(themeList[index][1].g * 255.0f), (int)(themeList[index][1].b * 255.0f), 0, "Color"),
                new CYOSColor((int)(themeList[index][2].r * 255.0f), (int)(themeList[index][2].g * 255.0f), (int)(themeList[index][2].b * 255.0f), 0, "Color"),
                new CYOSColor((int)(themeList[index][3].r * 255.0f), (int)(themeList[index][3].g * 255.0f), (int)(themeList[index][3].b * 255.0f), 0, "Color"),
                new CYOSColor((int)(themeList[index][4].r * 255.0f), (int)(themeList[index][4].g * 255.0f), (int)(themeList[index][4].b * 255.0f), 0, "Color"),
                themeList[index].Description, themeList[index].Element));
        }
    }

    /// <summary>
    /// For each of a theme's five colours, picks the lookup-table entry with the smallest
    /// straight-line RGB distance, ignoring alpha. For example, for pure red, an entry at (0.9, 0,
    /// 0) at distance 0.1 beats (1, 0.2, 0) at distance 0.2.
    /// </summary>
    private void BuildIndexedColors(ColorThemeList themeList, ColorLookUpTable lookupTable)
    {
        for (int themeIndex = 0; themeIndex < themeList.Count; themeIndex++)
        {
            int[] themeColorId = new int[5];
            for (int colorIndex = 0; colorIndex < 5; colorIndex++)
            {
                Color color = themeList[themeIndex][colorIndex];
                Vector3 color3 = new Vector3(color.r, color.g, color.b);
                // The strict < comparison below means that when distances tie, the lower colour ID
                // wins.
                float min = float.MaxValue;
                for (int colorId = 0; colorId < lookupTable.Count; colorId++)
                {
                    Color tableColor = lookupTable[colorId].ColorInts.GetColor();
                    Vector3 tableColor3 = new Vector3(tableColor.r, tableColor.g, tableColor.b);
                    var distance = (tableColor3 - color3).magnitude;
                    if (distance < min)
                    {
                        min = distance;
                        themeColorId[colorIndex] = colorId;
                    }
                }

            }

            // Name and element are copied from the source theme.
            ColorThemes.Add(new CYOSColorTheme(
                GetColor(themeColorId[0]),
                GetColor(themeColorId[1]),
                GetColor(themeColorId[2]),
                GetColor(themeColorId[3]),
                GetColor(themeColorId[4]),
                themeList[themeIndex].Description, themeList[themeIndex].Element));
        }
    }

    /// <summary>
    /// Finds a theme by exact, case-sensitive name comparison. It returns the first match, or null.
    /// </summary>
    public CYOSColorTheme FindColorTheme(string themeName)
    {
        CYOSColorTheme foundTheme = null;
        foreach (var theme in ColorThemes)
        {
            if (theme.Name == themeName)
            {
                foundTheme = theme;
                break;
            }
        }
        return foundTheme;
    }


    /// <summary>
    /// Compares only the first numColors IDs. With numColors 2, for example, the first theme whose
    /// slots 0 and 1 match is returned. If none match, a new "Custom" theme is built from all five
    /// IDs.
    /// </summary>
    public CYOSColorTheme LookUpColorThemeFromColors(int color0, int color1, int color2, int color3, int color4, int numColors)
    {
        CYOSColorTheme theme = null;
        var colorArr = new int[] { color0, color1, color2, color3, color4 };

        foreach (var t in ColorThemes)
        {
            var result = true;
            for (int i = 0; i < numColors; i++)
            {
                if (colorArr[i] != t[i].ID)
                {
                    result = false;
                    break;
                }
            }
            if (result)
            {
                Debug.LogFormat("Matching theme: {0}", t.Name);
                theme = t;
                break;
            }
        }

        if (null == theme)
        {
            Debug.Log("Matching theme not found.");
            theme = new CYOSColorTheme(
                GetColor(color0),
                GetColor(color1),
                GetColor(color2),
                GetColor(color3),
                GetColor(color4),
                "Custom", string.Empty);
        }

        return theme;
    }

    /// <summary>
    /// Negative IDs act as wildcards. For example, (3, -1, -1, -1, -1) returns the index of the
    /// first theme whose slot 0 has ID 3. The result is -1 when nothing matches.
    /// </summary>
    public int GetColorThemeIndexFromColors(int color0 = -1, int color1 = -1, int color2 = -1, int color3 = -1, int color4 = -1)
    {
        int result = -1;
        var colorArr = new int[] { color0, color1, color2, color3, color4 };

        for (int i = 0; i < ColorThemes.Count; i++)
        {
            var t = ColorThemes[i];
            var equal = true;
            for (int j = 0; j < 5; j++)
            {
                if (colorArr[j] >= 0)
                {
                    if (colorArr[j] != t[j].ID)
                    {
                        equal = false;
                        break;
                    }
                }
            }
            if (equal)
            {
                result = i;
                break;
            }
        }

        return result;
    }


    /// <summary>
    /// Out-of-range indexes fall back to colour 0 instead of failing.
    /// </summary>
    public CYOSColor GetColor(int index)
    {
        if (index < 0 || index >= Colors.Count)
        {
            index = 0;
        }
        return Colors[index];
    }

    public CYOSColor GetRandomColor()
    {
        var randomIndex = UnityEngine.Random.Range(0, Colors.Count);
        return Colors[randomIndex];
    }

    /// <summary>
    /// Picks a random theme for the element, then one of its colours.
    /// </summary>
    public CYOSColor GetRandomColor(string elementName)
    {
        var theme = GetRandomColorTheme(elementName);
        var randomIndex = UnityEngine.Random.Range(0, theme.Count);
        return theme[randomIndex];
    }

    public CYOSColorTheme GetRandomColorTheme(string elementName)
    {
        // Both sides are upper-cased, so the element comparison ignores case.
        elementName = elementName.ToUpper();
        List<int> themesIndexes = new List<int>();
        for (int index = 0; index < ColorThemes.Count; index++)
        {
            if (ColorThemes[index].Element.ToUpper() == elementName)
            {
                themesIndexes.Add(index);
            }
        }

        var randomIndex = UnityEngine.Random.Range(0, themesIndexes.Count);
        return ColorThemes[themesIndexes[randomIndex]];
    }
}
