/*
 * Labels a category button, toggles its new-item marker, and loads its icon sprite from a
 * Resources path.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryButtonController : MonoBehaviour
{
	public Text text;
    public Image buttonImage;
    public GameObject NewItemPanel;

    /// <summary>
    /// Reads activeInHierarchy, so this reports false while any parent is inactive, even right
    /// after being set to true.
    /// </summary>
    public bool NewItem
    {
        get { return NewItemPanel.activeInHierarchy; }
        set { NewItemPanel.SetActive(value); }
    }

	public void SetText(string buttonText)
	{
		text.text = buttonText;

	}

    public void SetButtonImage(string imagePath)
    {
        // An empty path leaves the current sprite as it is; a path that fails to load leaves the
        // sprite null and logs a warning.
        if (imagePath.Length > 0)
        {
            buttonImage.sprite = Resources.Load<Sprite>(imagePath);
            if (buttonImage.sprite == null)
            {
                Debug.LogWarningFormat("{0}: Failed to load button image from resources path '{1}'!", this.GetType().FullName, imagePath);
            }
        }
    }

}
