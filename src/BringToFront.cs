/*
 * Each time it is enabled, moves this object to its parent's last sibling slot.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour
{
	void OnEnable()
	{
		transform.SetAsLastSibling();
	}
}
