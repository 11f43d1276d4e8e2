/*
 * Hands its inspector-set Tracks to the music manager with a blend of 0, so only channel 1 is
 * heard.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides a fixed list of music tracks to the music manager
/// </summary>
public class MusicAlbum : MonoBehaviour, IMusicTrackController
{
	public List<MusicTrack> Tracks;

	IEnumerable<MusicTrack> IMusicTrackController.Tracks { get { return Tracks; } }
	float IMusicTrackController.ChannelBlend { get { return 0; } }
}
