/*
 * Runs a horizontal, masked strip of DraggableIcons that the user can drag or step through with
 * previous and next buttons, with one icon selected. Each frame Update refreshes the buttons,
 * advances any slide in progress, updates each icon's pulse and then reacts to the shared
 * DragManager state. Drags move the panel directly, and on release the panel slides to snap onto
 * the nearest icon slot. A selection change slides the panel only when the selected icon falls
 * outside the visible window. While a slide runs, drag handling and button steps are blocked.
 * Selections are reported to the callback given to SetCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DraggableIconGroup : MonoBehaviour {

	private const float TRANSIT_TIME = 0.15f; //amount of time it takes to align an icon centrally
	private const float TARGET_SCREEN_WIDTH = 1920f;
	private const float TARGET_SCREEN_HEIGHT = 1080f;

    public RectMask2D RectMask2D;
	public GameObject PanelObject;//Parent of the icons
	public Button PreviousButton;//Select previous icon
	public Button NextButton;//Select next icon
    public Text TitleText;
	public bool ShowButtons = true;//Toggle to hide the buttons. (!ShowButtons) if you want to auto cue.
    public Text SelectionText;

	public float IconSpacing = 195f;//Kind of an arbitrary distance. not in pixels. 
									//It's more for allowing a given number of buttons to be visible within the viewport.

	private List<DraggableIcon> m_Icons = new List<DraggableIcon>();

	/// <summary>
	/// This is the number of icons that fit fully in the mask, computed once in Awake: width 780 at
	/// spacing 195 gives 4.
	/// </summary>
	private int m_VisibleIconCount;

    private int m_CurrentSelectionIndex = 0;				//Index of selected the icon
	
	private int m_CurrentPositionIndex = 0;					//position index of first icon in panel (since zero can be current or previous)
	
	private bool m_InTransit = false;						//bool if there is an ongoing transition
	private float m_TransitProgress = 0f;						//time elapsed in the ongoing transition
	
	private float m_TransitMagnitude = 0f;					//Magnitude of the current transit if transit was called
	
	private bool m_Dragging = false;						//Bool to indicate if the panel is being dragged (when drag is active, supressed other operations)

	private DraggableIcon.ActivationCallbackDelegate m_Callback; 	//callback passed to each icon.	

	public bool InTransit {
		get { return this.m_InTransit; }
	}

    public float DragRegionWidth {
        // With no mask this is zero, which also makes the visible count zero.
        get { return (RectMask2D != null && RectMask2D.rectTransform != null) ? RectMask2D.rectTransform.rect.width : 0f; }
    }

	/*===============================================================================================================
	 * Initialization, and Monobehavior functions
	 *==============================================================================================================*/

    public void SetTitle(string title) {
        TitleText.text = LocalizationManager.GetText(title);
    }

	void Awake(){
		// The mask width is read only here, so resizing the mask later does not change the visible
		// count.
		SetVisibleIconCount();
	}

	void Update (){
        UpdateButtons();
		// The slide advances before drag handling, so a slide that ends this frame frees
		// DragSwitch in the same frame.
		AlignIcons();

		foreach( DraggableIcon icon in m_Icons ) {
            icon.Update();
        }

        DragSwitch();
	}

    private void UpdateButtons() {
        this.PreviousButton.gameObject.SetActive(ShowButtons);
        this.NextButton.gameObject.SetActive(ShowButtons);
    }
	
	private void SetVisibleIconCount(){
		this.m_VisibleIconCount = Mathf.FloorToInt( DragRegionWidth / IconSpacing );
	}
	
	private void AlignIcons(){
		if(m_InTransit){
			float progress = Time.deltaTime;
            // The last step is trimmed so the total movement equals the magnitude exactly: with
            // 0.15s and progress at 0.14, a 0.03s frame moves only 0.01/0.15 of it.
            if (m_TransitProgress + Time.deltaTime > TRANSIT_TIME) {
                progress = (TRANSIT_TIME) - m_TransitProgress;
                m_TransitProgress = 0f;
                m_InTransit = false;
            } else {
                m_TransitProgress += Time.deltaTime;
            }
			// The magnitude is scaled by the ratio of screen width to the 1920 reference width.
			PanelObject.transform.Translate( Vector3.right * ( Screen.width / TARGET_SCREEN_WIDTH ) * m_TransitMagnitude *  ( progress / (TRANSIT_TIME) ) );
		}
	}

	private void DragSwitch() {
        // While sliding, every drag state is ignored, including DragStopped, so a release during a
        // slide does not trigger a snap.
        if (!m_InTransit) {
            switch (DragManager.DragState) {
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
            }
        }
    }

    private void TestForDrag() {
		// Only a drag that began inside this mask's rectangle moves this strip.
		if ( RectTransformUtility.RectangleContainsScreenPoint( this.RectMask2D.rectTransform, DragManager.InitialPosition ) ) {
            m_Dragging = true;
        }
    }

    void PerformDrag() {
        if ( m_Dragging ) {
            // maxPosition is the leftmost scroll that still shows the last icon: 6 icons with 4
            // visible at spacing 195 give -390. Past either end the drag moves at half speed.
            float maxPosition = -IconSpacing * ( m_Icons.Count - m_VisibleIconCount );
            bool resistance = PanelObject.transform.localPosition.x > 0f || PanelObject.transform.localPosition.x < maxPosition;
            PanelObject.transform.Translate( Vector3.right * DragManager.Motion.x * ( !resistance ? 1f : .5f ) );
        }
    }

    void ReturnDraggedPanel() {
        if ( m_Dragging ) {
			m_TransitMagnitude = GetReturnMagnitude();            
			m_InTransit = true;
        }
        // This is cleared even if this strip was not dragging, so the next drag must start inside
        // the mask again.
        m_Dragging = false;
    }

    float GetReturnMagnitude() {
        float maxPosition = -IconSpacing * ( m_Icons.Count - m_VisibleIconCount );
        // Returns how far to slide and updates the first visible index to match. Past either end
        // it snaps back to 0 or to maxPosition.
        if ( PanelObject.transform.localPosition.x >= 0f ) {
            m_CurrentPositionIndex = 0;
            return -PanelObject.transform.localPosition.x;
        } else if ( PanelObject.transform.localPosition.x <= maxPosition ) {
            m_CurrentPositionIndex = m_Icons.Count - m_VisibleIconCount;
            return maxPosition - PanelObject.transform.localPosition.x;
        }
        // Between the ends it rounds to the nearest slot: at x = -250 and spacing 195, raw is
        // -1.28, the index becomes 1, and the slide is (-1 + 1.28) * 195 ≈ +55, ending at -195.
        float rawPosition = PanelObject.transform.localPosition.x / IconSpacing;
        m_CurrentPositionIndex = -Mathf.RoundToInt( rawPosition );
        float rawMagnitude = -m_CurrentPositionIndex - rawPosition;
        return rawMagnitude * IconSpacing;
    }

	/*===============================================================================================================
	 * Icon selection and positing syncronization functions
	 *==============================================================================================================*/

    public void AddIcon( DraggableIcon newIcon ) {
        m_Icons.Add( newIcon );
        newIcon.SetParent( PanelObject );
		// The first icon is activated again on every add, so it starts highlighted to match the
		// initial selection index of 0.
		m_Icons[0].Activate();
		// Taps on each icon go to SelectIcon, which then forwards them to this group's callback.
		newIcon.SetCallback(SelectIcon);
        SetButtonInteractibility();
    }

    public void SelectIcon( int index, bool play=true ) {

		// The old selection is deactivated before the new index is checked. An invalid index
		// highlights the old one again and changes nothing else.
		m_Icons[m_CurrentSelectionIndex].Deactivate();
        try {
			this.SelectionText.text = LocalizationManager.GetText( m_Icons[ index ].Activate() );
            m_CurrentSelectionIndex = index;

        } catch (ArgumentOutOfRangeException) {
            // An index outside the list throws from the list indexer and ends up here; the old
            // selection stays, and the callback is not told.
            Debug.LogErrorFormat("{0} '{1}' -> Invalid icon index {2}!", this.GetType().FullName, this.name, index);
            SelectionText.text = LocalizationManager.GetText( m_Icons[ m_CurrentSelectionIndex ].Activate() );
            return;
        }
		SetMagnitude();
        SetButtonInteractibility();
		if(m_Callback != null) {
			m_Callback.Invoke( index, play );
		}
	}

    void SetButtonInteractibility() {
        PreviousButton.interactable = NextButton.interactable = true;
        // The first index disables Previous, and the last index disables Next.
        if ( m_CurrentSelectionIndex <= 0 ) {
            PreviousButton.interactable = false;
        }
        if ( m_CurrentSelectionIndex >= m_Icons.Count - 1 ) {
            NextButton.interactable = false;
        }
    }

	//
	// INTERFACE
	//

	public void SetCallback( DraggableIcon.ActivationCallbackDelegate callback ) {
		m_Callback = callback;
	}

	//
	// HELPERS
	//

	int GetTransitUnitMagnitude(){
		// Returns how many slots to scroll so that the selection falls inside a four-slot window
		// starting at the first visible index, and moves that index. A positive value scrolls
		// right, towards earlier icons. With the window at 2, selecting 0 gives 2; selecting 7
		// gives (2 + 3) - 7 = -2.
		int magnitude = 0;
        if ( m_CurrentSelectionIndex < m_CurrentPositionIndex ) {
            magnitude = m_CurrentPositionIndex - m_CurrentSelectionIndex;
        }

        if ( m_CurrentSelectionIndex > ( m_CurrentPositionIndex + 3 ) ) {
            magnitude = ( m_CurrentPositionIndex + 3 ) - m_CurrentSelectionIndex;
        }
		
		m_CurrentPositionIndex -= magnitude;
		
		return magnitude;
		
	}
	
	//get floating point transit magnitude
	float GetTransitFloatMagnitude( int unitMagnitude ) {
		return IconSpacing * unitMagnitude;
    }

	/*===============================================================================================================
	 * Button Event Functions
	 *==============================================================================================================*/

	public void OnPreviousButtonClick(){
		if ( !m_InTransit ){
			// SelectIcon invokes the callback.
			SelectIcon( m_CurrentSelectionIndex-1 );
		}
	}
	
	public void OnNextButtonClick(){
		if( !m_InTransit ){
			SelectIcon( m_CurrentSelectionIndex+1 );
		}
	}

	private void SetMagnitude() {
		int magnitude = GetTransitUnitMagnitude();
		// Zero means the selection is already in view, so no slide starts and any ongoing slide is
		// left as it is. A new slide keeps what an ongoing one has still to cover.
		if ( magnitude != 0 ) {
			float remaining = m_InTransit ? m_TransitMagnitude * ( 1f - m_TransitProgress / TRANSIT_TIME ) : 0f;
			m_InTransit = true;
			m_TransitProgress = 0f;
			m_TransitMagnitude = remaining + GetTransitFloatMagnitude( magnitude );
		}
	}

    public void RandomizeSelection() {
        // The integer Range excludes its upper bound, so the pick is from 1 to Count - 1 and index
        // 0 is never chosen.
        this.SelectIcon( UnityEngine.Random.Range( 1, m_Icons.Count ) );
    }
}
