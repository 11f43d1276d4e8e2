/*
 * Shows one power as a button image with a name, dimming the image when not selected and showing a
 * lock image when locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerButtonController : MonoBehaviour
{
	public Image ButtonImage;
	public Image LockedImage;
	public Text ButtonText;

	private bool selected;
	private bool locked;

	public bool Selected
	{
		get
		{
			return selected;
		}

		set
		{
			setSelected(value);
		}
	}

	public bool Locked
	{
		get
		{
			return locked;
		}

		set
		{
			setLocked(value);
		}
	}

	public void SetButtonImage( string image )
	{
		// An empty path hides the image instead of loading a sprite.
		if ( image.Length > 0 )
		{
			ButtonImage.enabled = true;
			ButtonImage.sprite = Resources.Load<Sprite>( image );
		}
		else
		{
			ButtonImage.enabled = false;
		}
	}

	public void SetPowerName( string powerName )
	{
		ButtonText.text = powerName;
	}

	private void setSelected( bool value )
	{
		// While locked, setting Selected does nothing, so both the flag and the tint stay as they
		// were.
		if ( !locked )
		{
			selected = value;

			float brightness = ( !selected ? 0.5f : 1.0f );

			ButtonImage.color = new Color( brightness, brightness, brightness );
		}
	}

	private void setLocked( bool value )
	{
		locked = value;

		LockedImage.enabled = locked;
	}
}
