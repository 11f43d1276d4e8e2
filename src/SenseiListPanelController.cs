/*
 * Builds the sensei tile list one tile per frame and keeps a count of unlocked senseis in the
 * title. Awake queues every SenseiType except invalid. Each enable starts the build coroutine,
 * which drains the queue so that each tile is built once, and refreshes the existing tiles. While
 * being built, tiles report unlocked senseis through IncrementCompleteSenseis. They forward clicks
 * through the handler set with SetOnClick.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SenseiListPanelController : MonoBehaviour 
{
	public GameObject ListGroup;
	public Text SenseisTitle;

	private SenseiTileController.OnSenseiTileButtonClickDelegate m_OnClick;
	private List<GameObject> m_SenseiTiles = new List<GameObject>();
	private Queue<SenseiType> m_SenseisToBuild = new Queue<SenseiType>();
	/// <summary>
	/// Starts at -1 so that the first IncrementCompleteSenseis call in Awake brings it to 0 and
	/// writes the title.
	/// </summary>
	private int m_SenseisUnlocked = -1;

	private void Awake()
	{
		m_SenseisUnlocked = -1;
		IncrementCompleteSenseis();
		foreach (SenseiType type in Enum.GetValues(typeof(SenseiType)))
		{
			if (type != SenseiType.invalid)
				m_SenseisToBuild.Enqueue(type);
		}
	}

	void OnEnable()
	{
		StartCoroutine(BuildPrefabs());
		// The coroutine builds its first tile before its first yield, so on the first enable this
		// refreshes only that tile. Each refresh counts the built tiles' unlocked senseis afresh,
		// so senseis unlocked since the last enable are counted.
		RefreshTiles();
	}

	private IEnumerator BuildPrefabs()
	{
		UnityEngine.Object prefab = Resources.Load("UI/Prefabs/pfSenseiTile");
		while(m_SenseisToBuild.Count > 0)
		{
			SenseiType sensei = m_SenseisToBuild.Dequeue();
			GameObject tile = (GameObject) Instantiate(prefab);
			tile.GetComponent<SenseiTileController>().SetSenseiAndOnClick(sensei, IncrementCompleteSenseis, OnSenseiTileClick);
			m_SenseiTiles.Add(tile);
			tile.transform.SetParent(ListGroup.transform, false);

			// Yield once per sensei every frame to avoid glitchiness that might happen
			// if we try to build all the different prefabs we need in one frame.
			yield return new WaitForEndOfFrame();
		}
	}

	public void IncrementCompleteSenseis()
	{
		m_SenseisUnlocked++;
		// The denominator is a fixed literal, not derived from the queued types.
		SenseisTitle.text = (LocalizationManager.GetText("SenseiSetsTitleText") + " " + m_SenseisUnlocked.ToString() + "/29").ToUpper();
	}

	private void RefreshTiles()
	{
		m_SenseisUnlocked = 0;
		foreach(GameObject tile in m_SenseiTiles)
		{
			tile.GetComponent<SenseiTileController>().UpdateState(IncrementCompleteSenseis);
		}
	}

	public void SetOnClick(SenseiTileController.OnSenseiTileButtonClickDelegate onClick)
	{
		m_OnClick = onClick;
	}

	public void OnSenseiTileClick(SenseiType type)
	{
		if (m_OnClick != null)
			m_OnClick(type);
		else
			Debug.LogError("SenseiListPanelController::m_OnClick is null and should not be.");
	}

}
