/*
 * Starts the text grow animation on the assigned Animator when OnShrinkComplete is called.
 */
using UnityEngine;

public class ChestModalController : MonoBehaviour {
    public Animator TextGrowAnimator;

    public void OnShrinkComplete()
    {
        TextGrowAnimator.Play("TextGrowAnimation");
    }
	
}
