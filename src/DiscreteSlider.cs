/*
 * Turns a UI slider into a chooser over option names, showing the chosen name and raising
 * SliderChanged with its integer index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiscreteSlider : MonoBehaviour
{
  public Text titleText;
  public Text selectionText;
  public Slider slider;

  //Event
  public event Action<Int32> SliderChanged;

  private List<string> _OptionNames = new List<string>();

  public void AddOption( string optionName )
  {
    _OptionNames.Add( optionName );
    // The label shows the first option after each add, and the maximum is the last index.
    selectionText.text = _OptionNames[ 0 ];
    slider.maxValue = _OptionNames.Count - 1;
  }

  public void SetCurrentIndex( int index, bool runCallback = true )
  {
    slider.value = index;
    // With runCallback false the slider moves without this call raising the event.
    if ( SliderChanged != null )
    {
      if ( runCallback )
      {
        SliderChanged( index );
      }
    }
  }

  public void OnValueChanged()
  {
    if ( _OptionNames.Count > 0 )
    {
      selectionText.text = _OptionNames[ (int)slider.value ];
      if ( SliderChanged != null )
      {
        SliderChanged( (int)slider.value );
      }
    }
  }

}
