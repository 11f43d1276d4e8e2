/*
 * Holds a spawned gear copy with the transform values recorded at spawn. ResetToDefaults reapplies
 * them as local values after parenting, and Reset returns the copy to an identity local transform.
 */
using UnityEngine;

public class PrefabInfo
{
    public GameObject PrefabInstance { get; set; }
    public Quaternion Rotation;
    public Vector3 Position;
    public Vector3 Scale;

    public void ResetToDefaults()
    {
        PrefabInstance.transform.localPosition = Position;
        PrefabInstance.transform.localScale = Scale;
        PrefabInstance.transform.localRotation = Rotation;
    }

    public void Reset()
    {
        PrefabInstance.transform.localPosition = Vector3.zero;
        PrefabInstance.transform.localScale = Vector3.one;
        PrefabInstance.transform.localRotation = Quaternion.identity;
    }
}
