/*
 * Plays one sound bite on its own GameObject, which gets an AudioSource and one of each audio
 * filter, all added disabled in Awake. A clip moves through the phases in order. Load asks
 * AssetManager for the clip by ClipName, and StoreClip marks it Loaded. Play applies the style's
 * pitch and filters and starts the source. Update then moves the clip to Decaying when the source
 * stops, and to Complete once the reverb decay time has passed. The component stays disabled, so
 * Update does not run, until Play enables it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundBiteClip : MonoBehaviour, ISoundBite
{
    /// <summary>
    /// The order of these values matters, because IsLoadComplete and IsComplete compare phases with
    /// &gt;=.
    /// </summary>
    enum Phase
    {
        Waiting,
        Loading,
        Loaded,
        Playing,
        Decaying,
        Complete
    }

    public AudioClip Clip;
    /// <summary>
    /// Seconds the clip stays alive after the source stops; it is recomputed from the reverb filter
    /// on each Play.
    /// </summary>
    public float DecayTime;

    private SoundBite m_SoundBite;
    private PersonalityStyleType m_Style;
    private AudioReverbPreset m_EditorReverbOverride;

    private AudioSource m_Source;
    private string m_BundlePath;
    /// <summary>
    /// Holds one filter component per entry in s_FilterTypes, filled in Awake; GetFilter works only
    /// for these types.
    /// </summary>
    private Dictionary<Type, Behaviour> m_Filters = new Dictionary<Type, Behaviour>();
    /// <summary>
    /// Called after a successful load, so the owner can check whether every clip is ready.
    /// </summary>
    private OnClipLoadedDelegate m_OnClipLoaded;

    private Phase m_Phase;
    private float m_EndTime;

    public delegate void OnClipLoadedDelegate();

    static Type[] s_FilterTypes = new[]
  {
    typeof (AudioDistortionFilter),
    typeof (AudioReverbFilter),
    typeof (AudioLowPassFilter),
    typeof (AudioHighPassFilter),
    typeof (AudioChorusFilter),
    typeof (AudioEchoFilter),
  };

    public static SoundBiteClip Create(Transform parent, SoundBite soundBite, PersonalityStyleType style, AudioReverbPreset editorReverbOverride = 0)
    {
        // Names the object as the label followed by the clip name in parentheses.
        var name = string.Format("{0} ({1})",
                                 soundBite.Label,
                                 soundBite.ClipName);

        var obj = new GameObject(name, new[] { typeof(SoundBiteClip) });
        obj.transform.SetParent(parent, false);

        var clip = obj.GetComponent<SoundBiteClip>();
        clip.Init(soundBite, style, editorReverbOverride);
        return clip;
    }

    public void Init(SoundBite soundBite, PersonalityStyleType style, AudioReverbPreset editorReverbOverride)
    {
        m_SoundBite = soundBite;
        m_Style = style;
        m_EditorReverbOverride = editorReverbOverride;
    }

    public string Label
    {
        get { return m_SoundBite == null ? null : m_SoundBite.Label; }
    }

    public string AssetName
    {
        get { return m_SoundBite == null ? null : m_SoundBite.AssetName; }
    }

    public bool IsLoadComplete
    {
        // Also true after a failed load, because StoreClip sets Loaded before it checks the clip;
        // WasLoadSuccessful tells the two cases apart.
        get { return m_Phase >= Phase.Loaded; }
    }

    public bool WasLoadSuccessful
    {
        get { return Clip != null; }
    }

    public bool IsPlaying
    {
        get { return m_Phase == Phase.Playing; }
    }

    public bool IsComplete
    {
        get { return m_Phase >= Phase.Complete; }
    }

    public void Load(string bundlePath, OnClipLoadedDelegate onClipLoaded)
    {
        m_Phase = Phase.Loading;
        m_BundlePath = bundlePath;
        m_OnClipLoaded = onClipLoaded;

        // StoreClip receives the result, and it calls the callback given here only when a clip
        // arrives.
        AssetManager.Instance.Retrieve<AudioClip>(m_BundlePath, m_SoundBite.ClipName, StoreClip);
    }

    public void Play()
    {
        this.enabled = true;

        m_Phase = Phase.Playing;

        ApplyStyle(m_Style);

        // Must come after ApplyStyle, because FindDecayTime reads whether the reverb filter was
        // just enabled.
        DecayTime = FindDecayTime();

        m_Source.clip = Clip;
        m_Source.Play();
    }

    void Awake()
    {
        m_Source = gameObject.AddComponent<AudioSource>();

        foreach (var type in s_FilterTypes)
        {
            var comp = gameObject.AddComponent(type) as Behaviour;
            if (comp != null) comp.enabled = false;
            m_Filters[type] = comp;
        }

        // Disabled so that Update does not run until Play.
        this.enabled = false;
    }

    void Update()
    {
        // Volume is reapplied every frame while the component is enabled, so volume changes in the
        // UI manager reach a clip during playback.
        AudioUIManager.Instance.ApplyVolumeToSource(m_Source, 1.0f);

        switch (m_Phase)
        {
            case Phase.Playing:
                // When the source stops, the end time is recorded so the decay wait is measured
                // from that moment.
                if (m_Source == null || !m_Source.isPlaying)
                {
                    m_Phase = Phase.Decaying;
                    m_EndTime = Time.time;
                }
                break;

            case Phase.Decaying:
                // With DecayTime 1.5 and a stop at time 10.0, the clip becomes Complete on the
                // first frame at or after 11.5 and then disables itself.
                if (Time.time >= (m_EndTime + DecayTime))
                {
                    m_Phase = Phase.Complete;
                    this.enabled = false;
                }
                break;
        }
    }

    public float FindDecayTime()
    {
        var decayTime = 0.0f;

        var reverb = GetFilter<AudioReverbFilter>();
        // Takes the longer of the reverb decay time and the reverb delay; with reverb off, the
        // clip completes as soon as the source stops.
        if (reverb.enabled)
            decayTime = Mathf.Max(reverb.decayTime, reverb.reverbDelay);

        return decayTime;
    }

    void StoreClip(AudioClip clip, object context)
    {
        // Set before the null check, so a failed load still counts as finished when all clips are
        // checked.
        m_Phase = Phase.Loaded;
        if (clip != null)
        {
            Debug.LogFormat("Clip {0} for {1} loaded successfully from bundle '{2}'.",
                            clip.name,
                            m_SoundBite.Label,
                            m_BundlePath);
            Clip = clip;
            if (m_OnClipLoaded != null)
                m_OnClipLoaded();
        }
        else
        {
            // The parent is the stitcher object, whose name carries the phrase type.
            Debug.LogErrorFormat("Could not load {0} {1} for phrase-type {2} with bundle '{3}'.",
                                 m_SoundBite.Label,
                                 m_SoundBite.AssetName,
                                 transform.parent.name,
                                 m_BundlePath);
        }
    }

    T GetFilter<T>() where T : Behaviour
    {
        var filter = (T)m_Filters[typeof(T)];
        return filter;
    }

    void ApplyStyle(PersonalityStyleType style)
    {
        // Playback rate and pitch multiply: a rate of 1.2 with a pitch of 0.9 sets the source
        // pitch to 1.08.
        m_Source.pitch = style.PlaybackRate * style.Pitch;

        // Each filter is switched on and configured when the style provides it, and switched off
        // otherwise, so settings from an earlier Play do not stay on.
        var reverb = GetFilter<AudioReverbFilter>();
        if (style.Reverb != null)
        {
            reverb.enabled = true;
            reverb.reverbPreset = style.Reverb.Value;
        }
        else
        {
            reverb.enabled = false;
            reverb.reverbPreset = AudioReverbPreset.Off;
        }
        // A preset given in the editor overrides the style's.
        if (m_EditorReverbOverride != 0)
        {
            reverb.enabled = true;
            reverb.reverbPreset = m_EditorReverbOverride;
        }

        var distortion = GetFilter<AudioDistortionFilter>();
        if (style.Distortion > 0)
        {
            distortion.enabled = true;
            distortion.distortionLevel = style.Distortion;
        }
        else
        {
            distortion.enabled = false;
            distortion.distortionLevel = 0;
        }

        var lowFilter = GetFilter<AudioLowPassFilter>();
        if (style.LowPass != null)
        {
            lowFilter.enabled = true;
            lowFilter.cutoffFrequency = style.LowPass.Cutoff;
            lowFilter.lowpassResonanceQ = style.LowPass.Resonance;
        }
        else
        {
            lowFilter.enabled = false;
        }

        var highFilter = GetFilter<AudioHighPassFilter>();
        if (style.HighPass != null)
        {
            highFilter.enabled = true;
            highFilter.cutoffFrequency = style.HighPass.Cutoff;
            highFilter.highpassResonanceQ = style.HighPass.Resonance;
        }
        else
        {
            highFilter.enabled = false;
        }

        var chorus = GetFilter<AudioChorusFilter>();
        if (style.Chorus != null)
        {
            chorus.enabled = true;
            chorus.delay = style.Chorus.DelayMs;
            chorus.rate = style.Chorus.Rate;
            chorus.depth = style.Chorus.Depth;
        }
        else
        {
            chorus.enabled = false;
        }

        var echo = GetFilter<AudioEchoFilter>();
        if (style.Echo != null)
        {
            echo.enabled = true;
            echo.delay = style.Echo.DelayMs;
            echo.decayRatio = style.Echo.Decay;
            echo.dryMix = style.Echo.DryMix;
            echo.wetMix = style.Echo.WetMix;
        }
        else
        {
            echo.enabled = false;
        }
    }
}
