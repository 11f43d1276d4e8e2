/*
 * Shows a four-row window that scrolls over a fixed list of test tasks, each a description paired
 * with a done flag. OnEnable resets the window to the top. The up and down handlers move the
 * window by one row and turn off each button when the window reaches that end of the list. Every
 * move rewrites all four row controllers through SetCurrentItems and plays the back-click sound.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TasksPanelController : MonoBehaviour
{
    public Button UpButton;
    public Button DownButton;
    public TaskListItemController[] Tasks;
    /// <summary>
    /// Index in m_TestTasks of the task shown in the top row, from 0 up to m_TestTasks.Length - 4.
    /// </summary>
    int m_CurrentIndex = 0;

    /// <summary>
    /// Key is the row text and Value says whether the row's checkmark shows.
    /// </summary>
    KeyValuePair<string, bool>[] m_TestTasks = {
        new KeyValuePair<string, bool>("These are fake tasks for testing.", true),
        new KeyValuePair<string, bool>("TODO: Implement actual tasks.", true),
        new KeyValuePair<string, bool>("Unlock a part.", true),
        new KeyValuePair<string, bool>("Buy an Imaginator card.", false),
        new KeyValuePair<string, bool>("Buy an Imaginator statue.", false),
        new KeyValuePair<string, bool>("Make a Bazooker.", true),
        new KeyValuePair<string, bool>("Make a Swashbuckler.", false),
        new KeyValuePair<string, bool>("Make a Smasher.", false),
        new KeyValuePair<string, bool>("Make a Sentinel.", true),
        new KeyValuePair<string, bool>("Make a Brawler.", false),
        new KeyValuePair<string, bool>("Make a Sorcerer.", false),
        new KeyValuePair<string, bool>("Make a Quickshot.", false),
        new KeyValuePair<string, bool>("Make a Ninja.", true),
        new KeyValuePair<string, bool>("Make a Knight.", false),
        new KeyValuePair<string, bool>("Complete a set.", false),
        new KeyValuePair<string, bool>("Receive an Imaginator from a console.", true),
        new KeyValuePair<string, bool>("Share an Imaginator with a friend.", true),
        new KeyValuePair<string, bool>("Tickle your Imaginator.", false),
        new KeyValuePair<string, bool>("Open your first chest.", true),
        new KeyValuePair<string, bool>("Equip a fancy hat.", false)
    };

    void OnEnable()
    {
        UpButton.interactable = false;
        DownButton.interactable = true;
        m_CurrentIndex = 0;
        SetCurrentItems();
    }

    public void OnDownButtonClick()
    {
        UpButton.interactable = true;
        ++m_CurrentIndex;
        // With 20 tasks the last top index is 16, where the rows show tasks 16 to 19, so the down
        // button turns off there.
        if (m_CurrentIndex == m_TestTasks.Length - 4)
        {
            DownButton.interactable = false;
        }
        SetCurrentItems();
    }

    public void OnUpButtonClick()
    {
        DownButton.interactable = true;
        --m_CurrentIndex;
        if (m_CurrentIndex == 0)
        {
            UpButton.interactable = false;
        }
        SetCurrentItems();
    }

    void SetCurrentItems()
    {
        // Fills rows 0 to 3 from consecutive tasks, so Tasks needs at least four entries and
        // m_CurrentIndex + 3 must stay inside m_TestTasks.
        for (int i = 0; i < 4; ++i)
        {
            SetTaskItem(i, m_CurrentIndex + i);
        }
        AudioUIManager.Instance.BackClick ();
    }

    void SetTaskItem(int slotIndex, int taskIndex)
    {
        Tasks[slotIndex].SetCompleted(m_TestTasks[taskIndex].Value);
        Tasks[slotIndex].SetDescription(m_TestTasks[taskIndex].Key);
    }
}
