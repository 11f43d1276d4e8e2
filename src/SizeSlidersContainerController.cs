/*
 * Connects six size sliders to the size parameters of the creature being edited and keeps the
 * sliders in step with it. Start gives each slider a localized title, an icon path built from
 * IconSizePathFormat and a handler that stores the new size in CreaturesManager, plays the
 * size-change sound and logs it. OnEnable hides the head slider for the Thrown class, shows the
 * tail slider only when a tail part is equipped, then copies each stored size onto its slider.
 * Unity runs OnEnable before Start, so on first activation the stored sizes reach the sliders
 * before any handler is attached.
 */
using System;
using UnityEngine;

public class SizeSlidersContainerController : MonoBehaviour
{
	public GameObject heightSlider;
	public GameObject headSlider;
	public GameObject upperBodySlider;
	public GameObject musclesSlider;
	public GameObject lowerBodySlider;
	public GameObject tailSlider;
	/// <summary>
	/// The {0} placeholder takes the icon key, so "Head" gives "Icons/Size/SliderIcon_Head".
	/// </summary>
	public string IconSizePathFormat = "Icons/Size/SliderIcon_{0}";

	// Use this for initialization
	void Start ()
	{
		setUpSizeSliders ();
	}

	void OnEnable ()
	{
		// The class slot holds a numeric part ID, which is cast to FightingClass to decide whether
		// the head slider is shown.
		FightingClass charClass = (FightingClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.characterclass);
		this.headSlider.SetActive (charClass != FightingClass.Thrown);
		this.tailSlider.SetActive (CreaturesManager.Instance.IsPartSlotEquipped (CYOSPartSlot.tail));
		SetCreatureCurrentSize (CreaturesManager.Instance.GetCurrentCreatureRecipe ());
	}

	#region Local Methods
	private void setUpSizeSliders ()
	{
		// Titles are localization keys, and the icon key can differ from the title: "Upper Body"
		// uses "UpperBody", and "Tail Width" uses "Tail".
		setUpSizeSlider (headSlider, "Head", string.Format (IconSizePathFormat, "Head"), 
			setHeadSize);

		setUpSizeSlider (heightSlider, "Height", string.Format (IconSizePathFormat, "Height"), 
			setHeightSize);

		setUpSizeSlider (upperBodySlider, "Upper Body", string.Format (IconSizePathFormat, "UpperBody"), 
			setUpperBodySize);

		setUpSizeSlider (musclesSlider, "Muscles", string.Format (IconSizePathFormat, "Muscles"), 
			setMusclesSize);

		setUpSizeSlider (lowerBodySlider, "Lower Body", string.Format (IconSizePathFormat, "LowerBody"), 
			setLowerBodySize);

		setUpSizeSlider (tailSlider, "Tail Width", string.Format (IconSizePathFormat, "Tail"), 
			setTailSize);
	}
	
	/// <summary>
	/// Needs a SizeSliderController on the slider object. The handler is added with +=, so each
	/// call adds another subscription, and running setup twice would apply each change and play its
	/// sound twice.
	/// </summary>
	private void setUpSizeSlider (GameObject sliderObject, string title, string iconImage, Action<int> onSliderChanged)
	{
		SizeSliderController controller = sliderObject.GetComponent<SizeSliderController> ();
		
		controller.SetTitle (LocalizationManager.GetText (title));
		controller.discreteSlider.SliderChanged += onSliderChanged;
		controller.SetIconImage(iconImage);
	}

	#region Set Size Parameter
	/// <summary>
	/// Each setter below stores the slider's integer index unchanged as the size parameter of one
	/// slot. The six setters differ only in the slot and the log text.
	/// </summary>
	private void setHeadSize (int size)
	{
		CreaturesManager.Instance.SetSizeParameter (CYOSPartSlot.headscale, size);
		AudioUIManager.Instance.PlaySound ("SizeChange");
		Debug.Log (string.Format ("Head size set to: {0}", size));
	}

	private void setHeightSize (int size)
	{
		CreaturesManager.Instance.SetSizeParameter (CYOSPartSlot.parametricheight, size);
		AudioUIManager.Instance.PlaySound ("SizeChange");
		Debug.Log (string.Format ("Height size set to: {0}", size));
	}

	private void setUpperBodySize (int size)
	{
		CreaturesManager.Instance.SetSizeParameter (CYOSPartSlot.parametricupperbodymass, size);
		AudioUIManager.Instance.PlaySound ("SizeChange");
		Debug.Log (string.Format ("Upper body size set to: {0}", size));
	}

	private void setMusclesSize (int size)
	{
		CreaturesManager.Instance.SetSizeParameter (CYOSPartSlot.musclescale, size);
		AudioUIManager.Instance.PlaySound ("SizeChange");
		Debug.Log (string.Format ("Muscles size set to: {0}", size));
	}

	private void setLowerBodySize (int size)
	{
		CreaturesManager.Instance.SetSizeParameter (CYOSPartSlot.parametriclowerbodymass, size);
		AudioUIManager.Instance.PlaySound ("SizeChange");
		Debug.Log (string.Format ("Lower body size set to: {0}", size));
	}

	private void setTailSize (int size)
	{
		CreaturesManager.Instance.SetSizeParameter (CYOSPartSlot.tailscale, size);
		AudioUIManager.Instance.PlaySound ("SizeChange");
		Debug.Log (string.Format ("Tail size set to: {0}", size));
	}
	#endregion

	/// <summary>
	/// The SizeSliderController is fetched with GetComponent on every call rather than cached.
	/// </summary>
	private void setCurrentSliderIndex (GameObject sliderObject, int value)
	{
		SizeSliderController controller = sliderObject.GetComponent<SizeSliderController> ();
		controller.SetCurrentIndex (value);
	}
	#endregion

	#region Public Methods

	public void SetCurrentHeadSize(int size)
	{
		setCurrentSliderIndex(this.headSlider, size);
	}

	public void SetCurrentHeightSize(int size)
	{
		setCurrentSliderIndex(this.heightSlider, size);
	}

	public void SetCurrentUpperBodySize(int size)
	{
		setCurrentSliderIndex(this.upperBodySlider, size);
	}

	public void SetCurrentMusclesSize(int size)
	{
		setCurrentSliderIndex(this.musclesSlider, size);
	}

	public void SetCurrentLowerBodySize(int size)
	{
		setCurrentSliderIndex(this.lowerBodySlider, size);
	}

	public void SetCurrentTailSize(int size)
	{
		setCurrentSliderIndex(this.tailSlider, size);
	}

	/// <summary>
	/// Each of the six size slots is read from the current creature with the same part-ID lookup
	/// used for parts, and each value is pushed onto its slider.
	/// </summary>
	public void SetCreatureCurrentSize(CreatureRecipe creatureRecipe)
	{
		SetCurrentHeadSize (CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.headscale));
		SetCurrentHeightSize (CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.parametricheight));
		SetCurrentUpperBodySize (CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.parametricupperbodymass));
		SetCurrentLowerBodySize (CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.parametriclowerbodymass));
		SetCurrentMusclesSize (CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.musclescale));
		SetCurrentTailSize (CreaturesManager.Instance.GetPartIDFromCurrentCreature (CYOSPartSlot.tailscale));
	}
	#endregion

	/// <summary>
	/// With int arguments, Random.Range excludes the upper bound, so each slider gets an index from
	/// 0 to 8. All six are rolled independently, including the head and tail sliders while they are
	/// hidden.
	/// </summary>
	public void OnRandomButtonClick()
	{
		SetCurrentHeadSize(UnityEngine.Random.Range(0, 9));
		SetCurrentHeightSize(UnityEngine.Random.Range(0, 9));
		SetCurrentUpperBodySize(UnityEngine.Random.Range(0, 9));
		SetCurrentLowerBodySize(UnityEngine.Random.Range(0, 9));
		SetCurrentMusclesSize(UnityEngine.Random.Range(0, 9));
		SetCurrentTailSize(UnityEngine.Random.Range(0, 9));
	}
}
