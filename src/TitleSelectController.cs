/*
 * Runs a looping carousel of five title slots: the current menu page in the centre and two
 * siblings on each side. Awake creates the five slot instances under the sliding panel with their
 * buttons disabled. OnEnable reloads the sibling list and index from SceneController only when
 * either one has changed. PreviousIndex and NextIndex add to a pending step count that Update
 * works off by sliding the panel a cell, snapping it back to zero and relabelling the slots. Once
 * nothing is pending, Update asks SceneController to select the sibling at the current index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TitleSelectController : MonoBehaviour 
{
    private const int ItemsToLeft = 2;
    private const int ItemsToRight = 2;
    private const int ItemsTotal = ItemsToLeft + 1 + ItemsToRight; // 5

    public CYOSSceneController SceneController;
    public GameObject SlidingTitlesPanel;
    public GameObject TextSelectItemPrefab;
    public float CellWidth;

    [Range(0, 3)]
    public float MoveTime = 0.25f;
    [Range(0, 3)]
    public float FadeTime = 0.25f;

    private List<MenuPage> m_OptionList = new List<MenuPage>();
    private List<TitleSelectOption> m_TitleSelectOptions = new List<TitleSelectOption>();
    private int m_CurrentIndex = -1;
    /// <summary>
    /// Signed number of cell steps still to slide; null means the carousel is at rest.
    /// </summary>
    private int? m_TargetIndexOffset = null;

    public void InitializeTitleSelect()
    {
        for (int i = 0; i < ItemsTotal; ++i)
        {
            GameObject game_object = Instantiate(TextSelectItemPrefab) as GameObject;
            TitleSelectOption title_select_option = game_object.GetComponent<TitleSelectOption>();
            title_select_option.Init(SlidingTitlesPanel.transform, this);
            Button button = game_object.GetComponent<Button>();
            button.enabled = false;
            m_TitleSelectOptions.Add(title_select_option);
        }
    }

    void Awake()
    {
        InitializeTitleSelect();
    }

    void OnEnable()
    {
        bool same = false;
        int menu_index = SceneController.GetCurrentMenuPageIndex();
        List<MenuPage> siblings = SceneController.GetCurrentMenuSiblings();
        if (menu_index == m_CurrentIndex && siblings.Count == m_OptionList.Count)
        {
            same = true;
            for (int i = 0; i < siblings.Count; ++i)
            {
                if (siblings[i] != m_OptionList[i])
                {
                    same = false;
                    break;
                }
            }
        }

        if(!same)
        {
            m_OptionList = SceneController.GetCurrentMenuSiblings();
            InitCurrentIndex(menu_index);
        }
    }

	// Update is called once per frame
    void Update() 
    {
        if(m_TargetIndexOffset.HasValue)
        {
            foreach(TitleSelectOption tso in m_TitleSelectOptions)
            {
                // While a slide is pending, every slot is retargeted to Available each frame, so
                // the centre title fades toward its icon during the motion.
                tso.SetState(TitleSelectOption.DisplayState.Available, false);
            }

            float offset_direction= Mathf.Sign(m_TargetIndexOffset.Value);
            float current_offset = -offset_direction * CellWidth;
            if (Mathf.Abs(SlidingTitlesPanel.transform.localPosition.x - current_offset) < 1f)
            {
                // Next slides the panel left and shows the following page, so a positive offset
                // steps the index up and the offset back toward zero.
                int index_adjustment = offset_direction > 0 ? 1 : -1;
                m_TargetIndexOffset -= index_adjustment;
                if (m_TargetIndexOffset == 0)
                {
                    m_TargetIndexOffset = null;
                }
                // The panel snaps back to zero and the slot contents shift instead, so the panel
                // never travels more than one cell from rest.
                SlidingTitlesPanel.transform.localPosition = Vector3.zero;
                SetCurrentIndex(m_CurrentIndex + index_adjustment, index_adjustment);
                if(!m_TargetIndexOffset.HasValue)
                {
                    SceneController.SelectSiblingMenu(m_CurrentIndex);
                }
            }
            else
            {
                Vector3 pos = SlidingTitlesPanel.transform.localPosition;
                // Moves at CellWidth / MoveTime units per second. CellWidth 200 with MoveTime 0.25
                // gives 800 per second, or one cell in 0.25 s.
                pos.x = Mathf.MoveTowards(pos.x, current_offset, CellWidth * Time.deltaTime / MoveTime);
                SlidingTitlesPanel.transform.localPosition = pos;
            }
        }
	}

    public void InitCurrentIndex(int index)
    {

        // Slot i shows page current + i - 2, and only slot 2 is Active. With four pages and
        // current 0, the slots show pages 2, 3, 0, 1, 2. Needs a non-empty page list.
        m_CurrentIndex = loopIndex(index);
        for (int i = 0; i < ItemsTotal; ++i)
        {
            int idx = loopIndex(m_CurrentIndex + i - ItemsToLeft);
            TitleSelectOption.DisplayState crossfade_state = (i == ItemsToLeft) ? TitleSelectOption.DisplayState.Active : TitleSelectOption.DisplayState.Available;
            m_TitleSelectOptions[i].SetTargetMenu(m_OptionList[idx], crossfade_state);
        }
    }

    public void SetCurrentIndex(int index, int indexShift = 0)
    {
        index = loopIndex(index);
        if (index != m_CurrentIndex)
        {
            m_CurrentIndex = index;
			// States are captured before any slot changes, so each slot can take the old state of
			// the slot indexShift positions away; with shift 1, slot 0 takes slot 1's state. Slots
			// with no such neighbour, and calls without a shift, start as Available.
			List<TitleSelectOption.DisplayState> existingStates = m_TitleSelectOptions.ConvertAll((tso) => tso.State);
            for (int i = 0; i < ItemsTotal; ++i)
            {
                TitleSelectOption.DisplayState currentState;

                int idx = loopIndex(m_CurrentIndex + i - ItemsToLeft);
				int lastStateIndex = i + indexShift;
                if (indexShift != 0 && 
					lastStateIndex >= 0 &&
					lastStateIndex < existingStates.Count)
                {
					currentState = existingStates[lastStateIndex];
                }
                else
                {
                    currentState = TitleSelectOption.DisplayState.Available;
                }

                TitleSelectOption.DisplayState crossfade_state = (i == ItemsToLeft) ? TitleSelectOption.DisplayState.Active : TitleSelectOption.DisplayState.Available;
                // The inherited state is applied at once, then the real target is set without
                // jumping, so the slot cross-fades from how it looked before the shift.
                m_TitleSelectOptions[i].SetTargetMenu(m_OptionList[idx], currentState);
                m_TitleSelectOptions[i].SetState(crossfade_state, false);
            }
        }
    }

    public void PreviousIndex()
    {
        AdjustTargetOffsetIndex(-1);
    }

    public void NextIndex()
    {
        AdjustTargetOffsetIndex(1);
    }

    /// <summary>
    /// Wraps any index from -Count upward into 0..Count-1; with four pages, -1 gives 3 and 5 gives
    /// 1. With no pages, the index is returned unchanged.
    /// </summary>
    private int loopIndex(int index)
    {
        if (m_OptionList.Count > 0)
        {
            return (index + m_OptionList.Count) % m_OptionList.Count;
        }

        return index;
    }

    private void AdjustTargetOffsetIndex(int offset)
    {
        m_TargetIndexOffset = (m_TargetIndexOffset ?? 0) + offset;
        // Steps that cancel out leave no slide: the panel and the titles go back to rest.
        if (m_TargetIndexOffset == 0)
        {
            m_TargetIndexOffset = null;
            SlidingTitlesPanel.transform.localPosition = Vector3.zero;
            InitCurrentIndex(m_CurrentIndex);
        }
    }
}
