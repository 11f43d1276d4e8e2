/*
 * Shows one colour group's theme as five swatches and a slider over the themes allowed for the
 * current creature's element, plus one end position for Custom. OnEnable rebuilds the filtered
 * list, and SetColorGroup switches off slots the creature's part doesn't paint. OnValueChanged or
 * SetTheme turn a slider position or theme into swatch colours. Slider moves report through the
 * value callback if set, and OnButtonClick reports through the button callback, throwing when it
 * is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorThemeSelector : MonoBehaviour
{
  public Image[]    Colors;
  public Slider     Slider;
  public Text       TitleText;
  public Text       SelectionText;

  public delegate void ButtonCallbackDelegate( ColorGroup colorGroup, CYOSColorTheme theme );
  public delegate void ValueCallbackDelegate( ColorGroup colorGroup, CYOSColorTheme theme );

  private CYOSColorTheme            m_CurrentTheme;
  private ButtonCallbackDelegate    m_ButtonCallback;
  private ValueCallbackDelegate     m_ValueCallback;
  private ColorGroup                m_ColorGroup                      = new ColorGroup();
  private Part                      m_Part                            = null;
  /// <summary>
  /// Maps a slider position to a database theme index; position Count stands for Custom.
  /// </summary>
  private List<ColorThemeNameIndex> colorThemeList                    = new List<ColorThemeNameIndex>();

  public CYOSColorTheme CurrentTheme
  {
    get { return m_CurrentTheme; }
  }

  public ColorGroup ColorGroup
  {
    get { return m_ColorGroup; }
  }

  private void OnEnable()
  {
    colorThemeList.Clear();
    string elementName = PartsManager.Instance.ElementList.GetElementName( (ElementClass)CreaturesManager.Instance.GetCurrentCreatureRecipe().Element );
    for ( int i = 0; i < ColorDatabase.Instance.ColorThemes.Count; i++ )
    {
      // Themes with no element fit every creature; others must match the element name after the
      // theme's element is upper-cased.
      if ( string.IsNullOrEmpty( ColorDatabase.Instance.ColorThemes[i].Element ) || ColorDatabase.Instance.ColorThemes[i].Element.ToUpper() == elementName )
      {
        colorThemeList.Add( new ColorThemeNameIndex( i, ColorDatabase.Instance.ColorThemes[i].GetThemeName() ) );
      }
    }
    // With three matching themes the slider runs 0 to 3, and 3 is Custom.
    Slider.maxValue = colorThemeList.Count;
  }
  
  public void SetTitleText( string s )
  {
    TitleText.text = s;
  }
  
  public void OnValueChanged()
  {
    // The Custom position only changes the label, leaving the theme and callback alone.
    if ( Slider.value == Slider.maxValue )
    {
      SelectionText.text = LocalizationManager.GetText( "Custom" );
    }
    else
    {
      m_CurrentTheme = ColorDatabase.Instance.ColorThemes[colorThemeList[(int)Slider.value].Index ];
      setThemeToButton( m_CurrentTheme );
      if ( m_ValueCallback != null )
      {
        m_ValueCallback( m_ColorGroup, m_CurrentTheme );
      }
    }
  }

  public void SetColorGroup( ColorGroup colorGroup )
  {
    m_ColorGroup.Copy( colorGroup );

    // A group without a parent part keeps all its slots.
    if ( m_ColorGroup.ParentPartSlot == CYOSPartSlot.invalid )
    {
      m_Part = null;
    }
    else
    {
      List<int> valid_color_indices = new List<int>();

      var creaturePartIndex = CreaturesManager.Instance.GetPartIDFromCurrentCreature( m_ColorGroup.ParentPartSlot );
      // A default eye part falls back to the head part for its materials.
      if ( creaturePartIndex == CYOSDefaultPartValues.DEFAULT_EYE_ID )
      {
        creaturePartIndex = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.head );
      }
      m_Part = PartsManager.Instance.FindPartFromPartID( creaturePartIndex );
      if ( m_Part != null )
      {
        foreach( var material in m_Part._materials )
        {
          // The eye skin material counts only for the eye material group.
          if(material._name != "CYOS_Eyes_Skin" ||  m_ColorGroup.ParentPartSlot == CYOSPartSlot.eyematerial)
          {
            foreach ( var index in material.PaletIndexes )
            {
              // Palette index 0 is skipped.
              if ( index > 0 )
              {
                var pi_slot = CYOSBodyPart.CYOSPartSlotForPaletIndex[ index ];
                if ( colorGroup.ContainsPartSlot( pi_slot ) )
                {
                  // Records which of the five theme slots this part's materials use.
                  var id = CreaturesManager.Instance.ThemeIndexPartSlotDictionary[ pi_slot ];
                  valid_color_indices.Add( id );
                }
              }
            }
          }
        }
      }

      // Used slots the part doesn't paint are switched off; if no part was found, every slot is.
      for ( int i = 0; i < 5; ++i )
      {
        if ( m_ColorGroup.PartSlots[ i ] != CYOSPartSlot.invalid && !valid_color_indices.Contains( i ) )
        {
          m_ColorGroup.PartSlots[ i ] = CYOSPartSlot.invalid;
        }
      }
    }
  }

  public void SetSelectionIndex( int index )
  {
    Slider.value = index;
  }

  public void SetValueChangedBallback( ValueCallbackDelegate callback )
  {
    m_ValueCallback = callback;
  }

  public void SetButtonClickCallback( ButtonCallbackDelegate callback )
  {
    m_ButtonCallback = callback;
  }

  public void OnButtonClick()
  {
    if ( m_ButtonCallback != null )
    {
      m_ButtonCallback( m_ColorGroup, m_CurrentTheme );
    }
    else
    {
      throw new UnityException( "ColorThemeSelector::m_ButtonCallback not set" );
    }
  }

  private int getSliderIndex( int themeIndex )
  {
    // Not found yields Count, the Custom position.
    int sliderIndex = colorThemeList.Count;

    for ( int i = 0; i < colorThemeList.Count; i++ )
    {
      if ( colorThemeList[i].Index == themeIndex )
      {
        sliderIndex = i;
        break;
      }
    }

    return sliderIndex;
  }
 
  public void SetTheme( CYOSColorTheme theme, int themeIndex, bool runCallback = true )
  {
    m_CurrentTheme = theme;
    setThemeToButton( m_CurrentTheme );
    // A theme missing from the filtered list leaves the slider on Custom.
    Slider.value = getSliderIndex( themeIndex );
  }

  public void RandomizeSelection( string elementName )
  {
    int rdm = 0;
    elementName = elementName.ToUpper();
    // With no listed theme of that element, no draw can match, so the selection stays.
    if ( !colorThemeList.Exists( t => ColorDatabase.Instance.ColorThemes[ t.Index ].Element.ToUpper() == elementName ) )
      return;
    while ( true )
    {
      // Integer Random.Range excludes the upper bound, so any list entry can be drawn; draws
      // repeat until the theme's upper-cased element equals the given name.
      rdm = colorThemeList[ UnityEngine.Random.Range( 0, colorThemeList.Count ) ].Index;
      if ( ColorDatabase.Instance.ColorThemes[ rdm ].Element.ToUpper() == elementName )
        break;
    }
    CYOSColorTheme secondaryTheme = ColorDatabase.Instance.ColorThemes[ rdm ];
    SetTheme(secondaryTheme, rdm );
  }

  private int getNextColorIndex(int currentIndex)
  {
    int result = -1;
    int i;
    // Finds the first used slot at or after currentIndex, or -1; slots [unused, unused, used, ...]
    // from 0 give 2.
    for ( i = currentIndex; i < 5 && ( m_ColorGroup.PartSlots[ i ] == CYOSPartSlot.invalid ); ++i ) ;

    if( i < 5)
    {
      result = i;
    }
    return result;
  }

  private void setThemeToButton( CYOSColorTheme theme )
  {
    SelectionText.text = theme.GetThemeName();

    Color color = Color.black;
    bool foundColor = false;
    // A used slot shows its own colour. Until one look-ahead succeeds, an unused slot borrows the
    // next used slot's colour; otherwise it repeats the last colour. Slots [A, -, B, -, -] show A,
    // B, B, B, B, and no used slots show all black.
    for ( int i = 0; i < 5; ++i )
    {
      if ( m_ColorGroup.PartSlots[i] == CYOSPartSlot.invalid )
      {
        if(!foundColor)
        {
          int colorIndex = getNextColorIndex(i);
          if(colorIndex >= 0)
          {
            color = theme[ colorIndex ].Color;
            foundColor = true;
          }
        }
      }
      else
      {
        color = theme[i].Color;
      }
      Colors[ i ].color = color;
    }
  }
}
