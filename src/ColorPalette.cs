/*
 * Builds a 4-column, 17-row grid of colour swatches inside a masked panel and scrolls it
 * vertically, by drag or by the up and down buttons, settling on whole rows. Populate must run
 * first. After that, Update and the input handlers share m_Returning, m_TransitMagnitude and
 * m_CurrentPositionIndex, and an animation that has started blocks new drag and button input until
 * it finishes. Picking a swatch writes its colour into the custom-colour slot last chosen through
 * SetCustomColorButton. It then reports the five-slot theme through the callback, which must be
 * set beforehand or selection throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPalette : MonoBehaviour
{
  public GameObject iconPanel;
  public RectMask2D panelMask;
  public Button scrollUpButton;
  public Button scrollDownButton;

  /// <summary>
  /// True while a snap or scroll animation is moving the panel; drag handling and the scroll
  /// buttons are ignored until it clears.
  /// </summary>
  private bool m_Returning;
  private float m_TransitProgress;
  /// <summary>
  /// Distance the current animation covers; positive moves the panel down, negative moves it up.
  /// </summary>
  private float m_TransitMagnitude;
  /// <summary>
  /// Top visible row, from 0 to PALETTE_UNIT_HEIGHT - 5 (12); the view covers that row and the four
  /// below it.
  /// </summary>
  private int m_CurrentPositionIndex;
  private bool m_Dragging;

  private GameObject[] m_ColorOptions;

  private CustomColorButton m_CustomColorButton;
  private ColorPaletteButton m_SelectedColorPaletteButton;

  public CustomColorButton[] CustomColorButtons;

  static private int PALETTE_UNIT_WIDTH = 4;
  static private int PALETTE_UNIT_HEIGHT = 17;

  static private float ICON_WIDTH = 100f;
  static private float ICON_PADDING = 30f;

  static private Vector3 ICON_OFFSET = new Vector3(63.0f, -63.0f, 0.0f);

  private const float TRANSIT_TIME = 0.15f;

  private const float TARGET_SCREEN_WIDTH = 1920.0f;
  private const float TARGET_SCREEN_HEIGHT = 1080.0f;

  private const float PANEL_HEIGHT = 780f;

  public delegate void ColorThemeChangeCallback( ColorGroup colorGroup, CYOSColorTheme theme );
  private ColorThemeChangeCallback m_ColorThemeChangeCallback;

  private ColorGroup m_CurrentColorGroup;

  public void Populate()
  {
    Object prefab = Resources.Load( "UI/Prefabs/pfColorPaletteButton" );
    // The swatch at column j, row i is stored at j + 4 * i, the same number used to fetch its
    // colour, so a colour's ID doubles as its array index.
    m_ColorOptions = new GameObject[ PALETTE_UNIT_WIDTH * PALETTE_UNIT_HEIGHT ];
    for ( int j = 0; j < PALETTE_UNIT_WIDTH; j++ )
    {
      for ( int i = 0; i < PALETTE_UNIT_HEIGHT; i++ )
      {
        GameObject go = (GameObject) Instantiate( prefab );
        ColorPaletteButton button = go.GetComponent<ColorPaletteButton>();
        go.transform.SetParent( iconPanel.transform, false );
        m_ColorOptions[ j + PALETTE_UNIT_WIDTH * i ] = go;
        Vector3 screenScale = new Vector3( Screen.width / TARGET_SCREEN_WIDTH, Screen.width / TARGET_SCREEN_WIDTH, 0.0f );
        // Cells are 130 units apart, scaled by Screen.width / 1920 on both axes; for j = 2, i = 3
        // the offset is (323, -453), about (215, -302) on a 1280-wide screen.
        Vector3 offset = ICON_OFFSET + new Vector3( j * ( ICON_WIDTH + ICON_PADDING ), -i * ( ICON_WIDTH + ICON_PADDING ), 0.0f );
        Vector3 translation = new Vector3( screenScale.x * offset.x, screenScale.y * offset.y, 0.0f );
        go.transform.Translate( translation );
        button.SetColor( ColorDatabase.Instance.GetColor( i * PALETTE_UNIT_WIDTH + j ) );
        button.SetColorPalette( this );
        // Swatch 0 is crossed out; it is also what an empty custom slot maps to.
        if ( j == 0 && i == 0 )
        {
          button.SetCrossedOut();
        }
      }
    }

    // CustomColorButtons needs at least five entries; slot IDs 0 to 4 follow the slot order used
    // by the theme methods.
    for ( int i = 0; i < 5; i++ )
    {
      CustomColorButtons[i].SlotID = i;
    }
  }

	private void Update ()
  {
    // Animation runs before input, and DragSwitch returns at once while an animation is active.
    AlignIcons();
    DragSwitch();
  }

  private void AlignIcons()
  {
    if ( m_Returning )
    {
      float time = Time.deltaTime;
      // The last frame uses only the time left, so the steps add up to exactly TRANSIT_TIME; with
      // progress 0.12 and a 0.05 frame, this frame moves for 0.03.
      if ( m_TransitProgress + Time.deltaTime > TRANSIT_TIME )
      {
        time = TRANSIT_TIME - m_TransitProgress;
        m_TransitProgress = 0.0f;
        m_Returning = false;
      }
      else
      {
        m_TransitProgress += Time.deltaTime;
      }

      iconPanel.transform.Translate( Vector3.down * ( Screen.width / TARGET_SCREEN_WIDTH ) * m_TransitMagnitude * time / TRANSIT_TIME );
    }
  }

  private void DragSwitch()
  {
    if ( m_Returning )
    {
      return;
    }

    switch ( DragManager.DragState )
    {
      case DragState.NotDragging:
        m_Dragging = false;
        break;
      case DragState.DragStarted:
        TestForDrag();
        break;
      case DragState.DragContinuing:
        PerformDrag();
        break;
      case DragState.DragStopped:
        ReturnDraggedPanel();
        break;
      default: break;
    }
  }

  private void TestForDrag()
  {
    Vector2 screenPosition = new Vector2( panelMask.rectTransform.position.x, panelMask.rectTransform.position.y );
    Vector2 localPosition = DragManager.InitialPosition - screenPosition;
    // The press point is taken relative to the mask's position and tested against the mask rect,
    // so drags that start elsewhere don't scroll the grid.
    if( panelMask.rectTransform.rect.Contains( localPosition ) )
    {
      m_Dragging = true;
    }
  }

  private void PerformDrag()
  {
    if ( m_Dragging )
    {
      iconPanel.transform.Translate( new Vector3( 0.0f, DragManager.Motion.y, 0.0f ) );
    }
  }

  private void ReturnDraggedPanel()
  {
    // Only a drag of this panel snaps to a row; m_Dragging is cleared either way so the next drag
    // starts with a fresh hit test.
    if ( m_Dragging )
    {
      m_TransitMagnitude = GetReturnMagnitude();
      m_Returning = true;
    }
    m_Dragging = false;
  }

  private float GetReturnMagnitude()
  {
    float unitLength = ICON_WIDTH + ICON_PADDING;
    // Twelve rows of 130 units, 1560, is the farthest the panel may scroll.
    float maximumLength = unitLength * ( PALETTE_UNIT_HEIGHT - 5 );

    // Overscroll past the top returns the negative offset, moving the panel back up; y = -40 gives
    // -40.
    if ( iconPanel.transform.localPosition.y <= 0  )
    {
      m_CurrentPositionIndex = 0;
      SetButtonInteractibility();
      return iconPanel.transform.localPosition.y;
    }
    else if ( iconPanel.transform.localPosition.y >= maximumLength )
    {
      // Overscroll past 1560 returns a positive distance that moves the panel back down; y = 1600
      // gives 40.
      m_CurrentPositionIndex = PALETTE_UNIT_HEIGHT - 5;
      SetButtonInteractibility();
      return Mathf.Abs( iconPanel.transform.localPosition.y - maximumLength );
    }

    // Rounds to the nearest row: y = 300 gives 2.31, row 2, and 40 moving down to 260; y = 350
    // gives 2.69, row 3, and -40 moving up to 390.
    float indexValue = iconPanel.transform.localPosition.y / unitLength;
    m_CurrentPositionIndex = Mathf.RoundToInt( indexValue );
    float unitMagnitude = indexValue - m_CurrentPositionIndex;
    SetButtonInteractibility();
    return unitMagnitude * unitLength;
  }

  public void OnScrollUpClick()
  {
    if ( !m_Returning && m_CurrentPositionIndex > 0 )
    {
      m_TransitMagnitude = ICON_WIDTH + ICON_PADDING;
      m_Returning = true;
      m_CurrentPositionIndex--;
    }
    SetButtonInteractibility();
  }

  public void OnScrollDownClick()
  {
    if( !m_Returning && m_CurrentPositionIndex < ( PALETTE_UNIT_HEIGHT - 5 ) )
    {
      m_TransitMagnitude = - ( ICON_WIDTH + ICON_PADDING );
      m_Returning = true;
      m_CurrentPositionIndex++;
    }
    SetButtonInteractibility();
  }

  public void SetCustomColorButton( CustomColorButton button )
  {
    for( int index = 0; index < 5; ++index )
    {
      if( index != button.SlotID )
      {
        CustomColorButtons[index].Deselect();
      }
    }

    m_CustomColorButton = button;
    // A slot with no colour maps to swatch 0.
    int id = button.GetCurrentColor() != null ? button.GetCurrentColor().ID : 0;
    // This also writes the swatch's colour back into the slot and fires the theme callback.
    SetSelectedColorFromPaletteButton( m_ColorOptions[id].GetComponent<ColorPaletteButton>() );
  }

  internal void OnActive()
  {
    for ( int i = 0; i < 5; ++i )
    {
      // The first slot with a non-empty colour is selected; if all are empty, none is.
      if( !CustomColorButtons[ i ].GetCurrentColor().IsEmpty )
      {
        CustomColorButtons[ i ].Select();
        break;
      }
    }
  }

  public void SetSelectedColorFromPaletteButton( ColorPaletteButton button )
  {
    if( m_SelectedColorPaletteButton != null )
    {
      m_SelectedColorPaletteButton.Deselect();
    }

    m_SelectedColorPaletteButton = button;
    m_SelectedColorPaletteButton.Select();
    // SetCustomColorButton must have run, since the colour is written into that slot.
    m_CustomColorButton.SetCurrentColor( button.color );

    if ( m_ColorThemeChangeCallback != null )
    {
      m_ColorThemeChangeCallback( m_CurrentColorGroup, GetCurrentColorTheme() );
    }
    else
    {
      throw new UnityException( "ColorPalette::m_ColorThemeChangeCallback not set" );
    }

    // Scrolls just far enough to show the row: with rows 3 to 7 visible, ID 45 is row 11, giving
    // -520 and top row 7, while ID 5 is row 1, giving 260 and top row 1.
    int indexOfRow = button.color.ID / PALETTE_UNIT_WIDTH;
    if ( indexOfRow < m_CurrentPositionIndex )
    {
      m_TransitMagnitude = ( ICON_WIDTH + ICON_PADDING ) * ( m_CurrentPositionIndex - indexOfRow );
      m_CurrentPositionIndex = indexOfRow;
      m_Returning = true;
    }
    else if ( indexOfRow > ( m_CurrentPositionIndex + 4 ) )
    {
      m_TransitMagnitude = - ( ICON_WIDTH + ICON_PADDING ) * ( indexOfRow - ( m_CurrentPositionIndex + 4 ) );
      m_CurrentPositionIndex = indexOfRow - 4;
      m_Returning = true;
    }

    SetButtonInteractibility();
  }

  public int GetCurrentColorThemeIndex()
  {
    return ColorDatabase.Instance.GetColorThemeIndexFromColors(
      CustomColorButtons[0].GetCurrentColor().ID,
      CustomColorButtons[1].GetCurrentColor().ID,
      CustomColorButtons[2].GetCurrentColor().ID,
      CustomColorButtons[3].GetCurrentColor().ID,
      CustomColorButtons[4].GetCurrentColor().ID );
  }

  public CYOSColorTheme GetCurrentColorTheme()
  {
    return new CYOSColorTheme(
      CustomColorButtons[0].GetCurrentColor(),
      CustomColorButtons[1].GetCurrentColor(),
      CustomColorButtons[2].GetCurrentColor(),
      CustomColorButtons[3].GetCurrentColor(),
      CustomColorButtons[4].GetCurrentColor(), string.Empty, string.Empty );
  }

  public void SetColorTheme( CYOSColorTheme theme )
  {
    for ( int i = 0; i < 5; ++i )
    {
      // Slots the current group does not use are emptied instead of taking the theme colour;
      // SetColorGroup must have been called first.
      CustomColorButtons[i].SetCurrentColor( m_CurrentColorGroup.PartSlots[ i ] != CYOSPartSlot.invalid ? theme[i] : CYOSColor.EmptyColor() );
      CustomColorButtons[i].Deselect();
    }
  }

  public void SetSelectedColor( CYOSColor color )
  {
    // color.ID must be a swatch index from 0 to 67.
    SetSelectedColorFromPaletteButton( m_ColorOptions[color.ID].GetComponent<ColorPaletteButton>() );
  }

  private void SetButtonInteractibility()
  {
    scrollUpButton.interactable = !( m_CurrentPositionIndex == 0 );
    scrollDownButton.interactable = !( m_CurrentPositionIndex == ( PALETTE_UNIT_HEIGHT - 5 ) );
  }

  public void SetThemeChangedCallback( ColorThemeChangeCallback callback )
  {
    m_ColorThemeChangeCallback = callback;
  }

  public void SetColorGroup( ColorGroup colorGroup )
  {
    m_CurrentColorGroup = colorGroup;
  }
}
