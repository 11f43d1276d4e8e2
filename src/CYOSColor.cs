/*
 * Holds one palette colour as a Unity Color built from 0–255 channels, together with an ID and a
 * name. All-black colours are typed Default at construction. EmptyColor and DefaultColor produce
 * black, ID 0 colours named "none" that differ only in Type, and IsDefault and IsEmpty tell them
 * apart.
 */
using UnityEngine;

public class CYOSColor
{
    /// <summary>
    /// Converts 0–255 channel values to Unity's 0–1 range. For example, 255, 128, 0 becomes 1,
    /// about 0.502, 0.
    /// </summary>
    private static float DENOMINATOR = 255.0f;

    public enum ColorType
    {
        Normal,
        Default,
        Empty
    }

    private int     m_ID;
    private string  m_Name;
    private Color   m_Color;

    public CYOSColor(int r, int g, int b, int id, string name)
    {
        // The three-argument Color constructor sets alpha to 1.
        m_Color = new Color(r / DENOMINATOR, g / DENOMINATOR, b / DENOMINATOR);
        m_ID    = id;
        m_Name  = name;

        // Any pure black input is typed Default, whatever its ID. EmptyColor overrides the type
        // afterwards.
        Type = (0 == r && 0 == g && 0 == b) ? ColorType.Default : ColorType.Normal;
    }

    public int ID
    { 
        get
        { 
            return m_ID; 
        }
    }

    public string Name
    { 
        get
        { 
            return m_Name; 
        }
    }

    public Color Color
    { 
        get
        { 
            return m_Color; 
        }
    }

    public float r
    { 
        get
        { 
            return m_Color.r; 
        }
    }

    public float g
    { 
        get
        { 
            return m_Color.g; 
        }
    }

    public float b
    { 
        get
        { 
            return m_Color.b; 
        }
    }

    public ColorType Type
    {
        get;
        private set;
    }

    /// <summary>
    /// True only for black colours typed Default. A black colour re-typed Empty is not default.
    /// </summary>
    public bool IsDefault
    {
        get
        {
            return m_Color.r == 0.0f && m_Color.g == 0.0f && m_Color.b == 0.0f && Type == ColorType.Default;
        }
    }
    public bool IsEmpty
    {
        get
        {
            return m_Color.r == 0.0f && m_Color.g == 0.0f && m_Color.b == 0.0f && Type == ColorType.Empty;
        }
    }

    /// <summary>
    /// Same black, ID 0 and name "none" as DefaultColor. Only the Type differs, so IsEmpty is true
    /// and IsDefault is false.
    /// </summary>
    public static CYOSColor EmptyColor()
    {
        var emptyColor = new CYOSColor(0,0,0,0,"none");
        emptyColor.Type = ColorType.Empty;
        return emptyColor;
    }
    public static CYOSColor DefaultColor()
    {
        var defaultColor = new CYOSColor(0,0,0,0,"none");
        defaultColor.Type = ColorType.Default;
        return defaultColor;
    }


    public override string ToString()
    {
        return string.Format("[CYOSColor: ID={0}, Name={1}, Type={2}, Color={3}]", ID, m_Name, Type, Color);
    }
}
