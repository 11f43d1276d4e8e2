/*
 * Sets the CanvasGroup alpha to StartAlpha in Awake. Start then runs a helper coroutine that
 * writes its completion value into the alpha over Duration seconds.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFade : MonoBehaviour 
{
	public float StartAlpha;
    public CanvasGroup CanvasGroup;
    public float Duration = 2.0f;

    void Awake()
    {
        CanvasGroup.alpha = StartAlpha;
    }

	void Start ()
    {
        if (CanvasGroup == null)
        {
            Debug.LogError("CanvasGroup missing.");
            return;
        }
        StartCoroutine(UnityHelpers.InvokeActionForDuration(Duration, (float completion) =>
        {
            CanvasGroup.alpha = completion;
        }));
	}
}
