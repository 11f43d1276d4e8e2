/*
 * Plays the selection sound for an effect theme through one AudioSource, caching each clip by name
 * after it is first fetched from the sound bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;

using Object = UnityEngine.Object;

public class MusicAndEffectsPlayer : MonoBehaviour
{
    public AudioSource AudioSource;
    private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

    public static string SoundBundlePath = "Audio/soundtheme";

    /// <summary>
    /// Stops whatever is playing first, so only one selection sound is heard at a time.
    /// </summary>
    public void PlayEffect(PersonalityEffectType effect)
    {
        if (AudioSource.isPlaying)
        {
            AudioSource.Stop();
        }

        var clipName = string.Format("ui_sound_theme_select_{0}", effect.AssetName);

        if (_clips.ContainsKey(clipName))
        {
            StartCoroutine(PlayClip(_clips[clipName]));
            return;
        }
        else
        {
            // Fetched asynchronously; the clip is cached and played only when the callback runs.
            AssetManager.Instance.Retrieve<AudioClip>(MusicAndEffectsPlayer.SoundBundlePath, clipName, (clip, context) =>
            {
                _clips.Add(clipName, clip);
                StartCoroutine(PlayClip(clip));
            }, null, false);
        }
    }

    public void StopAll()
    {
        if (AudioSource.isPlaying)
        {
            AudioSource.Stop();
        }
    }

    /// <summary>
    /// Reapplies the UI volume every frame while this clip is still assigned and playing. A later
    /// PlayClip that assigns another clip, or a Stop, ends the loop.
    /// </summary>
    private IEnumerator PlayClip(AudioClip clip)
    {
        AudioSource.clip = clip;
        AudioSource.Play();

        do
        {
            AudioUIManager.Instance.ApplyVolumeToSource(AudioSource);
            yield return new WaitForEndOfFrame();
        }
        while (AudioSource.clip == clip && AudioSource.isPlaying);
    }
}
