/*
 * Exposes the most recently awakened ThrobberController through a static reference.
 */
using UnityEngine;

public class ThrobberController : MonoBehaviour {
    public static ThrobberController Instance;

    public void Awake() {
        Instance = this;
    }
}
