/*
 * Singleton that enables landscape autorotation on Awake and loads scenes additively. SwitchScene
 * runs one transition coroutine at a time; a call made while one is running is dropped, and its
 * callback never fires. The coroutine unloads the scene at index 1 if exactly two are open, frees
 * unused assets, loads the target additively unless it is already loaded, makes it active and
 * waits for it. It then clears the running handle and calls onComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WELRITECSceneManager : SingletonBehavior<WELRITECSceneManager> {

    private Coroutine m_sceneTransitionRoutine;

    protected override void Awake() {
        base.Awake();

        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    /// <summary>
    /// The float argument is not read.
    /// </summary>
    public void SwitchScene(string sceneName, float ignored = 0f, Action onComplete = null) {
        if (m_sceneTransitionRoutine == null) {

            m_sceneTransitionRoutine = StartCoroutine(TransitionBetweenScene(sceneName, onComplete));
        }
    }

    

    private IEnumerator TransitionBetweenScene(string dstSceneName, Action onComplete){
        // Index 0 is kept. Only the scene at index 1 is unloaded, and only when exactly two scenes
        // are open.
        if(SceneManager.sceneCount == 2){
            var lastScene = SceneManager.GetSceneAt(1);
            SceneManager.UnloadScene(lastScene.name);
        }
        
        Resources.UnloadUnusedAssets();

        var dstScene = SceneManager.GetSceneByName(dstSceneName);
        
        Debug.Log("scene manager loading: " + dstSceneName);
        if(dstScene.isLoaded == false){
            // An additive LoadScene finishes on a later frame, so the new scene sits at the last
            // index but is not loaded yet; the loop waits for isLoaded.
            SceneManager.LoadScene(dstSceneName, LoadSceneMode.Additive);

            var lastScene = SceneManager.GetSceneAt((SceneManager.sceneCount - 1));
            SceneManager.SetActiveScene(lastScene);
            
            while(lastScene.isLoaded == false){
                yield return null;
            }
        }

        // The handle is cleared before the callback, so onComplete can start another SwitchScene.
        m_sceneTransitionRoutine = null;

        if (onComplete != null) {
            onComplete();
        }
    }
}
