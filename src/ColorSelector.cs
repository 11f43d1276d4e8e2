/*
 * Drives a discrete slider listing every database colour theme plus a final Custom entry, and
 * keeps a theme preview icon in step with it. Slider moves update the icon and pass the title and
 * theme to the theme-changed callback. Icon clicks pass them to the icon-click callback. Either
 * callback may be left unset.
 */
using System;
using UnityEngine;

public class ColorSelector : MonoBehaviour
{
  public DiscreteSlider Slider;
  public ColorThemeIcon Icon;

  public delegate void ColorSelectorClickCallback( string title, CYOSColorTheme theme );

  private ColorSelectorClickCallback m_IconClickCallback;
  private ColorSelectorClickCallback m_ThemeChangedCallback;

  // Initialize
  void Start()
  {
    for ( int i = 0; i < ColorDatabase.Instance.ColorThemes.Count; ++i )
    {
      Slider.AddOption( LocalizationManager.GetText( ColorDatabase.Instance.ColorThemes[i].GetThemeName() ) );
    }
    // Custom comes last, at an index equal to the theme count, which AddOption makes the slider
    // maximum.
    Slider.AddOption( LocalizationManager.GetText( "Custom" ) );

    Slider.SliderChanged += SelectionCallback;
    Icon.SetCallback( ColorThemeIconCallback );
  }

  public void SelectionCallback( Int32 index )
  {
    // The Custom index falls outside this range, so the icon keeps its current theme.
    if ( index >= 0 && index < ColorDatabase.Instance.ColorThemes.Count )
    {
      Icon.SetColorTheme( ColorDatabase.Instance.ColorThemes[index] );
    }

    if( m_ThemeChangedCallback != null )
    {
      // Custom hands on the theme that the icon keeps.
      m_ThemeChangedCallback( Slider.titleText.text, Icon.GetCurrentColorTheme() );
    }
  }

  public void SetCurrentIndex(int index)
  {
    // Moves the slider without raising SliderChanged from this call.
    Slider.SetCurrentIndex( index, false );
  }

  public void SetIconClickCallback( ColorSelectorClickCallback callback )
  {
    m_IconClickCallback = callback;
  }

  public void SetThemeChangedCallback( ColorSelectorClickCallback callback )
  {
    m_ThemeChangedCallback = callback;
  }

  public void SetTitle( string title )
  {
    Slider.titleText.text = title;
  }

  public string GetTitle()
  {
    return Slider.titleText.text;
  }

  public CYOSColorTheme GetCurrentColorTheme()
  {
    return Icon.GetCurrentColorTheme();
  }

  public void SetCurrentColorTheme( CYOSColorTheme theme )
  {
    // Only a name match with the first database theme selects index 0; any other theme puts the
    // slider on Custom, while the icon still shows the given theme.
    if ( theme.Name == ColorDatabase.Instance.ColorThemes[0].Name )
    {
      SetCurrentIndex( 0 );
    }
    else
    {
      SetCurrentIndex( (int)Slider.slider.maxValue );
    }
    Icon.SetColorTheme( theme );
  }

  public void ColorThemeIconCallback( CYOSColorTheme theme )
  {
    if ( m_IconClickCallback != null )
    {
      m_IconClickCallback( Slider.titleText.text, theme );
    }
  }
}
