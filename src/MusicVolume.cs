/*
 * Caps music volume at Volume while enabled by registering itself as an override with
 * MusicManager.
 */
using UnityEngine;

public class MusicVolume : MonoBehaviour
{
    [Range(0, 1)]
    public float Volume = 0.5f;

    void OnEnable()
    {
        MusicManager.Instance.AddVolumeOverride(this);
    }

    void OnDisable()
    {
        if (MusicManager.Instance != null)
            MusicManager.Instance.RemoveVolumeOverride(this);
    }
}
