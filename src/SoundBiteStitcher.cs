/*
 * Plays a catchphrase as a sequence of sound bites, with one SoundBiteClip child per bite, under a
 * GameObject parented to the CatchPhrasePlayer. Play records the start time and starts LoadClips,
 * which waits for the bundle paths and then loads every clip. Each successful load calls
 * ClipLoaded, and the call that finds every clip loaded starts PlayClips. PlayClips waits out the
 * delay, plays the clips one after another, waits for every reverb tail to finish, then destroys
 * the object together with its clips.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SoundBiteStitcher : MonoBehaviour
{
    public CatchPhrasePlayer Player;

    List<SoundBiteClip> m_Clips = new List<SoundBiteClip>();
    BundleCachePaths m_BundlePaths;
    float m_PlayTime;
    float m_Delay;

    public static SoundBiteStitcher Create(CatchPhrasePlayer player, BundleCachePaths bundlePaths, string phraseTypeName, PersonalityStyleType style, params SoundBite[] bites)
    {
        var name = string.Format("{0} ({1})",
                                 phraseTypeName,
                                 string.Join(" ", bites.Select(b => b.Label).ToArray()));

        var obj = new GameObject(name, new[] { typeof(SoundBiteStitcher) });
        obj.transform.SetParent(player.transform, false);

        var stitcher = obj.GetComponent<SoundBiteStitcher>();
        stitcher.Init(player, bundlePaths, style, bites);
        return stitcher;
    }

    public void Init(CatchPhrasePlayer player, BundleCachePaths bundlePaths, PersonalityStyleType style, params SoundBite[] bites)
    {
        Player = player;
        m_BundlePaths = bundlePaths;

        foreach (var bite in bites)
        {
            m_Clips.Add(SoundBiteClip.Create(transform, bite, style, player.EditorReverbOverride));
        }
    }

    public void Play(float delay = 0.0f)
    {
        // The delay counts from this call, so loading time is part of it. With a 0.5 s delay and
        // 0.3 s of loading, playback starts 0.2 s after the last clip loads.
        m_PlayTime = Time.time;
        m_Delay = delay;
        StartCoroutine(LoadClips());
    }

    public void Stop()
    {
        // Destroying the object also stops its coroutines and removes the child clips.
        Destroy(gameObject);
    }

    IEnumerator LoadClips()
    {
        // The clips can be loaded only after the bundle path is resolved.
        while (m_BundlePaths.IsLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        if (m_BundlePaths.LoadSuccessful)
        {
            foreach (var sbc in m_Clips)
            {
                sbc.Load(m_BundlePaths.CurrentPath, ClipLoaded);
            }
        }
        else
        {
            Debug.LogErrorFormat("{0}: Failed to play clips ({1}) -> Bundle failed to load!",
                                 GetType().FullName,
                                 string.Join(", ", m_Clips.Select(sbc => sbc.Label).ToArray()));
            yield break;
        }
    }

    void ClipLoaded()
    {
        // Each clip sets Loaded before it calls back, so only the last clip to finish sees every
        // clip complete, and PlayClips starts once.
        var allLoaded = m_Clips.TrueForAll(c => c.IsLoadComplete);
        var allLoadSuccessful = m_Clips.TrueForAll(c => c.WasLoadSuccessful);
        if (allLoaded)
        {
            if (allLoadSuccessful)
            {
                StartCoroutine(PlayClips());
            }
            else
            {
                Debug.LogErrorFormat("{0}: Failed to play clips ({1}) -> Not all clips loaded successfully!",
                                     GetType().FullName,
                                     string.Join(", ", m_Clips.Select(sbc => sbc.AssetName).ToArray()));
                // Nothing will play, so the stitcher and its clips go now.
                Destroy(gameObject);
            }
        }
    }

    IEnumerator PlayClips()
    {
        while (Time.time < m_PlayTime + m_Delay)
        {
            yield return new WaitForEndOfFrame();
        }
        
        foreach (var sbc in m_Clips)
        {
            sbc.Play();
            // Waits at least one frame, because a clip leaves Playing only in its own Update. The
            // next clip then starts while the previous one may still be decaying.
            do
            {
                yield return new WaitForEndOfFrame();
            } while (sbc.IsPlaying);
        }

        while (!m_Clips.TrueForAll(sbc => sbc.IsComplete))
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
