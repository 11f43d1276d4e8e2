/*
 * Builds a grid of part-set tiles one frame at a time and shows how many sets are complete. Awake
 * queues every set from the database, and the first enable drains that queue. Later enables build
 * nothing and only refresh the tile of the set last opened in the single-set panel, whose reward
 * may have just unlocked. Each enable recounts the completed sets from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetsPanelController : MonoBehaviour 
{
	private int m_SetsComplete;
	public GameObject SetsContentPanel;
	public Text SetsCompleteText;

	private Queue<PartSet> m_SetsToBuild = new Queue<PartSet>();
	private List<GameObject> m_Tiles = new List<GameObject>();


    private void Awake()
	{
		foreach (PartSet rSet in PartsManager.PartSetDatabase.PartSetDictionary.Values)
		{
                m_SetsToBuild.Enqueue(rSet);
		}
	}
	
	private void OnEnable()
	{
		StartCoroutine(BuildPrefabs());

		// Qualify the number of sets complete:
		m_SetsComplete = 0;
		showSetsComplete();
        foreach (PartSet rSet in PartsManager.PartSetDatabase.PartSetDictionary.Values)
        {
            // A set counts only when all its parts and its reward part are unlocked.
            if (rSet.AreAllPartsUnlocked() && UnlocksManager.Instance.IsPartUnlocked(rSet.RewardPart))
            {
                IncrementSetsComplete();
            }

        }
    }

	private IEnumerator BuildPrefabs()
	{
		
		UnityEngine.Object prefab = Resources.Load("UI/Prefabs/pfPartSetTile");
		while(m_SetsToBuild.Count > 0)
		{
			PartSet set = m_SetsToBuild.Dequeue();
			GameObject tile = (GameObject) Instantiate(prefab);
			// The tile is parented before SetPartSet runs; false keeps the prefab's local layout
			// rather than its world position.
			tile.transform.SetParent(SetsContentPanel.transform, false);
			tile.GetComponent<PartSetTileController>().SetPartSet(set, false);
			// Listed before the yield, so a panel disabled meanwhile does not lose the tile.
			m_Tiles.Add(tile);

			// Yield once per part set every frame to avoid glitchiness that might happen
			// if we try to build all the different prefabs we need in one frame.
			yield return new WaitForEndOfFrame();
		}

		// Indexes m_Tiles by SetId, so the tile order must match the set IDs.
		if(SingleSetPanelController.CurrentPartSet != null)
		{
			m_Tiles[SingleSetPanelController.CurrentPartSet.SetId].GetComponent<PartSetTileController>().UpdateState();
		}
	}

	// This method is invoked once for each completed part set (all parts and the reward part unlocked)
	// and updates SetsCompleteText with the number of complete part sets.
	public void IncrementSetsComplete()
	{
		m_SetsComplete++;
		showSetsComplete();
	}

	private void showSetsComplete()
	{
		SetsCompleteText.text = (LocalizationManager.GetText("ImaginiteSetsTitleText") + " " + m_SetsComplete.ToString() + "/63").ToUpper();
	}
}
