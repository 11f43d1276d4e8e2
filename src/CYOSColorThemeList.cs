/*
 * Stores themes and hands out copies. The indexer returns a new CYOSColorTheme that shares the
 * stored colour objects, name and element, so slot writes on the copy leave the stored theme
 * unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
      
public class CYOSColorThemeList
{
    private List<CYOSColorTheme> m_ColorThemes = new List<CYOSColorTheme>();

    public CYOSColorThemeList()
    {
    }

    public void Add(CYOSColorTheme theme)
    {
        m_ColorThemes.Add(theme);
    }

    public CYOSColorTheme this [int i] 
    { 
        get
        {
            // Only slots 0 to 4 are copied, and the stored colour references are reused rather
            // than rebuilt.
            return new CYOSColorTheme(m_ColorThemes[i][0], m_ColorThemes[i][1], m_ColorThemes[i][2], m_ColorThemes[i][3], m_ColorThemes[i][4], m_ColorThemes[i].Name, m_ColorThemes[i].Element);
        }
    }

    public int Count()
    {
        return m_ColorThemes.Count;
    }

}
