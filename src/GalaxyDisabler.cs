/*
 * Each debug-menu click finds the main camera's child named Galaxy and alternately deactivates
 * then reactivates it; without that child, nothing changes.
 */
using UnityEngine;

//DEBUG AND DEV ONLY
public class GalaxyDisabler : MonoBehaviour {

	private bool isToggled = false;

	public void OnDebugMenuClick()
	{
		GameObject camGO = Camera.main.gameObject;		
		Transform galaxyTransform = camGO.transform.Find("Galaxy");
		if(galaxyTransform != null)
		{
			GameObject galaxy = galaxyTransform.gameObject;
			galaxy.SetActive(isToggled);
			isToggled = !isToggled;		
		}		
	}
}
