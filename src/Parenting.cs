/*
 * Switches a body-part transform between three attachment modes and applies each switch lazily.
 * Init stores the child and parent. It reuses or adds a ConstrainTransform on the child and, when
 * OffsetPath is set, on the transform found at that path. It then sets Type and marks the
 * component ready. Update compares Type with the cached last-applied value and calls ApplyType
 * only when they differ, so setting Type or calling Remove takes effect on the next frame.
 * ApplyType reparents the child, toggles its Animator, and enables, targets and flags the
 * constraints for the chosen mode.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Parents the Child transform to a Parent transform.
/// Switches between setting the parent directly, constraining on the parent transform and
/// leaving the child beside this object.
/// </summary>
/// <remarks>
/// Set new Children and Parents super carefully, a lot of expectations about those components.
/// </remarks>
public class Parenting : MonoBehaviour
{
	/// <summary>
	/// The child transform that will be parented
	/// </summary>
	public Transform Child;

	/// <summary>
	/// The Parent transform children are parented to.
	/// </summary>
	/// <remarks>
	/// If this isn't set properly, the object won't find proper parent
	/// and the whole things collapses
	/// </remarks>
	public Transform Parent;

	/// <summary>
	/// Path from the child to the offset transform that gets its own constraint.
	/// </summary>
	public string OffsetPath;

	/// <summary>
	/// The constraint flags on the root transform.
	/// </summary>
	[SerializeField, HideInInspector] public ConstraintFlags RootConstraints = new ConstraintFlags(true, true, true);

	/// <summary>
	/// The constraint flags on the offset transform.
	/// </summary>
	[SerializeField, HideInInspector] public ConstraintFlags OffsetConstraints = new ConstraintFlags(true, true, false);

	/// <summary>
	/// The active ParentType, changes are applied on the next Update.
	/// </summary>
	public ParentType Type;

	/// <summary>
	/// The CYOSBodyPart of this gameObject, this is needed to grab access to some input values.
	/// </summary>
	CYOSBodyPart bodyPart;

	/// <summary>
	/// The ConstrainTransform on the root transform.
	/// </summary>
	ConstrainTransform rootConstraint;

	/// <summary>
	/// The ConstrainTransform on the offset transform.
	/// </summary>
	ConstrainTransform offsetConstraint;

	/// <summary>
	/// Cached state of the parent type before it changed.
	/// </summary>
	ParentType? type = null;

	/// <summary>
	/// False until we init, make sure to init and dont just assume init will always happen before activation logic
	/// </summary>
	bool isInitialized;

	/// <summary>
	/// Is the root constraint enabled for parenting.
	/// </summary>
	/// <value><c>true</c> if is root constraint enabled; otherwise, <c>false</c>.</value>
	public bool IsRootConstraintEnabled
	{
		get { return rootConstraint != null && rootConstraint.enabled; }
	}

	/// <summary>
	/// Is the offset constraint enabled for parenting.
	/// </summary>
	/// <value><c>true</c> if is offset constraint enabled; otherwise, <c>false</c>.</value>
	public bool IsOffsetConstraintEnabled
	{
		get { return offsetConstraint != null && offsetConstraint.enabled; }
	}

	/// <summary>
	/// Init the specified child, parent and type.
	/// </summary>
	/// <param name="child">Child.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="type">Type.</param>
	public void Init(Transform child, Transform parent, ParentType type)
	{
		// Returns before touching any state, so earlier values and isInitialized stay as they
		// were.
		if (child == null || parent == null)
		{
			Debug.LogError("Attempting to initialize a destroyed or null transform.");
			return;
		}

		this.Child = child;
		this.Parent = parent;

		// Set up root constraint
		this.rootConstraint = GetTransformConstraint(this.Child);

		// Set up offset constraint
		if (!String.IsNullOrEmpty(this.OffsetPath))
		{
			// OffsetPath is resolved relative to Child, so it must be set before Init; changing it
			// afterwards does not move the offset constraint.
			this.offsetConstraint = GetTransformConstraint(this.Child.Find(this.OffsetPath));
		}

		// Clearing the cache forces the next Update to run ApplyType even if Type equals the mode
		// applied before. For example, calling Init again with Present after Present still
		// reparents the new child.
		this.type = null;

		Type = type;
		isInitialized = true;
	}

	/// <summary>
	/// Removes the parenting by resetting the type to None.
	/// </summary>
	public void Remove()
	{
		// Only sets the field; the reparenting to None happens in the next Update, and only once
		// Init has run.
		Type = ParentType.None;
	}

	#region Unity Methods
	/// <summary>
	/// Caches the body part.
	/// </summary>
	void Awake()
	{
		// May be null, in which case Absentee falls back to an identity local rotation.
		this.bodyPart = this.GetComponent<CYOSBodyPart>();
	}

	/// <summary>
	/// Applies the parent type when it changed.
	/// </summary>
	void Update()
	{
		if (!isInitialized)
		{
			return;
		}

		// The cache is nullable, so right after Init it differs from every Type value and the
		// first Update always applies.
		if (Type != this.type)
		{
			this.type = Type;
			this.ApplyType();
		}
	}
	#endregion

	/// <summary>
	/// Gets the transform constraint.
	/// </summary>
	/// <returns>The transform constraint.</returns>
	/// <param name="transform">Transform.</param>
	ConstrainTransform GetTransformConstraint(Transform transform)
	{
		// Try to find existing ConstrainTransform
		ConstrainTransform constraint = transform.GetComponent<ConstrainTransform>();
		// Reusing an existing component keeps a single ConstrainTransform per transform across
		// repeated Init calls.
		if (constraint == null)
		{
			// Add new ConstrainTransform
			constraint = transform.gameObject.AddComponent<ConstrainTransform>();
		}

		return constraint;
	}

	/// <summary>
	/// Applies the parenting values.
	/// </summary>
	void ApplyType()
	{
		if (Child != null)
		{
			switch (Type)
			{
				case ParentType.Present:
					{
						// Present: the child becomes a real child of Parent and then has its local
						// transform reset, so it sits exactly on the parent. The root constraint
						// is switched off and its target cleared, and the child's Animator is
						// disabled.
						Child.SetParent(Parent, true);

						Child.localPosition = Vector3.zero;
						Child.localRotation = Quaternion.identity;
						Child.localScale = Vector3.one;

						SetAnimatorEnabled(Child, false);

						rootConstraint.enabled = false;
						rootConstraint.target = null;

						if (offsetConstraint != null)
						{
							offsetConstraint.enabled = true;
							// The offset constraint targets Child itself, using OffsetConstraints,
							// which default to position and rotation but not scale.
							offsetConstraint.target = Child;
							ApplyConstraints(OffsetConstraints, offsetConstraint);
						}
					}

					break;
				case ParentType.Absentee:
					{
						// Parent in daddy slot, offset from body pose but constrain position and rotation
						Child.SetParent(transform.parent);

						// Absentee: the child is placed under this object's parent and held to
						// Parent by the root constraint. Its local rotation starts from the body
						// part's LocalRotationOffsetOfParent Euler angles; for example, (0, 90, 0)
						// turns it a quarter turn about Y.
						Child.localRotation = bodyPart != null ? Quaternion.Euler(bodyPart.LocalRotationOffsetOfParent) : Quaternion.identity;

						SetAnimatorEnabled(Child, true);

						rootConstraint.enabled = true;
						rootConstraint.target = Parent;
						ApplyConstraints(RootConstraints, rootConstraint);

						if (offsetConstraint != null)
						{
							offsetConstraint.enabled = true;
							offsetConstraint.target = Child;
							ApplyConstraints(OffsetConstraints, offsetConstraint);
						}
					}

					break;
				case ParentType.None:
					{
						// None: the child moves under this object's parent, keeping its world
						// pose. Both constraints are disabled with their targets cleared, but
						// their flags are still rewritten.
						Child.SetParent(transform.parent, true);

						SetAnimatorEnabled(Child, true);

						rootConstraint.enabled = false;
						rootConstraint.target = null;
						ApplyConstraints(RootConstraints, rootConstraint);

						if (offsetConstraint != null)
						{
							offsetConstraint.enabled = false;
							offsetConstraint.target = null;
							ApplyConstraints(OffsetConstraints, offsetConstraint);
						}
					}

					break;
				// Any other ParentType changes nothing, though the cached type in Update is
				// already updated, so the value is not retried.
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Sets the animator enabled.
	/// </summary>
	/// <param name="transform">Transform.</param>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	void SetAnimatorEnabled(Transform transform, bool enabled)
	{
		// A transform without an Animator is left as it is.
		Animator animator = transform.GetComponent<Animator>();
		if (animator != null)
		{
			animator.enabled = enabled;
		}
	}

	/// <summary>
	/// Applies the constraints.
	/// </summary>
	/// <param name="constraints">Constraints.</param>
	/// <param name="target">Target.</param>
	void ApplyConstraints(ConstraintFlags constraints, ConstrainTransform target)
	{
		target.ConstrainPosition = constraints.Position;
		target.ConstrainRotation = constraints.Rotation;
		target.ConstrainScale = constraints.Scale;
	}
}
