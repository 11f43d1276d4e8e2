/*
 * Base class for per-scene controllers. On Awake it caches its transform and moves it to
 * RootPosPreTransition. Its virtual lifecycle hooks (loaded, layout, and will or did transition in
 * and out) only log until a subclass overrides them.
 */
using UnityEngine;

public class BaseSceneController : MonoBehaviour
{
    public Vector3 RootPosPreTransition;
    public Vector3 RootPosPostTransition;

    protected Transform m_cachedTransform;
    
    /// <summary>
    /// A subclass that overrides Awake must call base.Awake; otherwise m_cachedTransform stays null
    /// and the root is never moved to RootPosPreTransition.
    /// </summary>
    protected virtual void Awake()
    {
        m_cachedTransform = transform;


        m_cachedTransform.position = RootPosPreTransition;
    }

    protected virtual void OnSceneLoaded()
    {
        Debug.Log("OnSceneLoaded");
    }
    
    protected virtual void OnLayoutScene()
    {
        Debug.Log("OnLayoutScene");
    }
    
    protected virtual void OnSceneWillTransitionIn(float expectedTransitionDuration)
    {
        Debug.Log("OnSceneWillTransitionIn");
    }
    
    protected virtual void OnSceneWillTransitionOut(float expectedTransitionDuration)
    {
        Debug.Log("OnSceneWillTransitionOut");
    }

    protected virtual void OnSceneDidTransitionIn()
    {
        Debug.Log("OnSceneDidTransitionIn");
    }
    
    protected virtual void OnSceneDidTransitionOut()
    {
        Debug.Log("OnSceneDidTransitionOut");
    }
}
