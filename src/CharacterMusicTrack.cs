/*
 * Supplies the music tracks whose name matches the current creature's music theme, plus a channel
 * blend that is full only while the music UI is showing.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMusicTrack : MusicTrackOverride
{
	[Serializable]
	public class MusicTypeTrack
	{
		public string Name;
		public MusicTrack Track;
	}

	public List<MusicTypeTrack> MusicTracks = new List<MusicTypeTrack>();
	public MusicAndEffectsUIController MusicUIController;

	public override IEnumerable<MusicTrack> Tracks
	{
		get
		{
			// Theme part ID, then its index in Personality.sMusicThemes, then that theme's
			// AssetName, then every MusicTracks entry with that Name; any exception along the way
			// is logged and an empty list is returned instead.
			List<MusicTypeTrack> tracks = null;
			try 
			{
				int musicThemeId = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.musictheme);
				int musicThemeIndex = Personality.FindIndexOfId(Personality.sMusicThemes, musicThemeId);
				string musicName = Personality.sMusicThemes[musicThemeIndex].AssetName;
				tracks = MusicTracks.FindAll(mtt => mtt.Name == musicName);
			}
			catch (Exception exc) 
			{
				UnityEngine.Debug.LogException(exc);
			}

			return (tracks == null) ? new List<MusicTrack>() : tracks.ConvertAll(mt => mt.Track);
		}
	}

    public override float ChannelBlend
    {
        get
        {
            // The blend is 1 only when a controller is assigned and its object is active in the
            // hierarchy, otherwise 0.
            if (MusicUIController != null && MusicUIController.gameObject.activeInHierarchy)
                return 1.0f;

            return 0.0f;
        }
    }
    
}
