/*
 * Runs the creature-creation screen: Start fills two wheel selectors from the parts lists, hooks
 * their selection callbacks and launches a random spin, and the create button hands the chosen
 * class, element and caption to the creature manager. Both selection callbacks write into the
 * shared current-element and current-class fields. Those fields drive the caption, the reroll
 * checks in the spin and the values sent on create. The spin coroutine locks both buttons until
 * each wheel has stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ElementFightingClassSceneController : MonoBehaviour {

	public RotateSelector ElementSelector;
	public RotateSelector FightingSelector;
	public Text elementClassText;
	public GameObject CreateCreatureButton;
	public GameObject RandomButton;
	public ErrorModal ErrorModal;
	private string m_CurrentElementName;
	private string m_CurrentClassName;

	/// <summary>
	/// -1 means nothing is picked yet; the selection callbacks overwrite it with the selected
	/// option ID.
	/// </summary>
	private int m_CurrentElement = -1;
	private int m_CurrentClass = -1;

	private Button _createButtonComponent;
	private Button _randomButtonComponent;
	
	/// <summary>
	/// Per-second spin amount used during random spins; it is scaled by the frame time, so at 630
	/// and a 0.02 s frame each Spin call receives 12.6.
	/// </summary>
	[Range(100, 1000)]
	public float RandomSpeed = 630f;

	/// <summary>
	/// Seconds from the start of each wheel's spin during which forceSpin is passed as true.
	/// </summary>
	[Range(0, 2)]
	public float RandomMinTime = 0.25f;
	
	void Start (){
		elementClassText.text = string.Empty;
		m_CurrentElementName = string.Empty;
		m_CurrentClassName = string.Empty;

		// Option IDs are the enum values cast to int, and the callbacks cast them back to look
		// names up, so the two must stay in step.
		foreach(CYOSFightingClass c in PartsManager.Instance.FightingClassList)
			FightingSelector.AddSelectorOption((int)c.FightingClass, LocalizationManager.GetText(c.Name), c.IconPath);
		
		FightingSelector.SelectIconCallBack = new UnityEngine.Events.UnityAction<int>(PrintClassName);
		FightingSelector.CreateSelectIcons();
		
		foreach(CYOSElement item in PartsManager.Instance.ElementList)
			ElementSelector.AddSelectorOption((int)item.Element, LocalizationManager.GetText(item.Name), item.IconPath);

		ElementSelector.SelectIconCallBack = new UnityEngine.Events.UnityAction<int>(PrintElementName);
		ElementSelector.CreateSelectIcons();

		_createButtonComponent = CreateCreatureButton.GetComponent<Button>();
		_randomButtonComponent = RandomButton.GetComponent<Button>();
		
		// The coroutine is started by name, so this string must match the method name exactly;
		// renaming SpinSquence without updating this string and the one in RandomButtonClicked
		// stops the spin from starting.
		StartCoroutine("SpinSquence");

		AsyncFS.Instance.GetFreeMB((mb) => {
			// Shows the low-disk modal when the reported free space is 1.1 MB or less.
			if(mb <= 1.1) {
				ErrorModal.Title = "LOWDISKTITLE";
				ErrorModal.Message = "LowDiskMessage";
				ErrorModal.gameObject.SetActive(true);
			}
		});
	}

	System.Collections.IEnumerator SpinSquence()
	{
		elementClassText.text = string.Empty;
		_createButtonComponent.interactable = false;
		_randomButtonComponent.interactable = false;
				
		//Random element should not be same as current element
		int randomElementID = m_CurrentElement;
		// With the current value at -1 before any selection, the first draw is kept unless it is
		// -1; later draws repeat until they differ from the wheel's current pick.
		while (randomElementID == m_CurrentElement)
		{ 
			randomElementID = (int)PartsManager.Instance.ElementList.GetRandomElement();
		}

		int randomFightingClassID = m_CurrentClass;
		//Random fighting class should not be same as current fighting class
		while (randomFightingClassID==m_CurrentClass)
		{
			randomFightingClassID = (int)PartsManager.Instance.FightingClassList.GetRandomFightingClass();
		}

		float startTime = Time.time;
		bool spinning = true;

		ElementSelector.RotationSpeed = RandomSpeed;
		// The wheel keeps spinning until Spin returns false, with forceSpin true for the first
		// RandomMinTime seconds (0.25 s at the default); this wheel gets the negated frame delta
		// and the class wheel gets the positive one.
		while (spinning) {
			bool forceSpin = ((Time.time - startTime) < RandomMinTime);
			spinning = ElementSelector.Spin(-(RandomSpeed*Time.deltaTime), randomElementID, forceSpin);
			yield return null;
		}
		// The element wheel's speed drops to 10 here, and only then does the class wheel start, so
		// the two wheels spin one after the other.
		ElementSelector.PointerUp();
		ElementSelector.RotationSpeed = 10f;

		startTime = Time.time;
		spinning = true;
		
		FightingSelector.RotationSpeed = RandomSpeed;
		while(spinning)
		{
			bool forceSpin = ((Time.time - startTime) < RandomMinTime);
			spinning = FightingSelector.Spin(RandomSpeed*Time.deltaTime, randomFightingClassID, forceSpin);
			yield return null;
		}
		FightingSelector.PointerUp();
		FightingSelector.RotationSpeed = 10f;

		// The buttons come back only after both wheels have stopped.
		_createButtonComponent.interactable = true;
		_randomButtonComponent.interactable = true;
	}
	
	public void PrintElementName(int elementID)
	{				
		AudioUIManager.Instance.PlaySound("Spin");
		m_CurrentElement = elementID;
		m_CurrentElementName = PartsManager.Instance.ElementList.GetElementName((ElementClass)elementID);
		// The caption key joins the element and class names and then trims them, so with only an
		// element such as "Fire" picked the key is "Fire" rather than "Fire ".
		elementClassText.text = LocalizationManager.GetText((m_CurrentElementName + " " + m_CurrentClassName).Trim());
	}
	
	public void PrintClassName(int fightingClassID)
	{
		AudioUIManager.Instance.PlaySound("Spin");
		m_CurrentClass = fightingClassID;
		m_CurrentClassName = PartsManager.Instance.FightingClassList.GetFightingClassName((FightingClass)fightingClassID);
		elementClassText.text = LocalizationManager.GetText((m_CurrentElementName + " " + m_CurrentClassName).Trim());		
	}
	
	public void CreateMySkylanderClicked()
	{
		AudioUIManager.Instance.ButtonClick();
		// The buttons and both selectors are disabled before the creature is added, so no further
		// selection can change the values passed.
		_createButtonComponent.interactable = false;
		_randomButtonComponent.interactable = false;
		ElementSelector.enabled = false;
		FightingSelector.enabled = false;
		// The caption text, already localized, becomes the creature's name.
		CreaturesManager.Instance.AddNewCreature(m_CurrentClass, m_CurrentElement, elementClassText.text);
		
		string _customEventName = "ImaginatorCreated";
		var _props = new System.Collections.Generic.Dictionary<string,object>()
		{
			{ "userName", DWServices.Instance.Username },
			{ "creatorName", PlayerInfo.Instance.CreatorName },
			{ "class", m_CurrentClass },
			{ "element", m_CurrentElement }
		};
		Analytics.CustomEvent(_customEventName, _props);
				
		// The scene switch comes last, after the creature is added and the analytics event is
		// sent.
		WELRITECSceneManager.Instance.SwitchScene("CYOSScene");
	}
	
	public void BackButtonClicked()
	{
		AudioUIManager.Instance.BackClick();
		WELRITECSceneManager.Instance.SwitchScene("StartScene");
	}
	
	public void RandomButtonClicked()
	{
		StartCoroutine("SpinSquence");
	}
}
