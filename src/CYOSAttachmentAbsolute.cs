/*
 * Attaches a part under a fixed Root with local position, rotation and scale taken from the
 * inspector, replacing whatever transform the part had.
 */
using UnityEngine;

public class CYOSAttachmentAbsolute : MonoBehaviour, IAttachable {

    public Transform Root;
    public Vector3 LocalPosition = Vector3.zero;
    public Vector3 LocalRotation = new Vector3(-90f, -90f, 0f);
    public Vector3 LocalScale = Vector3.one;

    public void Attach(GameObject part) {
        part.transform.SetParent (Root);
        part.transform.localPosition = LocalPosition;
        part.transform.localRotation = Quaternion.Euler(LocalRotation);
        part.transform.localScale = LocalScale;
    }
}
