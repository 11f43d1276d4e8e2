/*
 * Each frame, passes the attached AudioSource and this component's Volume, from 0 to 1, to
 * AudioUIManager.ApplyVolumeToSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ApplySoundVolume : MonoBehaviour {

    private AudioSource m_Source;

    [RangeAttribute(0.0f, 1.0f)]
    public float Volume = 1.0f;
    
    void Awake()
    {
        m_Source = GetComponent<AudioSource>();
    }
    
    void Update()
    {
        // Applies volume control from all volume control nodes
        AudioUIManager.Instance.ApplyVolumeToSource(m_Source, Volume);
    }
}
