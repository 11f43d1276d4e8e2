/*
 * A component whose Update method does no work each frame.
 */
using UnityEngine;

public class AnimatorViewer : MonoBehaviour
{
	void Update()
	{
	}
}
