/*
 * One slot on the rotating wheel. It shows the sprite of whichever option index it is given, grows
 * to 1.5 times its size while selected and stays upright as the wheel turns. Pointer events it
 * receives go to the parent controller, so touching an icon still drags the wheel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RotateSelectorIcon : MonoBehaviour {

	public Image IconImage;
	public GameObject SelectedPanel;
	
	public float PositionAngle
	{
		get; set;
	}

	private bool isSelected=false;
	
	public bool Selected
	{
		get {
			return this.isSelected;
		}
		
		set {
			this.setSelected(value);
		}
	}
	
	private float currentScale=1;
	private float targetScale=1;

	private RotateSelectorParentController parentRotatorController;
	
	public void SetParentController(RotateSelectorParentController parentController)
	{
		parentRotatorController=parentController;
	}
	
	private int _optionIndex;
	
	public int OptionIndex
	{
		get { return _optionIndex;}
		set {
			
			 setOptionIndex(value);
		}
	
	}

	/// <summary>
	/// The icon path comes from the parent controller, so SetParentController must be called before
	/// the first assignment. The sprite is loaded by that path from Resources.
	/// </summary>
	private void setOptionIndex(int index)
	{
		SetIconImage(parentRotatorController.GetIconPath(index));
		_optionIndex=index;
		
	}
	
	/// <summary>
	/// An empty path keeps the current sprite.
	/// </summary>
	public void SetIconImage(string image)
	{	
		if(image.Length>0)
			IconImage.sprite=Resources.Load<Sprite>(image);
	}
	
	private void setSelected(bool select)
	{
		isSelected=select;
		
		SelectedPanel.SetActive(select);
		
		targetScale=isSelected?1.5f:1f;
		
	}

	/// <summary>
	/// Eases the scale toward its target at a rate of ten times the frame time. The rotation is
	/// reset to identity every frame because the parent wheel rotates.
	/// </summary>
	void Update(){
		
		var scale=Mathf.Lerp(currentScale,targetScale,Time.deltaTime*10);
		
		transform.localScale=new Vector3(scale,scale,1);
		
		currentScale=scale;
		
		// Keep icons upright
		transform.rotation=(Quaternion.Euler(0,0,0));
		
	}
	
	public void PointerDown(BaseEventData eventData)
	{
		parentRotatorController.PointerDown(eventData);
	}

	public void PointerUp(BaseEventData eventData)
	{
		parentRotatorController.PointerUp(eventData);
	}

	public void OnDrag(BaseEventData eventData)
	{
		parentRotatorController.OnDrag(eventData);
	}	
}
