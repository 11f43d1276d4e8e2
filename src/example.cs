/*
 * On Start, queries i_disk.info for Application.persistentDataPath with selectors 0, 1 and 2 and
 * stores the three results. OnGUI draws those values, the path and i_disk.API_VERSION as labels,
 * and Escape quits the application.
 */
using UnityEngine;

public class example : MonoBehaviour {
	
	// internal size of application (in MB)
	int availableMB;
	
	// free space on disk (in MB)
	int freeMB;
	
	// total space on disk (in MB)
	int totalMB;
	
	// target path for check
	string path;
	
	// Use this for initialization
	void Start () {
		// use application path to check
		path = Application.persistentDataPath;

		availableMB = i_disk.info(path, 0);
		freeMB = i_disk.info(path, 1);
		totalMB = i_disk.info(path, 2);
	}

	void OnGUI()
	{
		GUI.Label(new Rect(50, 100, 300, 40), "available: " + availableMB.ToString());
		GUI.Label(new Rect(50, 150, 300, 40), "free: " + freeMB.ToString());
		GUI.Label(new Rect(50, 200, 300, 40), "total: " + totalMB.ToString());
		
		GUI.Label(new Rect(10, 260, Screen.width-10, 40), path);
		GUI.Label(new Rect(10, 300, Screen.width-10, 40), "Api: " + i_disk.API_VERSION.ToString());
	}
	
	// Update is called once per frame
	void Update () {
		// quit application on Back button
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}
}
