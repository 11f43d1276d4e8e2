/*
 * Plays named interface sounds. Each name in Sounds maps to a clip name, and the clip is loaded
 * from the "Audio/ui" asset bundle through AssetManager. PlaySound looks up the name and falls
 * back to DefaultSoundName when the name or its clip is missing. It then starts PlayClip, which
 * waits out any delay and retrieves the clip. If Source is busy, an always-play sound goes on a
 * temporary AudioSource added to this GameObject; any other sound is dropped. While a clip plays,
 * its volume is reapplied every frame, and the bundle is cached while this component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Singleton MonoBehavior for managing and playing UI audio and sounds
public class AudioUIManager : SingletonBehavior<AudioUIManager>
{
	// Structure that maps a sound name to an audio clip
	[Serializable]
	public class SoundClip
	{
		// Name of the sound that can be played through PlaySound(string)
		public string SoundName;

		// Name of the audio clip associated with this sound
		public string ClipName;

		// Whether or not the clip always be re-played on top of itself
		public bool AlwaysPlay = true;

		// Constructor
		public SoundClip(string name, string clip, bool alwaysPlay = true)
		{
			SoundName = name;
			ClipName = clip;
			AlwaysPlay = alwaysPlay;
		}
	}

	// Structure to supply more interesting ui audio sounds
	[Serializable]
	public class RandomSound
	{
		/// <summary>
		/// If the list is empty, GetRandomName returns null, and PlaySound(RandomSound) then plays
		/// nothing.
		/// </summary>
		public List<string> UISoundNames = null;
		[MinMaxRange(0f, 1f)]
		public MinMaxValue Volume = 1f;
		[MinMaxRange(0.01f, 10f)]
		public MinMaxValue Pitch = 1f;

		public string GetRandomName()
		{
			// The integer form of Random.Range excludes its maximum, so three names give index 0,
			// 1 or 2.
			return UISoundNames.Count <= 0 ? null : UISoundNames[UnityEngine.Random.Range(0, UISoundNames.Count)];
		}

		public float GetRandomVolume()
		{
			// The float form of Random.Range includes both ends, so a 0.5–1 range can yield any
			// value in that span, 1 included.
			return UnityEngine.Random.Range(Volume.Min, Volume.Max);
		}

		public float GetRandomPitch()
		{
			return UnityEngine.Random.Range(Pitch.Min, Pitch.Max);
		}
	}

	/// <summary>
	/// This shared path is used by the cache in OnEnable, the release in OnDisable and every clip
	/// lookup in PlayClip.
	/// </summary>
	private const string AssetBundlePath = "Audio/ui";

	public AudioSource Source; // The audio source to use for ui sounds
	public string DefaultSoundName = "Button"; // A default sound to fall back on if a sound doesn't exist (no prefix naming)

	[Range(0, 1)]
	public float Volume = 1; // [Range(0, 1)] The volume of this audio source
	public List<SoundClip> Sounds = new List<SoundClip>(); // List of sounds and mappings to audio clips

	// Mute the Audio Source
	public bool Mute
	{
		get { return !PlayerInfo.Instance.PlaySoundEffects; }
		set
		{
			bool playSound = !value;
			// The setter writes only when the state differs, so setting the same mute state leaves
			// the player setting untouched.
			if (playSound != PlayerInfo.Instance.PlaySoundEffects)
				PlayerInfo.Instance.PlaySoundEffects = playSound;
		}
	}


	/*
	 * 
	 * Monobehavior Interface
	 * 
	 */
	// Set up default sounds
	void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor, so ButtonClick and
		// BackClick get mappings from the start.
		Sounds.Add(new SoundClip("Button", "ui_navigate_global"));
		Sounds.Add(new SoundClip("Back", "ui_menu_back"));
	}

	// Find an Audio Source if no source set
	void Start()
	{
		// If no source, find an attached audio source
		if (Source == null)
		{
			// FindObjectOfType searches the whole scene, so the source it finds may sit on another
			// GameObject; Sources still yields it because Source is checked separately.
			Source = FindObjectOfType<AudioSource>();

			string str = string.Format("{0}: No {1} specified - searching in scene: ", GetType().FullName, typeof(AudioSource).FullName);
			if (Source != null)
				Debug.LogWarning(str + "Found.");
			else
				Debug.LogError(str + "Not Found!");
		}
	}



	/*
	 * 
	 * Events
	 * 
	 */
	void OnEnable()
	{
		// Need to keep bundle loaded if we'll be playing UI sounds
		AssetManager.Instance.CacheBundle(AssetBundlePath, null, false);
	}

	void OnDisable()
	{
		// Unload the ui bundle on disable
		AssetManager.Instance.UncacheBundle(AssetBundlePath, false);
	}

	/*
	 * 
	 * Public Interface
	 * 
	 */
	// Play the default button and back sounds
	public void ButtonClick()
	{
		PlaySound("Button");
	}
	public void BackClick()
	{
		PlaySound("Back");
	}

	// Play a sound by name defined in Sounds
	public void PlaySound(string name, bool? alwaysPlay = null)
	{
		PlaySound(name, 0, alwaysPlay);
	}
	public void PlaySound(string name, float delay)
	{
		PlaySound(name, delay, null);
	}
	/// <summary>
	/// An explicit alwaysPlay overrides the sound's own flag. An empty ClipName or an unknown name
	/// falls back to DefaultSoundName, and the name != DefaultSoundName check stops endless
	/// recursion when the default itself is unmapped. The fallback drops delay, volume and pitch:
	/// PlaySound("Hover", 2, null, 0.5f) with no "Hover" entry plays "Button" at once at volume 1
	/// and pitch 1.
	/// </summary>
	public void PlaySound(string name, float delay, bool? alwaysPlay, float volume = 1, float pitch = 1)
	{
		SoundClip sound = GetSoundClip(name);
		if (sound != null)
		{
			if (!string.IsNullOrEmpty(sound.ClipName))
				StartCoroutine(PlayClip(sound.ClipName, alwaysPlay.HasValue ? alwaysPlay.Value : sound.AlwaysPlay, delay, volume, pitch));
			else if (name != DefaultSoundName && !string.IsNullOrEmpty(DefaultSoundName))
				PlaySound(DefaultSoundName, alwaysPlay.HasValue ? alwaysPlay.Value : sound.AlwaysPlay);
		}
		else if (name != DefaultSoundName && !string.IsNullOrEmpty(DefaultSoundName))
			PlaySound(DefaultSoundName);
	}

	// Stop a playing sound by name sound name
	public void StopSound(string name)
	{
		// An unknown name does nothing. Only the first playing source whose clip name equals
		// ClipName is stopped, checking Source before the extra components.
		SoundClip sound = GetSoundClip(name);
		if (sound != null)
		{
			foreach (AudioSource source in Sources)
			{
				if (source.clip != null && source.clip.name == sound.ClipName && source.isPlaying)
				{
					source.Stop();
					break;
				}
			}
		}
	}

	// Play a random UI sound
	public void PlaySound(RandomSound sound, bool? alwaysPlay = null)
	{
		PlaySound(sound, 0, alwaysPlay);
	}
	public void PlaySound(RandomSound sound, float delay)
	{
		PlaySound(sound, delay, null);
	}
	/// <summary>
	/// Volume and pitch are drawn anew on each call, so repeated plays differ. A null or empty
	/// picked name plays nothing and skips the default fallback.
	/// </summary>
	public void PlaySound(RandomSound sound, float delay, bool? alwaysPlay)
	{
		string name = sound.GetRandomName();
		if (!string.IsNullOrEmpty(name))
		{
			float volume = sound.GetRandomVolume();
			float pitch = sound.GetRandomPitch();
			PlaySound(name, delay, alwaysPlay, volume, pitch);
		}
	}

	// Apply the UIManager's volume to the given source's volume
	public void ApplyVolumeToSource(AudioSource source, float volume = 1f)
	{
		// Muting sets the volume to 0 instead of stopping, so the clip keeps running silently;
		// Volume 0.8 with volume 0.5 gives 0.4.
		source.volume = Mute ? 0 : Volume * volume;
	}



	/*
     * 
     * Internal Methods
     * 
     */
	// Iterator over all audio sources
	private IEnumerable<AudioSource> Sources
	{
		// Yields Source first, then the other AudioSources on this GameObject, including temporary
		// ones from PlayOnNewSource. Source is skipped in the second pass so it is not yielded
		// twice.
		get
		{
			if (Source != null)
				yield return Source;

			foreach (AudioSource source in GetComponents<AudioSource>())
			{
				if (source != Source)
					yield return source;
			}
		}
	}

	// Return a sound clip mapping, or null if not found
	private SoundClip GetSoundClip(string name)
	{
		// The scan returns the first match, so with duplicate SoundNames the earlier entry wins.
		SoundClip sound = null;
		foreach (SoundClip clip in Sounds)
		{
			if (clip.SoundName == name)
			{
				sound = clip;
				break;
			}
		}
		return sound;
	}

	// Iterator for playing a clip and setting the audiosource.clip
	private IEnumerator PlayClip(string name, bool alwaysPlay, float delay, float volume, float pitch)
	{
		if (!string.IsNullOrEmpty(name))
		{
			// A delay of zero or less skips the wait, so retrieval starts in the same frame.
			if (delay > 0)
				yield return new WaitForSeconds(delay);

			AssetManager.Instance.Retrieve<AudioClip>(AssetBundlePath, name, (clip, context) =>
			{
				if (clip != null)
				{
					// The busy check runs when the clip arrives, after the delay, not when
					// PlaySound was called.
					if (Source.isPlaying)
					{
						// A sound that is not always-play is dropped, not queued, while Source is
						// busy.
						if (alwaysPlay)
							StartCoroutine(PlayOnNewSource(clip, volume, pitch));
					}
					else
						StartCoroutine(PlayOnSource(Source, clip, volume, pitch));
				}
			}, null, false);
		}
	}

	// Iterator for playing a clip on audio source. Will set ApplyVolumeToSource while playing and clip != null
	private IEnumerator PlayOnSource(AudioSource source, AudioClip clip, float volume, float pitch)
	{
		source.clip = clip;
		source.pitch = pitch;
		source.Play();
		// The loop ends when the clip finishes or a newer play replaces source.clip, so an older
		// coroutine stops setting this source's volume once it is taken over.
		do
		{
			ApplyVolumeToSource(source, volume);
			yield return new WaitForEndOfFrame();
		} while (source.clip == clip && source.isPlaying == true);
	}

	// Iterator for playing a clip on new audio source. Will set ApplyVolumeToSource while playing and clip != null
	private IEnumerator PlayOnNewSource(AudioClip clip, float volume, float pitch)
	{
		// Each overlapping play gets its own component, so several copies of a sound can sound at
		// once.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.pitch = pitch;
		source.Play();
		do
		{
			ApplyVolumeToSource(source, volume);
			yield return new WaitForEndOfFrame();
		} while (source.clip == clip && source.isPlaying == true);
		// The component is removed once its clip ends or is stopped, for example by StopSound.
		Destroy(source);
	}
}
