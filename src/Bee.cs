/*
 * Moves this object on a circle of Radius in its local X–Z plane, advancing Angle by RotateSpeed
 * radians per second. Y bobs by YMovementRange around the Y it had at Start. At Angle π/2, X is 0,
 * Z is Radius and Y is the starting Y minus YMovementRange.
 */
using UnityEngine;

public class Bee : MonoBehaviour
{
	/// <summary>
	/// Animation Speed for bee rotation and y fluctuation.
	/// </summary>
	public float RotateSpeed = 2f;

	/// <summary>
	/// Current angle that this bee has travelled.
	/// </summary>
	public float Angle;

	/// <summary>
	/// Initial y location that we'll move this bee about.
	/// </summary>
	float initialY;

	/// <summary>
	/// Animation distance from initial y location.
	/// </summary>
	public float YMovementRange = .3f;

	/// <summary>
	/// Radius of this bee's circular path (offset from parent point defined by this transform's position)
	/// </summary>
	public float Radius = 1f;




	/*
	 *	Monobehavior Interface
	 */
	// Find our initial Y.
	void Start()
	{
		// Store our initial Y position
		initialY = transform.localPosition.y;
	}

	// Fly, bee, fly...
	void Update()
	{
		// Move angular displacement forward.
		Angle += RotateSpeed * Time.deltaTime;

		// Move forward the bee in a circle by calculating circular X & Z displacement directly from our angle.
		Vector3 newPosition = new Vector3(
			Mathf.Cos(Angle) * Radius,											// Horizontal Radius
			Mathf.Sin(-Angle) * YMovementRange + initialY,	// Vertical 'Wave'
			Mathf.Sin(Angle) * Radius);											// Depth Radius

		// Tilt to our direction vector.
		transform.LookAt(transform.parent != null ? transform.parent.TransformPoint(newPosition) : newPosition);
		// LookAt runs before the move, so the bee turns toward newPosition while still at its old
		// spot.
		transform.localPosition = newPosition;
	}
}
