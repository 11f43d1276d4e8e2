/*
 * Groups exactly five CYOSColor entries with a display name and an optional element tag. Themes
 * come from explicit colour objects, from palette IDs resolved through ColorDatabase, or from the
 * Random property, which draws five palette colours on every access. Writing any slot through the
 * indexer renames the theme to "Custom".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CYOSColorTheme
{
    private string              m_Name;
    private string              m_Element;
    private List<CYOSColor>     m_Colors = new List<CYOSColor>();

    /// <summary>
    /// element defaults to the empty string, and in that case GetThemeName omits the element.
    /// </summary>
    public CYOSColorTheme(CYOSColor a, CYOSColor b, CYOSColor c, CYOSColor d, CYOSColor e, string name, string element = "")
    {
        m_Colors.Add(a);
        m_Colors.Add(b);
        m_Colors.Add(c);
        m_Colors.Add(d);
        m_Colors.Add(e);
        m_Name      = name;
        m_Element   = element;
    }

    /// <summary>
    /// Each ID goes through ColorDatabase.GetColor, which turns an out-of-range ID into colour 0.
    /// </summary>
    public CYOSColorTheme(int a, int b, int c, int d, int e, string name = "Custom")
    {
        m_Colors.Add(ColorDatabase.Instance.GetColor(a));
        m_Colors.Add(ColorDatabase.Instance.GetColor(b));
        m_Colors.Add(ColorDatabase.Instance.GetColor(c));
        m_Colors.Add(ColorDatabase.Instance.GetColor(d));
        m_Colors.Add(ColorDatabase.Instance.GetColor(e));
        m_Name      = name;
        m_Element   = string.Empty;
    }

    public string Name
    {
        get
        {
            return m_Name;
        }
        set
        {
            m_Name = value;
        }
    }

    /// <summary>
    /// Returns a new random theme on every read, so two reads give different themes.
    /// </summary>
    public static CYOSColorTheme Random
    {
        get
        {
            return generateRandomTheme();
        }
    }

    public string Element
    {
        get
        {
            return m_Element;
        }
        set
        {
            m_Element = value;
        }
    }

    /// <summary>
    /// Both the name and the element are passed through LocalizationManager as keys, giving for
    /// example "Name (Element)".
    /// </summary>
    public string GetThemeName()
    {
        if (string.IsNullOrEmpty(m_Element))
        {
            return LocalizationManager.GetText(m_Name);
        }
        return string.Format("{0} ({1})", LocalizationManager.GetText(m_Name), LocalizationManager.GetText(m_Element));
    }

    public int Count
    {
        get
        {
            return m_Colors.Count;
        }
    }

    /// <summary>
    /// The setter renames the theme to "Custom" before storing the colour, so any per-slot edit
    /// marks it as no longer a preset.
    /// </summary>
    public CYOSColor this [int i] 
    { 
        get
        { 
            return m_Colors[i]; 
        }
        set
        {
            m_Name      = "Custom";
            m_Colors[i] = value; 
        }
    }


    private string stringifyColor(CYOSColor color)
    {
        if (null == color)
        {
            return "<null>";
        }

        return color.ToString();
    }


    /// <summary>
    /// Reads slots 0 to 4 directly and prints "&lt;null&gt;" for a missing colour.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[CYOSColorTheme: Name={0}]", Name + " " + 
            stringifyColor(this[0]) + " " +
            stringifyColor(this[1]) + " " +
            stringifyColor(this[2]) + " " +
            stringifyColor(this[3]) + " " +
            stringifyColor(this[4]));
    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so each index falls in
    /// 0 to Colors.Count - 1.
    /// </summary>
    private static CYOSColorTheme generateRandomTheme()
    {
        return new CYOSColorTheme(
            ColorDatabase.Instance.GetColor(UnityEngine.Random.Range(0, ColorDatabase.Instance.Colors.Count)),
            ColorDatabase.Instance.GetColor(UnityEngine.Random.Range(0, ColorDatabase.Instance.Colors.Count)),
            ColorDatabase.Instance.GetColor(UnityEngine.Random.Range(0, ColorDatabase.Instance.Colors.Count)),
            ColorDatabase.Instance.GetColor(UnityEngine.Random.Range(0, ColorDatabase.Instance.Colors.Count)),
            ColorDatabase.Instance.GetColor(UnityEngine.Random.Range(0, ColorDatabase.Instance.Colors.Count)),
            "Custom", string.Empty);
    }

    /// <summary>
    /// True only when all five colours satisfy IsDefault. The loop stops at the first one that does
    /// not.
    /// </summary>
    public bool IsDefaultColors()
    {
        bool result = true;
        for (int i = 0; i < m_Colors.Count; i++)
        {
            if (!this[i].IsDefault)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
