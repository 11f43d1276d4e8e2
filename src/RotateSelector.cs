/*
 * Drives a wheel of six icon slots that shows a longer, wrapping list of options. As icons pass a
 * fixed slot, each one is given a new option, so any number of options scrolls continuously. Drag
 * input from the parent controller turns the wheel while a drag is active; on release the wheel
 * snaps to the nearest 60-degree step and selects the icon found there. Update eases the real
 * rotation toward targetAngle, while icon clicks, Spin and Rotate only move that target.
 * CreateSelectIcons lays out the options present at that moment, and the slot array holds no icons
 * until it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RotateSelector : MonoBehaviour {
	public GameObject IconPrefab;
	public GameObject ParentObject;
	public GameObject ParentPanel;
	
	private const int ICONCOUNT=6;
	private const float SNAPANGLE=60;
	/// <summary>
	/// Seconds after the last drag movement during which icon clicks are ignored, so lifting a
	/// finger after a drag does not count as a tap.
	/// </summary>
	private const float DRAG_CLICK_DELAY=0.5F;
	
	/// <summary>
	/// Option list index of the current selection. It is -1 from Start until something is selected,
	/// and SelectedIndex exposes it read-only.
	/// </summary>
	private int selectedIndex;
	
	public int SelectedIndex{
		get {
			return this.selectedIndex;
		}
	}
	
	private int maxIndex {
		get {
			return this.selectorOptions.Count-1;
		}
	}
	
	private Vector3 targetAngle=new Vector3(0,0,0);
	
	public float CurrentRotation {
		get {return transform.eulerAngles.z;}
	}
	
	private List<RotateSelectorOption> selectorOptions=new List<RotateSelectorOption>();
	
	private RotateSelectorIcon[] selectorIcons=new RotateSelectorIcon[ICONCOUNT];
	
	public float OffsetAngle;
	public UnityAction<int>SelectIconCallBack;
	
	private bool dragActive=false;
	private float dragTimer=0;
	private int previousIndex;
	
	/// <summary>
	/// Scales the per-frame interpolation toward targetAngle. At the default of 0 the wheel never
	/// moves, so a positive value has to be set.
	/// </summary>
	public float RotationSpeed=0.0F;
	
	// Use this for initialization
	void Start () {
		selectedIndex=-1;
		dragActive=false;
		previousIndex=ICONCOUNT/2;  // Rightmost icon position
	}

	// Update is called once per frame
	void Update () {
		
		// Update rotation 
		
		var angle=Mathf.LerpAngle(CurrentRotation,targetAngle.z,Time.deltaTime*RotationSpeed);
		transform.eulerAngles=new Vector3(0,0, angle);
		
		// Handle drag delay, so we can distinguish between a select spin click

		if(dragTimer>0)
			dragTimer-=Time.deltaTime;
		
		// Handle changing icons/options
		
		var index=findIconIndex(180-CurrentRotation);				
		
		// findIconIndex adds OffsetAngle, so at a rotation of 0 the tracked slot holds icon 3,
		// whose position is OffsetAngle + 180. When another icon enters that slot, the icon that
		// just left it is recycled. It gets the option that continues the sequence from its
		// neighbour on the far side, which keeps the options contiguous around the wheel.
		if(index!=previousIndex)
		{	
			var newoption=selectorIcons[previousIndex].OptionIndex;

			var step=index-previousIndex;
			// A wrap from slot 5 to 0 gives a step of -5, and a wrap from 0 to 5 gives 5. Dividing
			// by -5 turns these into 1 and -1. Any other jump, such as 2, divides to 0 in integer
			// maths and leaves the option unchanged.
			if(Mathf.Abs(step)>1)
				step/=-(ICONCOUNT-1);
			
			// Example with 10 options laid out from 0, so icons 0 to 5 hold 0, 1, 2, 7, 8, 9.
			// Moving from slot 3 to 4 gives icon 3 the option after icon 2's option 2, which is 3.
			if(step==1)
			{
				var updatedPreviousIndex= getPreviousIconIndex(previousIndex);
			 
				newoption=getNextIndex(selectorIcons[updatedPreviousIndex].OptionIndex);
			}
			else if (step==-1)
			{
				var updatedNextIndex= getNextIconIndex(previousIndex);
			 
				newoption=getPreviousIndex(selectorIcons[updatedNextIndex].OptionIndex);	
			}	// Ignore steps > 1 for now (don't happen normally so ignoring for now)
			
			
			selectorIcons[previousIndex].OptionIndex=newoption;
			selectorIcons[previousIndex].Selected=false;
			previousIndex=index;
		}
	}

	
	private int getNextIconIndex(int currentIndex)
	{
		var index=currentIndex+1;
		
		if(index>=ICONCOUNT)
		{
			index=0;
		}
		return index;
	}
	
	private int getPreviousIconIndex(int currentIndex)
	{
		var index=currentIndex-1;
		
		if(index<0)
		{
			index=ICONCOUNT-1;
		}
		return index;
	}
	
	// Returns the index of the closest icon position clockwise
	private int findIconIndex(float angle)
	{
		// Returns -1 only if no icon lies within half a snap step. Six icons 60 degrees apart
		// leave every angle within 30 degrees of one, so once icons exist a slot is always found,
		// and the lowest index wins at exactly 30.
		var iconindex=-1;
		
		angle+=OffsetAngle;
		
		var closest=SNAPANGLE/2.0F;
		
		for(var n=0;n<selectorIcons.Length;n++)
		{
			if(Mathf.Abs(Mathf.DeltaAngle(selectorIcons[n].PositionAngle,angle))<=closest)
			{
				iconindex=n;
				break;
			}
		}
		
		return iconindex;
	}
	
	private void rotateToAngle(float angle)
	{
		targetAngle=new Vector3(0,0,angle);
	}
	
	public void CreateSelectIcons()
	{
		createSelectIcons(new Vector2(transform.position.x,transform.position.y));
	}
	
	/// <summary>
	/// Places the six icons on a circle whose radius is half the panel's height, starting at
	/// OffsetAngle and stepping 60 degrees; with an offset of 0 they sit at 0, 60, and so on up to
	/// 300. Each icon is bound to the parent controller before setOptionIndexes(0) runs, because
	/// setting an option index loads its sprite through that controller.
	/// </summary>
	private void createSelectIcons(Vector2 centerPoint)
	{
		var rectTransform=ParentPanel.GetComponent<RectTransform>();

		var distance=rectTransform.rect.height/2;  // icon will be 50% over the edge of panel
		
		float angle=OffsetAngle;
		
		for(var n=0;n<ICONCOUNT;n++)
		{
			
			var icon=Instantiate(IconPrefab);
			icon.transform.SetParent(ParentObject.transform,false);
			
			var x=distance*Mathf.Cos(angle*Mathf.Deg2Rad);
			var y=distance*Mathf.Sin(angle*Mathf.Deg2Rad);
			
			icon.GetComponent<RectTransform>().localPosition=new Vector3(x,y,0);
			
			selectorIcons[n] = icon.GetComponent<RotateSelectorIcon>();
			selectorIcons[n].PositionAngle=angle;
			selectorIcons[n].SetParentController(transform.parent.GetComponent<RotateSelectorParentController>());
			
			// Copied inside the loop so each click handler keeps its own icon's angle. Capturing
			// angle would give every handler the value left after the loop ends.
			var localIconAngle=angle;

			var button=icon.GetComponent<UnityEngine.UI.Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(()=>{ 
				// Clicks during the drag delay are dropped so the end of a drag does not also
				// select an icon.
				if(dragTimer<=0) {
					// findIconIndex adds OffsetAngle back, so the tapped icon's own angle is found.
					selectOption(localIconAngle-OffsetAngle);
					rotateToAngle(-localIconAngle+OffsetAngle);
				}
				});

			angle+=SNAPANGLE;
		}
		
		setOptionIndexes(0);
	}
	
	/// <summary>
	/// Puts the given option on icon 0, the next two options on icons 1 and 2, and the three
	/// options before it on icons 5, 4 and 3, wrapping through the option list. With 10 options and
	/// index 0, icons 0 to 5 get 0, 1, 2, 7, 8, 9.
	/// </summary>
	private void setOptionIndexes( int selectedOptionIndex)
	{
		var updateCount=ICONCOUNT/2;

		selectorIcons[0].OptionIndex=selectedOptionIndex;;
		  
		for(var n=1;n<updateCount;n++)
			selectorIcons[n].OptionIndex=getNextIndex(selectorIcons[n-1].OptionIndex);

		// fill other side
		selectorIcons[ICONCOUNT-1].OptionIndex=getPreviousIndex(selectedOptionIndex);
		for(var n=ICONCOUNT-2;n>=updateCount;n--)
			selectorIcons[n].OptionIndex=getPreviousIndex(selectorIcons[n+1].OptionIndex);
	}

	/// <summary>
	/// Wraps past the last option to 0; getPreviousIndex below wraps from 0 to the last option.
	/// </summary>
	private int getNextIndex(int currentIndex)
	{
		var index=currentIndex+1;
		
		if(index>maxIndex)
		{
			index=0;
		}
		return index;
	}
	
	private int getPreviousIndex(int currentIndex)
	{
		var index=currentIndex-1;
		
		if(index<0)
		{
			index=maxIndex;
		}
		return index;
	}
	
	/// <summary>
	/// Out-of-range indexes, including -1, give an empty path, and RotateSelectorIcon then keeps
	/// the icon's current image.
	/// </summary>
	public string GetIconPath(int optionIndex)
	{
		var returnString=string.Empty;
		
		if(optionIndex>=0 && optionIndex<selectorOptions.Count)
		{
			returnString=selectorOptions[optionIndex].IconPath;
		}
		
		return returnString;
	}
	
	private void deselectAllIcons(){
		
		for(var n=0;n<selectorIcons.Length;n++)
			selectorIcons[n].Selected=false;
	}
	
	/// <summary>
	/// Returns true only when the icon was not already selected, after clearing every other icon.
	/// </summary>
	private bool selectOption(int index)
	{
		var selected=false;
		if(selectorIcons[index].Selected==false)
		{
			deselectAllIcons();
			selectorIcons[index].Selected=true;
			selected=true;
		}
		
		return selected;
	}
	
	/// <summary>
	/// Does nothing when no icon is found at the angle. SelectIconCallBack is invoked without a
	/// null check, so it has to be assigned before any selection.
	/// </summary>
	private void selectOption(float angle)
	{
		var index=findIconIndex(angle);
		
		if(index>=0)
		{
			if(selectOption(index)) // Only send notification if selected has changed
			{
				selectedIndex=selectorIcons[index].OptionIndex;
				SelectIconCallBack(selectorOptions[selectedIndex].ID);
			}
		}
	}
	
	/// <summary>
	/// Rearranges the options so the chosen one sits on icon 0, then selects that icon. The
	/// callback fires even if the selection did not change, and the wheel's angle is left as it is.
	/// </summary>
	public void SetSelectedIndex(int optionIndex)
	{
		setOptionIndexes(optionIndex);
		
		deselectAllIcons();
		selectorIcons[0].Selected=true;
		selectedIndex=optionIndex;
		
		SelectIconCallBack(selectorOptions[optionIndex].ID);
	}
	
	/// <summary>
	/// Searches by ID in list order and selects the first match. It returns false and changes
	/// nothing when no option has that ID.
	/// </summary>
	public bool SetSelectedID(int ID)
	{
		var found=false;
		
		var index=0;
		foreach(var option in selectorOptions)
		{
			if(option.ID==ID)
			{
				found=true;
				break;
			}
			index++;
		}
		
		if(found)
		{
			SetSelectedIndex(index);
		}
			
		return found;
	}

	public void AddSelectorOption(int id, string name, string iconPath)
	{
		selectorOptions.Add(new RotateSelectorOption(id,name,iconPath));
	}

	public void PointerUp()
	{
		// Snap to closest option

		var angle=SNAPANGLE*Mathf.Round(CurrentRotation/SNAPANGLE);	
		// Rounds to the nearest multiple of 60. A rotation of 95 gives 95/60 ≈ 1.58, which rounds
		// to 2, so the target becomes 120; the icon is looked up at the negated angle.
		selectOption(-angle);
		rotateToAngle(angle);

		dragActive=false;
	}
	
	public void PointerDown()
	{
		dragActive=true;
	}
	
	/// <summary>
	/// Ignored unless PointerDown has started a drag. Each movement restarts the click delay and
	/// adds the degrees to the current rotation, not to the previous target.
	/// </summary>
	public void Rotate(float degrees)
	{
		if(dragActive)
		{
			dragTimer=DRAG_CLICK_DELAY;
			targetAngle=new Vector3(0,0,CurrentRotation+degrees);

		}
	}
	/// <summary>
	/// Looks at the icon at 360 minus the current rotation. It keeps spinning unless that icon
	/// holds targetID and the signed angle from that point to the icon is 15 degrees or less;
	/// forceSpin skips this check. Returns whether the target was moved on by degrees, so false
	/// means the wheel has reached the target.
	/// </summary>
	public bool Spin(float degrees, int targetID, bool forceSpin)
	{
		var angle=360-CurrentRotation;

		var index=findIconIndex(angle);

		var spin=true;
		if(index>=0 && forceSpin==false) 
			spin = selectorOptions[selectorIcons[index].OptionIndex].ID!=targetID || 
			Mathf.DeltaAngle(angle, selectorIcons[index].PositionAngle)>15; // this will stop spinning if target ID is selected
		
		if(spin){

			targetAngle=new Vector3(0,0,CurrentRotation+degrees);

		}
			
		return spin;
	}
	
	
}
