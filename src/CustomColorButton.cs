/*
 * A colour-slot button that shows a stored colour, with overlays marking an empty or default
 * colour, and that registers itself with its palette when selected. SetCurrentColor treats null as
 * the empty colour. Select does nothing for an empty slot; otherwise it whitens the border, shows
 * the indicator and calls ColorPalette.SetCustomColorButton.
 */
using UnityEngine;
using UnityEngine.UI;


public class CustomColorButton : MonoBehaviour {

    public Image ColorImage;
    public Image DisabledImage;
	public Image DefaultImage;
	public Image BorderImage;
	public ColorPalette ColorPalette;
	public GameObject SelectionIndicator;//thing to show you have it selected.
	public Button Button;

	public int SlotID;

    CYOSColor m_Color = CYOSColor.EmptyColor();

    public void SetCurrentColor(CYOSColor color) {
        if ( color == null ) {
            color = CYOSColor.EmptyColor();
        }
        m_Color = color;
        this.ColorImage.color = m_Color.Color;
        if ( color.IsEmpty ) {
            this.DisabledImage.gameObject.SetActive(true);
			this.DefaultImage.gameObject.SetActive(false);
        } else {
            this.DisabledImage.gameObject.SetActive(false);
			// The default overlay can only show for a non-empty colour.
			this.DefaultImage.gameObject.SetActive(color.IsDefault);
        }
    }

    public CYOSColor GetCurrentColor() {
        return m_Color;
    }

	public void Select(){
		if(m_Color.IsEmpty) return;

		BorderImage.color = Color.white;
		SelectionIndicator.SetActive(true);
		ColorPalette.SetCustomColorButton(this);
	}
	
	public void Deselect(){
		// Only the indicator is hidden; the white border set by Select stays.
		SelectionIndicator.SetActive(false);
	}
}
