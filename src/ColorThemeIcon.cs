/*
 * Shows a five-colour theme on a set of images and reports it when clicked. Start fills it with a
 * placeholder built from colour 0 of the database, SetColorTheme copies the given theme and tints
 * image i with theme colour i, and OnClick hands the stored copy to the callback registered with
 * SetCallback, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorThemeIcon : MonoBehaviour {

	public Image[] Images;

	CYOSColorTheme m_ColorTheme;

	public delegate void ColorThemeIconClickCallback( CYOSColorTheme theme );

	ColorThemeIconClickCallback m_Callback;

	void Start() {
		SetColorTheme( 
			new CYOSColorTheme( 
				ColorDatabase.Instance.GetColor(0),
                ColorDatabase.Instance.GetColor(0),
                ColorDatabase.Instance.GetColor(0),
                ColorDatabase.Instance.GetColor(0),
                ColorDatabase.Instance.GetColor(0),
                "Start",
                string.Empty ) );
	}

	public void SetColorTheme( CYOSColorTheme cTheme ) {
		m_ColorTheme = new CYOSColorTheme( 
			cTheme[0], 
			cTheme[1], 
			cTheme[2], 
			cTheme[3],
			cTheme[4],
			cTheme.Name,
			cTheme.Element );
		// Image order decides which theme colour each image takes, since the image index is also
		// the theme index.
		for ( int i=0 ; i < this.Images.Length ; ++i ) {
			this.Images[i].color = m_ColorTheme[i].Color;
		}
	}

	public CYOSColorTheme GetCurrentColorTheme() { return m_ColorTheme; }

	public void SetCallback( ColorThemeIconClickCallback callback ) {
		m_Callback = callback;
	}

	public void OnClick() {
		if ( m_Callback != null ) {
			m_Callback( m_ColorTheme );
		}
	}
}
