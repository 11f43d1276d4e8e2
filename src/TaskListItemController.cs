/*
 * Sets one task row's text and shows or hides its checkmark.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskListItemController : MonoBehaviour 
{
    public Text Description;
    public Image CompletionCheckmark;

    public void SetCompleted(bool completed)
    {
        // A fully transparent colour hides the checkmark while leaving the image enabled.
        CompletionCheckmark.color = completed ? Color.white : new Color(0, 0, 0, 0);
    }

    public void SetDescription(string description)
    {
        Description.text = description;
    }
}
