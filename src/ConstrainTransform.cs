/*
 * Each LateUpdate, after Update has moved the target, copies the target's world position, rotation
 * and/or scale onto this object. Scale is converted rather than copied: a shared hidden helper
 * transform is placed under the target with unit local scale, then moved under the parent captured
 * at Awake, and the resulting localScale is used.
 */
using UnityEngine;

public class ConstrainTransform : MonoBehaviour
{
    public Transform Target;
    public bool ConstrainPosition;
    public bool ConstrainRotation;
    public bool ConstrainScale;

    public Transform target
    {
        get { return Target; }
        set { Target = value; }
    }

    public void Init(Transform target, bool position, bool rotation, bool scale)
    {
        Target = target;
        ConstrainPosition = position;
        ConstrainRotation = rotation;
        ConstrainScale = scale;
    }

    /// <summary>
    /// Captured once in Awake, so if this object is reparented later, scale conversion still uses
    /// the old parent.
    /// </summary>
    internal Transform parentTransform;

    private void Awake()
    {
        parentTransform = transform.parent;
    }

    void LateUpdate()
    {
        if (Target != null)
        {
            if (ConstrainPosition)
                transform.position = Target.position;

            if (ConstrainRotation)
                transform.rotation = Target.rotation;

            if (ConstrainScale)
            {
                transform.localScale = GetTargetLocalScale(Target);
            }

        }
    }

    internal static string s_ScaleCalculatorName = "ConstrainTransform_SpaceCalculator";

    internal static Transform s_ScaleCalculator;

    /// <summary>
    /// Setting Transform.parent keeps the world transform, so unit scale under the source becomes
    /// the source's world scale expressed in parentTransform's space. For example, a target with
    /// world scale 2 under a parent with scale 0.5 yields 4. Every instance shares the one static
    /// helper.
    /// </summary>
    internal Vector3 GetTargetLocalScale(Transform sourceXform)
    {
        if (s_ScaleCalculator == null)
        {
            GameObject tempGo = GameObject.Find(s_ScaleCalculatorName);
            if (tempGo != null)
            {
                s_ScaleCalculator = tempGo.transform;
            } else
            {
                tempGo = new GameObject(s_ScaleCalculatorName);
                tempGo.gameObject.hideFlags = HideFlags.HideAndDontSave;
                s_ScaleCalculator = tempGo.transform;
            }

        }
        Transform calcXform = s_ScaleCalculator;
        calcXform.parent = sourceXform;
        // Resetting the helper's local rotation means it inherits only the source's scale, not its
        // orientation.
        calcXform.localRotation = Quaternion.identity;
        calcXform.localScale = new Vector3(1, 1, 1);
        calcXform.parent = parentTransform;
        return calcXform.localScale;
    }
}
