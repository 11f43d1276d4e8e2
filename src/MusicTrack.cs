/*
 * A pair of optional clips; ClipCount counts those that are set.
 */
using UnityEngine;

[System.Serializable]
public class MusicTrack
{
    public AudioClip Channel1;
	public AudioClip Channel2;

    public int ClipCount { get { return (Channel1 == null ? 0 : 1) + (Channel2 == null ? 0 : 1); } }
}
