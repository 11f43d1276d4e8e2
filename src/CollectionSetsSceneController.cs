/*
 * Switches one scene among five panels, showing one at a time: the collections menu, the part-set
 * grid, a single set's detail, the sensei list and a sensei bio. Every forward move goes through
 * setCurrentPanel, which hides the tracked panel and shows the new one. OnBackButtonClick walks a
 * fixed hierarchy back up and leaves the scene from the top panel. The sensei list reports tile
 * clicks back here through the handler registered on enable. The static GoToSensei lets a caller
 * open the scene straight on one bio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionSetsSceneController : MonoBehaviour 
{
	//
	// Private
	//
	private enum PanelTypes
	{
		Collections = 0,
		ImaginiteSets,
		SenseiList,
		SenseiBio,
		SingleSet,
	}
	/// <summary>
	/// Drives OnBackButtonClick, so it must stay in step with m_CurrentPanel; both are updated
	/// together.
	/// </summary>
	private PanelTypes m_CurrentPanelType;

	//
	// Public
	//
	public GameObject CollectionSetsPanel;
	public GameObject ImaginiteSetsPanel;
	public GameObject SenseiBioPanel;
	public GameObject SenseiListPanel;
	public GameObject SingleSetPanel;
	public GameObject HelpModalPrefab;

	/// <summary>
	/// A one-shot request read on enable: when it is not invalid, the scene opens on that sensei's
	/// bio and the value is reset, so the next enable starts at the collections panel.
	/// </summary>
	public static SenseiType GoToSensei = SenseiType.invalid;

	private GameObject m_CurrentPanel;

	/// <summary>
	/// Resets to the collections panel on every enable. It registers the tile-click handler before
	/// any jump to a bio so that the list can report clicks.
	/// </summary>
	void OnEnable()
	{
		m_CurrentPanel = CollectionSetsPanel;
		m_CurrentPanelType = PanelTypes.Collections;

		CollectionSetsPanel.SetActive(true);
		ImaginiteSetsPanel.SetActive(false);
		SenseiBioPanel.SetActive(false);
		SenseiListPanel.SetActive(false);
		SingleSetPanel.SetActive(false);

		SenseiListPanel.GetComponent<SenseiListPanelController>().SetOnClick(OnSenseiTileClick);

		if(GoToSensei != SenseiType.invalid)
		{
			OnSenseiTileClick(GoToSensei);
			GoToSensei = SenseiType.invalid;
		}
	}

	public void OnCollectionsButtonClick()
	{
		setCurrentPanel(CollectionSetsPanel, PanelTypes.Collections);
	}

	public void OnSetsButtonClick()
	{
		setCurrentPanel(ImaginiteSetsPanel, PanelTypes.ImaginiteSets);
		// The flag is set before the modal is created, so the help shows only on the first visit
		// to the sets panel.
		if (!PlayerInfo.Instance.HasSeenImaginiteScreen)
		{
			// Show the help popup for 'about imaginite parts':
			PlayerInfo.Instance.HasSeenImaginiteScreen = true;
			HelpModal help = Instantiate(HelpModalPrefab).GetComponent<HelpModal>();
			help.Show("Greetings, Portal Master!", "ImaginiteSetsInstructions", null, "Ok, got it.");
		}
	}

	public void OnSenseisButtonClick()
	{
		setCurrentPanel(SenseiListPanel, PanelTypes.SenseiList);
	}

	public void OnSenseiTileClick(SenseiType type)
	{
		SenseiBioPanel.GetComponent<SenseiBioPanelController>().SetSensei(type);
		setCurrentPanel(SenseiBioPanel, PanelTypes.SenseiBio);
	}

	public void OnSetTileClick()
	{
		setCurrentPanel(SingleSetPanel, PanelTypes.SingleSet);
	}

	/// <summary>
	/// Plays the click sound, hides whichever panel is current and shows newPanel. Because it hides
	/// only m_CurrentPanel, that field must always point at the visible panel.
	/// </summary>
	private void setCurrentPanel(GameObject newPanel, PanelTypes newState)
	{
		AudioUIManager.Instance.ButtonClick();
		m_CurrentPanel.SetActive(false);
		m_CurrentPanel = newPanel;
		m_CurrentPanel.SetActive(true);
		m_CurrentPanelType = newState;
	}

	/// <summary>
	/// Moves up one level: the sets grid and the sensei list return to collections, a single set
	/// returns to the sets grid, and a bio returns to the sensei list. From the collections panel
	/// it leaves for StartScene. Panels are toggled directly rather than through setCurrentPanel,
	/// so only the back sound plays.
	/// </summary>
	public void OnBackButtonClick()
	{
		AudioUIManager.Instance.BackClick();
		switch(m_CurrentPanelType)
		{
			case PanelTypes.Collections:
				WELRITECSceneManager.Instance.SwitchScene("StartScene");
				break;
			case PanelTypes.ImaginiteSets:
				m_CurrentPanelType = PanelTypes.Collections;
				CollectionSetsPanel.SetActive(true);
				ImaginiteSetsPanel.SetActive(false);
				m_CurrentPanel = CollectionSetsPanel;
				break;
			case PanelTypes.SenseiList:
				m_CurrentPanelType = PanelTypes.Collections;
				CollectionSetsPanel.SetActive(true);
				SenseiListPanel.SetActive(false);
				m_CurrentPanel = CollectionSetsPanel;
				break;
			case PanelTypes.SingleSet:
				m_CurrentPanelType = PanelTypes.ImaginiteSets;
				ImaginiteSetsPanel.SetActive(true);
				SingleSetPanel.SetActive(false);
				m_CurrentPanel = ImaginiteSetsPanel;
				break;
			case PanelTypes.SenseiBio:
				m_CurrentPanelType = PanelTypes.SenseiList;
				SenseiListPanel.SetActive(true);
				SenseiBioPanel.SetActive(false);
				m_CurrentPanel = SenseiListPanel;
				// Clearing the bio with invalid resets the catchphrase player's sensei.
				SenseiBioPanel.GetComponent<SenseiBioPanelController>().SetSensei(SenseiType.invalid);
				break;
		}
	}
}
