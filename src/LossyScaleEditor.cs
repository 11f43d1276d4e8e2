/*
 * Each LateUpdate, after other updates, it can force a world scale, adds scale and rotation
 * offsets, can pin the local position, and can freeze the world position at its first value.
 */
using UnityEngine;


public class LossyScaleEditor: MonoBehaviour {

	public Vector3 LossyScale;
	public Vector3 LossyScaleOverride;
	public Vector3 localScaleOffset;
	public Vector3 RotationOffset;

	public bool UsePositionOverride = false;
	public Vector3 PositionOveride;

	public bool UseNextPositionToLockDown = false;
	public bool InverseParentScale = false;

	private Vector3 lockedPosition;
	public  bool Locked = false;

	// Use this for initialization
	void Start () {
	}

	void LateUpdate () {

		// While detached, localScale equals world scale. Reattaching through the parent setter
		// keeps world scale, so the object ends at about LossyScaleOverride whatever its parent.
		if (InverseParentScale) {
			Transform save = transform.parent;
			transform.parent = null;
			transform.localScale = LossyScaleOverride;
			transform.parent = save;
		}

		LossyScale = transform.lossyScale;
		// Added every frame, so unless InverseParentScale resets the scale first, the offset
		// accumulates; the rotation offset likewise turns the object again each frame.
		transform.localScale += localScaleOffset;
		transform.rotation = transform.rotation * Quaternion.Euler (RotationOffset);


		if (UsePositionOverride) {
			transform.localPosition = PositionOveride;
		}

		if (UseNextPositionToLockDown) {	
			if (!Locked) {
				Locked = true;
				// Captured once, on the first LateUpdate with locking on; clearing Locked makes
				// the next frame capture a new position.
				lockedPosition = transform.position;
			}	

			transform.position = lockedPosition;

		}
	}
}
