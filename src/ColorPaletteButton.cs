/*
 * Shows one palette swatch, highlights its backdrop when selected, and on click hands itself to
 * the palette that SetColorPalette must provide first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorPaletteButton : MonoBehaviour
{
  public Button button;
  public Image colorImage;
  public Image backdrop;
  public Image crossOut;

  private ColorPalette _ColorPalette;

  private CYOSColor _Color;
  public CYOSColor color
  {
    get { return _Color; }
  }

  // Use this for initialization
  void Start ()
  {
    button.onClick.AddListener( OnClick );
  }

  public void SetColor( CYOSColor color )
  {
    _Color = color;
    colorImage.color = _Color.Color;
  }

  public void SetColorPalette( ColorPalette palette )
  {
    _ColorPalette = palette;
  }

  public void Select()
  {
    backdrop.color = Color.white;
  }

  public void Deselect()
  {
    // Deselection hides the backdrop by making it fully transparent.
    backdrop.color = new Color( 1, 1, 1, 0 );
  }
  public void SetCrossedOut(bool crossedOut=true)
  {
    crossOut.enabled = crossedOut;
  }

  public void OnClick()
  {
    // Clicks arriving while a drag is still moving are ignored, so scrolling the grid doesn't pick
    // a colour.
    if ( DragManager.DragState != DragState.DragContinuing )
    {
      _ColorPalette.SetSelectedColorFromPaletteButton( this );
      Select();
    }
  }
}
