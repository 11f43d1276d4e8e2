/*
 * Dims a button's text effects while the button is not interactable. Each frame it turns on the
 * gradient's fade and sets the shadow and outline alpha to 0.5, and restores an alpha of 1 when
 * the button is interactable. It disables itself at Start if the object has no Button or no Text
 * among its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class FancyButtonTextController : MonoBehaviour {

    private Button _thisbutton;
    private Text _text;
    private UIGradient _textGradient;
    private Shadow _textShadow;
    private Outline _textOutline;

    private void Start()
    {
        _thisbutton = this.GetComponent<Button>();
        if (_thisbutton == null)
        {
            this.enabled = false;
            return;
        }

        // Passing true includes inactive children in the search.
        _text = this.gameObject.GetComponentInChildren<Text>(true); 
        if (_text == null)
        {
            this.enabled = false;
            return;
        }

        // Each effect is optional; a missing one stays null and is skipped in Update.
        _textGradient = _text.gameObject.GetComponent<UIGradient>();
        _textShadow = _text.gameObject.GetComponent<Shadow>();
        _textOutline = _text.gameObject.GetComponent<Outline>();
    }

    private void Update()
    {
        if (_textGradient != null)
        {
            _textGradient.Fade = !_thisbutton.interactable;
        }

        Color c;

        if (_textShadow != null)
        {
            c = _textShadow.effectColor;
            c.a = (!_thisbutton.interactable) ? 0.5f : 1;
            _textShadow.effectColor  = c;
        }

        if (_textOutline != null)
        {
            c = _textOutline.effectColor;
            c.a = (!_thisbutton.interactable) ? 0.5f : 1;
            _textOutline.effectColor = c;
        }
    }
}
