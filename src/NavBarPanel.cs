/*
 * Shows the scene controller's current menu title in the nav bar text, read when the panel is
 * enabled, so the text changes only when the panel is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* This component handles accurately displaying the name and icon of the
* page the user is prompted to go back to with a back button.
 */
public class NavBarPanel : MonoBehaviour {

    public UnityEngine.UI.Text PageTitleText;               //To display the previous page title
    public CYOSSceneController sceneController;              //To update the title 


    /*
     * Sets the page title whenever this game object is enabled.
     */
    public void OnEnable()
    {
        PageTitleText.text = sceneController.GetCurrentMenuTitleText();
    }
}
