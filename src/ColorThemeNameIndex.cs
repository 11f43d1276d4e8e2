/*
 * Pairs a theme's position in the colour database with its display name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorThemeNameIndex
{
  public int Index;
  public string ThemeName;

  public ColorThemeNameIndex( int index, string themeName )
  {
    Index = index;
    ThemeName = themeName;
  }
}
