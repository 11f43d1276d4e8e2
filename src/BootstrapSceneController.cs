/*
 * Runs startup: shows the splash, then waits in turn for the cloud bridge, device tags, creature
 * store and localisation to report loaded, each under its own timeout. It then registers quit
 * watchers, picks the first scene from player state and switches to it. A timed-out wait just
 * ends, so loading goes on with whatever is ready. QueueLaunchToCreature must be called before
 * InitialLoad reaches scene choice for a stored creature to reopen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Orchestrates loading critical assets and ensure initial scene is correct
/// </summary>
public class BootstrapSceneController : SingletonBehavior<BootstrapSceneController>
{
    /// <summary>
    /// Used for both the cloud bridge and creatures manager waits; the other two use 5 s.
    /// </summary>
    private const float CloudBridgeTimeoutSeconds = 10.0f;

    /// <summary>
    /// Whether the bootstrap scene has been fully squared away.
    /// </summary>
    /// <value>True if finished</value>
    public bool Finished { get; private set; }

    /// <summary>
    /// Canvas used to display a splash screen (e.g. from a launch image)
    /// </summary>
    public GameObject SplashScreenCanvas;

    /// <summary>
    /// Throbber
    /// </summary>
    public GameObject Throbber;

    public GameObject ErrorModalPrefab;

    /// <summary>
    /// Zero means no creature is queued.
    /// </summary>
    private UInt64 _creatureid;

    public void QueueLaunchToCreature(UInt64 creatureid)
    {
        _creatureid = creatureid;
    }

    /// <summary>
    /// On confirm, a fatal error quits the app and a non-fatal one only destroys its modal.
    /// </summary>
    public void BootstrapFailure(string errorTitle, string errorMessage, bool fatal = true)
    {
        //show what is wrong
        GameObject errorModalObject = UnityEngine.Object.Instantiate(ErrorModalPrefab);
        ErrorModal errorModal = errorModalObject.GetComponent<ErrorModal>();
        errorModal.Message = errorMessage;
        errorModal.Title = errorTitle;
        errorModal.OnConfirm.AddListener(
            () =>
            {
                if (fatal)
                {
                    Application.Quit();
                }
                else
                {
                    UnityEngine.Object.Destroy(errorModalObject);
                }
            }
        );

        errorModalObject.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        Finished = false;
        SplashScreenCanvas.SetActive(true);

        StartCoroutine(InitialLoad());
    }

    /// <summary>
    /// Polls once per frame until stopWaiting is true or timeoutSeconds of unscaled time pass, so
    /// time scale has no effect. With logProgressInFrame 15, a waiting line is logged every 15th
    /// frame, about four a second at 60 fps.
    /// </summary>
    IEnumerator WaitForTest( Func<bool> stopWaiting, string description, float timeoutSeconds, int logProgressInFrame = 15)
    {
        int frame = 0;
        float quitTime = Time.unscaledTime + timeoutSeconds;

        Debug.Log("WaitWhile: Start"+description);
        while (!stopWaiting())
        {
            if (Time.unscaledTime >= quitTime) {

		        Debug.LogError("WaitWhile: "+description+" timed out.");
		    	// On timeout the coroutine ends just as on success, so the caller continues.
		    	yield break;
		    }

            frame++;
            if(frame >= logProgressInFrame)
            {
                Debug.Log("WaitWhile: Waiting on "+description);
                frame = 0;
            }
            yield return null;
        }   
    }

    /// <summary>
    /// Helper coroutine for setup needed before the app launches
    /// </summary>
    IEnumerator InitialLoad()
    {
        string sceneToPush = "StartScene";    // By default, we launch to the StartScene;
        
        //wait until the cloud bridge finishes loading or times out.
        yield return WaitForTest( () => CloudBridge.Instance.IsLoaded || CloudBridge.Instance.DisableCloud, "Cloud Bridge", CloudBridgeTimeoutSeconds, 15);
        yield return WaitForTest( () => DeviceTagManager.Instance.IsLoaded , "Device Tag Manager", 5.0f, 15);

        // Creature loading starts only after the cloud and device tag waits have finished.
        CreaturesManager.Instance.EnableStart();
        yield return WaitForTest( () => CreaturesManager.Instance.IsLoaded , "Creatures Manager", CloudBridgeTimeoutSeconds, 15);

        yield return WaitForTest( () => LocalizationManager.Instance.IsLoaded , "Localization Manager", 5.0f, 15);

        Debug.Log("BOOTSTRAP: Adding Quit Watchers");
        QuitWatcher.Instance.Add( PlayerInfo.Instance );
        QuitWatcher.Instance.Add( FileCache.Instance );

        Debug.Log("BOOTSTRAP: Choosing Opening Scene");
        // Checked in priority order: EULA, then creator name, then a queued creature that still
        // exists; otherwise StartScene stays.
        if (!PlayerInfo.Instance.EULAAccepted)
        {	// If the user hasn't accepted the EULA,
			// show the EULA first, regardless.
            sceneToPush = "SettingsScene";
        }
        else if (string.IsNullOrEmpty(PlayerInfo.Instance.CreatorName))
        {   // If the user doesn't have a Creator Name,
            // still needs to be on PlayerInfoScene, and
            // request the device tag before going on.
            sceneToPush = "PlayerInfoScene";
        }
        else if (_creatureid != 0 && CreaturesManager.Instance.CreatureExists(_creatureid))
        {   // We want to return to our previous creature
            // if we weren't on the cloud.
            sceneToPush = "CYOSScene";
            // The creature is selected before the switch, so CYOSScene opens on it.
            CreaturesManager.Instance.SwitchToCreature(_creatureid);
        }
        
        Debug.Log("BOOTSTRAP: Push next scene");
        // Splash and throbber stay visible until the switch invokes this callback.
        WELRITECSceneManager.Instance.SwitchScene(sceneToPush, 0.0f, () => {
            SplashScreenCanvas.SetActive(false);
            Throbber.SetActive(false);
        });

        // Set right after SwitchScene returns; the authorization call below comes later and its
        // result is ignored.
        Finished = true;

        Debug.Log("BOOTSTRAP: Done");
		DWServices.Instance.AuthorizeOrCreate(succ => {});
    }
}
