/*
 * A serializable trio of flags that Parenting copies onto a ConstrainTransform's
 * ConstrainPosition, ConstrainRotation and ConstrainScale.
 */
using System;

/// <summary>
/// Which parts of a transform a constraint follows.
/// </summary>
[Serializable]
public class ConstraintFlags
{
	public bool Position;
	public bool Rotation;
	public bool Scale;

	public ConstraintFlags(bool position, bool rotation, bool scale)
	{
		Position = position;
		Rotation = rotation;
		Scale = scale;
	}
}
