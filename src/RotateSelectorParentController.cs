/*
 * Receives pointer events from the wheel's icons and passes them to the RotateSelector. Each
 * drag's vertical movement in pixels becomes the same number of degrees, negated when
 * ReverseDirection is set, and horizontal movement is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateSelectorParentController : MonoBehaviour
{
	public RotateSelector RotateSelector;
	public bool ReverseDirection=false;
	
	public void OnDrag(BaseEventData dragEvent)
	{
		var pevent=(dragEvent as PointerEventData);
		var event2=pevent.delta;
      
		if(event2.y!=0)
		{
			if(ReverseDirection)
			{
				RotateSelector.Rotate(-pevent.delta.y);
			}
			else {
				RotateSelector.Rotate(pevent.delta.y);
			}
		}
	}
	
	public void PointerUp(BaseEventData eventData)
	{
		RotateSelector.PointerUp();
	}
	
	public void PointerDown(BaseEventData eventData)
	{
		RotateSelector.PointerDown();
	}
	
	public string GetIconPath(int optionIndex)
	{
		return RotateSelector.GetIconPath(optionIndex);
	}
}
