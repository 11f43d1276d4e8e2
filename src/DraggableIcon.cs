/*
 * Base for the icons placed in a DraggableIconGroup strip. The constructor instantiates the icon
 * prefab, places it along the strip by its index and wires its button to report that index through
 * the callback. Activate swaps in the highlighted back sprite and starts a short pulse that Update
 * plays out; Deactivate restores the plain look. Subclasses call SetPersonalityIcon to load the
 * front picture. The owning group calls Update each frame, which is what drives the pulse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public abstract class DraggableIcon {

	public static float ANIMATION_TIME = 0.2f;
	protected static float ANIMATION_SCALE = 0.2f;

	protected GameObject m_DraggableRoot;
	protected GameObject m_BackObject;
	protected Image m_BackImage;
	protected GameObject m_FrontObject;
	protected Image m_FrontImage;
	protected GameObject m_HighlightObject;

	protected bool m_Animating = false;
    protected float m_CurrentAnimationTime;

	protected int m_IDNumber;
	protected string m_IconName;

	public delegate void ActivationCallbackDelegate( int id, bool play = true );

	private ActivationCallbackDelegate _Callback;

    private Color m_Color;

    public DraggableIcon( DraggableIconGroup panel, int indent, string iconName ) {
		this.m_IDNumber = indent;
		this.m_IconName = iconName;
		// Icons are placed from the left edge of the mask: with width 780 and spacing 195,
		// baseOffset is -390 + 97.5 = -292.5, so index 2 lands at -292.5 + 390 = 97.5.
		float baseOffset = -( panel.DragRegionWidth / 2f ) + ( panel.IconSpacing / 2f );
		float offset = baseOffset + ( indent ) * panel.IconSpacing;
		GameObject iconPrefab = Resources.Load<GameObject>( "UI/Prefabs/pfDraggableIcon" );
		m_DraggableRoot = GameObject.Instantiate( iconPrefab );
		m_DraggableRoot.name = iconName;
		m_DraggableRoot.transform.localPosition = Vector3.right * offset;
		m_BackObject = m_DraggableRoot.transform.Find( "BackObject" ).gameObject;
		m_FrontObject = m_DraggableRoot.transform.Find( "FrontObject" ).gameObject;
		m_HighlightObject = m_DraggableRoot.transform.Find( "Highlight" ).gameObject;
        m_BackImage = m_BackObject.GetComponent<Image>();
        m_FrontImage = m_FrontObject.GetComponent<Image>();
        Button b = m_FrontObject.GetComponent<Button>();
        b.onClick.AddListener(OnClick);
		// Every icon starts unselected; the group activates one afterwards.
		Deactivate();
	}

    public void SetCallback(ActivationCallbackDelegate callback) {
        _Callback = callback;
    }

    protected void SetPersonalityIcon(string category, string name) {
		string path = IOUtil.PathCombine( "PersonalityIcons", category, name );
		Texture2D tex = Resources.Load<Texture2D>( path );
		if ( tex != null ) {
			// The sprite spans the whole texture, with its pivot at the bottom-left corner.
			m_FrontImage.sprite = Sprite.Create( tex, new Rect( 0f, 0f, tex.width, tex.height ), Vector2.zero );
			m_FrontImage.color = FrontColor;
		} else {
			Debug.LogErrorFormat( "Failed to load icon from path '{0}'!", path );
			m_FrontImage.sprite = null;
			// A missing texture leaves the front blank and transparent.
			m_FrontImage.color = Color.clear;
		}
	}

    private void OnClick()
    {
        // Taps during a continuing drag are ignored, so dragging the strip does not also select
        // the icon under the finger.
        if (_Callback != null && DragManager.DragState != DragState.DragContinuing) {
            _Callback(m_IDNumber);
        }
    }

	public void SetParent( GameObject parent ) {
        m_DraggableRoot.transform.SetParent(parent.transform, false);
	}

	public void Update() {
		Animate();
	}

	void Animate() {
		if ( m_Animating ) {
			m_CurrentAnimationTime += Time.deltaTime;
			// Clamping to the end time makes the last frame land exactly at scale 1.
			if ( m_CurrentAnimationTime > ANIMATION_TIME ) {
				m_CurrentAnimationTime = ANIMATION_TIME;
				m_Animating = false;
			}
			float halfTime = ANIMATION_TIME / 2f;
			float calc;
			// Scale rises linearly to 1.2 at half time, then falls back to 1. With 0.2s, at 0.05s
			// calc is 0.5 and scale is 1.1; at 0.15s calc is (0.1 - 0.05) / 0.1 = 0.5 again.
			if ( m_CurrentAnimationTime < halfTime ) {
				calc = m_CurrentAnimationTime / halfTime;
			} else {
				calc = m_CurrentAnimationTime - halfTime;
				calc = ( halfTime - calc ) / halfTime;
			}
			float scale = 1f + ( ANIMATION_SCALE * calc );
			m_DraggableRoot.transform.localScale = Vector3.one * scale;
		}
	}

    private Color FrontColor {
        get { return this.m_Color; }
        set {
            // An unchanged value is skipped. The image is tinted only once a sprite exists, and
            // SetPersonalityIcon applies the colour itself after loading.
            if (value != FrontColor) {
                this.m_Color = value;
                if (m_FrontImage.sprite != null) {
                    m_FrontImage.color = FrontColor;
                }
            }
        }
    }

    public string Activate() {
		m_BackImage.sprite = Resources.Load<Sprite>("Icons/Buttons/ButtonBase_Empty");
		m_HighlightObject.SetActive(true);
		m_Animating = true;
		FrontColor = Color.white;
		m_CurrentAnimationTime = 0f;
		return this.m_IconName;
	}
	
	public void Deactivate() {

		m_BackImage.sprite = Resources.Load<Sprite>("Icons/Buttons/ButtonIcons_Base");
		m_HighlightObject.SetActive(false);
		m_Animating = false;
		FrontColor = Color.white;
	}
}
