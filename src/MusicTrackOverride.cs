/*
 * A controller that takes over MusicManager while enabled and hands control back to the default
 * controller when disabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Allows puzzles to modify the currently-playing music manager
/// </summary>
public abstract class MusicTrackOverride : MonoBehaviour, IMusicTrackController
{
	public abstract IEnumerable<MusicTrack> Tracks
	{
		get;
	}

	public abstract float ChannelBlend
	{
		get;
	}

	protected virtual void OnEnable()
	{
		MusicManager.Instance.Controller = this;
	}

	protected virtual void OnDisable()
	{
		if (MusicManager.Instance != null)
			MusicManager.Instance.Controller = null;
	}
}
