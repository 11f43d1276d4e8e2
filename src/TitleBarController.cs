/*
 * When enabled, shows the selectable title bar only if the current menu level has no children
 * below it, and the standard bar otherwise.
 */
using UnityEngine;

public class TitleBarController : MonoBehaviour 
{
	public GameObject StandardTitleBar;
	public GameObject SelectableTitleBar;
	public CYOSSceneController SceneController;

	void OnEnable()
	{
		if (SceneController.GetChildCountBelowCurrentLevel() == 0)
		{
			StandardTitleBar.SetActive(false);
			SelectableTitleBar.SetActive(true);
		}
		else
		{
			StandardTitleBar.SetActive(true);
			SelectableTitleBar.SetActive(false);
		}
	}
}
