/*
 * Plays background music as tracks of up to two clips, running in parallel on two AudioSources
 * made in Start; the blend splits volume between them. Tracks come from the current
 * IMusicTrackController, which starts as one found on this GameObject. Setting Controller fades
 * the music out, swaps controllers, clears history, starts the next track and fades back in. Each
 * frame, Update moves the blend toward its target and sets both volumes. When channel 1 stops
 * while not paused, Update counts down AutoPlayGap and then calls NextTrack. History lets
 * FindNextTrack avoid repeats, and registered MusicVolume overrides cap the volume at their lowest
 * value.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

public class MusicManager : SingletonBehavior<MusicManager>
{
    public enum PlayStyle
    {
        InOrder,
        Random,
    }

    // Which style of playing will be chosen
    public PlayStyle Style = PlayStyle.InOrder;

    // [Range(0, 1)] The volume of the music
    [Range(0, 1)]
    public float Volume = 0.5f;

    // [Range(0, 2)] The gap inbetween playing of tracks
    [Range(0, 2)]
    public float AutoPlayGap = 1;

    // [Range(0, 2)] The time to fade transition between controllers
    [Range(0, 2)]
    public float ControllerFadeTime = 0.25f;

    // [Range(0, 2)] The time to fade between channels
    [Range(0, 2)]
    public float ChannelBlendTime = 0.5f;

    private AudioSource m_Channel1;
    private AudioSource m_Channel2;
    private MusicTrack m_CurrentTrack;
    /// <summary>
    /// Holds the tracks chosen by NextTrack since the last reset, in play order, so the last entry
    /// is the track NextTrack started most recently.
    /// </summary>
    private List<MusicTrack> m_History = new List<MusicTrack>();
    private List<MusicVolume> m_Overrides = new List<MusicVolume>();

    private IMusicTrackController m_DefaultController;
    private IMusicTrackController m_CurrentController;
    private System.Collections.IEnumerator m_FadeCoroutine;
    private bool m_IsPaused = false;
    /// <summary>
    /// Holds the time last seeked to or started from; Update resumes a stopped channel 1 only once
    /// its time is past this value.
    /// </summary>
    private float m_LastSetTime = 0;
    /// <summary>
    /// Seconds left before auto-advancing to the next track; null means no countdown is running.
    /// </summary>
    private float? m_AutoPlayGap = null;

    /// <summary>
    /// A 0–1 multiplier on both channels that SwapController lowers to 0 and raises back to 1
    /// during a controller swap.
    /// </summary>
    private float m_ControllerFade = 1;
    /// <summary>
    /// The last ChannelBlend read from the controller; null makes UpdateBlend reload it, as happens
    /// after a swap.
    /// </summary>
    private float? m_ControllerBlend = null;
    private float m_RequestedBlend = 0;
    private float m_CurrentBlend = 0;

    public void PrevTrack()
    {
        // Takes the most recent history entry without changing history, so the track replays from
        // the start; with empty history, both channels stop.
        MusicTrack track = m_History.Count <= 0 ? null : m_History[m_History.Count - 1];

        // If we're going to play, and the controller contains less than or equal to one track, loop it
        bool doLoop = GetControllerTrackCount(m_CurrentController) <= 1 && AutoPlayGap <= 0;

        // The track loops only when the controller has at most one track and AutoPlayGap is 0;
        // otherwise Update handles the end of the clip.
        PlayTrack(track, doLoop);
    }

    /// <summary>
    /// A found track is appended to history before it plays, so FindNextTrack passes over it next
    /// time; if no track is found, both channels stop.
    /// </summary>
    public void NextTrack()
    {
        // Find a track
        MusicTrack track = FindNextTrack(m_History);

        // If we found one, add it to history
        if (track != null)
            m_History.Add(track);

        // If we're going to play, and the controller contains less than or equal to one track, loop it
        bool doLoop = GetControllerTrackCount(m_CurrentController) <= 1 && AutoPlayGap <= 0;

        PlayTrack(track, doLoop);
    }

    public IEnumerable<MusicTrack> History
    {
        get { return m_History; }
    }

    // Mute the Audio Source
    public bool Mute
    {
        get { return !PlayerInfo.Instance.PlayMusic; }
        set
        {
            var playMusic = !value;
            if (playMusic != PlayerInfo.Instance.PlayMusic)
                PlayerInfo.Instance.PlayMusic = playMusic;
        }
    }

    public bool IsPaused
    {
        get { return m_IsPaused; }
        set { m_IsPaused = value; }
    }

    public IMusicTrackController Controller
    {
        get
        {
            return m_CurrentController;
        }
        set
        {
            // Assigning the current controller again does nothing. A running swap is stopped first
            // so two fades never fight over m_ControllerFade; the new fade starts from wherever
            // the old one left off.
            if (value != Controller)
            {
                if (m_FadeCoroutine != null)
                {
                    StopCoroutine(m_FadeCoroutine);
                    m_FadeCoroutine = null;
                }
                m_FadeCoroutine = SwapController(value);
                StartCoroutine(m_FadeCoroutine);
            }
        }
    }

    public MusicTrack CurrentTrack
    {
        get { return m_CurrentTrack; }
    }

    /// <summary>
    /// UpdateBlend overwrites this whenever the controller's ChannelBlend changes, so a value set
    /// here lasts only until then.
    /// </summary>
    public float RequesedBlend
    {
        get { return m_RequestedBlend; }
        set { m_RequestedBlend = value; }
    }

    public float CurrentBlend
    {
        get { return m_CurrentBlend; }
    }

    public float CurrentTime
    {
        get
        {
            return m_Channel1 == null ? 0 : m_Channel1.time;
        }
        set
        {
            // The value is clamped just below the clip's length, so a 120 s clip turns 500 into
            // 119.999; with a null clip it clamps to 0.
            if (m_Channel1 != null)
                m_Channel1.time = Mathf.Clamp(value, 0, m_Channel1.clip == null ? 0 : m_Channel1.clip.length - 0.001f);

            if (m_Channel2 != null)
                m_Channel2.time = Mathf.Clamp(value, 0, m_Channel2.clip == null ? 0 : m_Channel2.clip.length - 0.001f);

            // Stores the unclamped request, which the resume check in Update compares against.
            m_LastSetTime = value;
        }
    }

    public float TrackTime
    {
        get
        {
            return m_Channel1 == null || m_Channel1.clip == null ? 0 : m_Channel1.clip.length;
        }
    }

    public IEnumerable<MusicVolume> VolumeOverrides
    {
        get { return m_Overrides; }
    }

    /// <summary>
    /// Returns the lowest override Volume, or 1 with no overrides; overrides of 0.5 and 0.3 give
    /// 0.3.
    /// </summary>
    public float OverrideVolume
    {
        get
        {
            var vol = 1.0f;

            m_Overrides.ForEach(mmv =>
            {
                vol = Mathf.Min(vol, mmv.Volume);
            });

            return vol;
        }
    }

    public void AddVolumeOverride(MusicVolume mmv)
    {
        if (mmv == null) throw new NullReferenceException("mmv");

        // A duplicate is refused with a warning, so each override counts only once.
        if (!m_Overrides.Contains(mmv))
            m_Overrides.Add(mmv);
        else
            Debug.LogWarningFormat("{0} '{1}' already applied!", typeof(MusicVolume).FullName, mmv.name);
    }

    public void RemoveVolumeOverride(MusicVolume mmv)
    {
        if (mmv == null) throw new NullReferenceException("mmv");

        // List.Remove returns false when the item is absent, which triggers the warning.
        if (!m_Overrides.Remove(mmv))
            Debug.LogWarningFormat("{0} '{1}' was not being applied!", typeof(MusicVolume).FullName, mmv.name);
    }


    /*
	 * 
	 * MonoBehaviour Interface
	 * 
	 */
    void Start()
    {
        // Both channels exist only after Start, and Update and PlayTrack use them directly.
        m_Channel1 = gameObject.AddComponent<AudioSource>();
        m_Channel2 = gameObject.AddComponent<AudioSource>();
        // GetComponent returns the first component on this GameObject that implements the
        // interface, such as a MusicAlbum, and that component becomes the fallback for a null
        // Controller.
        m_DefaultController = GetComponent<IMusicTrackController>();
        m_CurrentController = m_DefaultController;
    }

    void Update()
    {
        // The blend and volumes keep updating while paused, so fades and override changes still
        // apply.
        UpdateBlend();
        SetVolume();

        if (m_IsPaused)
        {
            if (m_Channel1.isPlaying) m_Channel1.Pause();
            if (m_Channel2.isPlaying) m_Channel2.Pause();
        }
        else
        {
            // When channel 1 has stopped: a running countdown ticks down by deltaTime and calls
            // NextTrack once it reaches 0. Otherwise, if a clip is loaded and its time is past
            // m_LastSetTime, both channels are unpaused; failing that, a countdown of AutoPlayGap
            // starts. With a gap of 1, the frame after a track ends starts the countdown, and
            // about a second later the next track plays.
            if (!m_Channel1.isPlaying)
            {
                if (m_AutoPlayGap != null)
                {
                    if (m_AutoPlayGap != null && m_AutoPlayGap <= 0)
                    {
                        m_AutoPlayGap = null;
                        NextTrack();
                    }
                    else
                        m_AutoPlayGap -= Time.deltaTime;
                }
                else if (m_Channel1.clip != null && m_Channel1.time > m_LastSetTime)
                {
                    // Both channels were paused together, so both resume.
                    m_Channel1.UnPause();
                    m_Channel2.UnPause();
                }
                else
                    m_AutoPlayGap = AutoPlayGap;
            }
        }
    }


    /*
	 * 
	 * Internal Methods
	 * 
	 */
    private System.Collections.IEnumerator SwapController(IMusicTrackController value)
    {
        // Fades out at 1/ControllerFadeTime per second, so 0.25 s takes a quarter second from
        // full; a fade time of 0 jumps straight to 0.
        while (m_ControllerFade > 0)
        {
            yield return new WaitForEndOfFrame();
            if (ControllerFadeTime > 0)
            {
                var maxDelta = Time.deltaTime / ControllerFadeTime;
                m_ControllerFade = Mathf.MoveTowards(m_ControllerFade, 0, maxDelta);
            }
            else
                m_ControllerFade = 0;
        }

        // A null value restores the default controller, which is what a disabling
        // MusicTrackOverride triggers.
        m_CurrentController = value == null ? m_DefaultController : value;
        // Clearing the cached blend makes UpdateBlend adopt the new controller's ChannelBlend on
        // the next frame.
        m_ControllerBlend = null;

        // Reset History and Play new track
        m_History.Clear();
        // History is cleared first, so in InOrder style the new controller starts from its first
        // track.
        NextTrack();

        while (m_ControllerFade < 1)
        {
            yield return new WaitForEndOfFrame();
            if (ControllerFadeTime > 0)
            {
                var maxDelta = Time.deltaTime / ControllerFadeTime;
                m_ControllerFade = Mathf.MoveTowards(m_ControllerFade, 1, maxDelta);
            }
            else
                m_ControllerFade = 1;
        }
    }

    private int GetControllerTrackCount(IMusicTrackController controller)
    {
        List<MusicTrack> tracks = controller == null ? new List<MusicTrack>() : new List<MusicTrack>(controller.Tracks);
        return tracks.Count;
    }

    /// <summary>
    /// Both channels start together from time 0 so that their clips stay in step for blending. A
    /// null track clears and stops both channels, and resetting m_LastSetTime lets the resume check
    /// in Update measure from the new start.
    /// </summary>
    private void PlayTrack(MusicTrack track, bool loop)
    {
        m_CurrentTrack = track;
        m_LastSetTime = 0;

        if (m_CurrentTrack != null)
        {
            m_Channel1.clip = m_CurrentTrack.Channel1;
            m_Channel1.time = 0;
            m_Channel1.loop = loop;
            m_Channel1.Play();

            m_Channel2.clip = m_CurrentTrack.Channel2;
            m_Channel2.time = 0;
            m_Channel2.loop = loop;
            m_Channel2.Play();
        }
        else
        {
            m_Channel1.clip = null;
            m_Channel1.time = 0;
            m_Channel1.loop = false;
            m_Channel1.Stop();

            m_Channel2.clip = null;
            m_Channel2.time = 0;
            m_Channel2.loop = false;
            m_Channel2.Stop();
        }
    }

    /// <summary>
    /// The history list passed in is cleared in place when every track has been used. In InOrder
    /// style with tracks A, B, C: history [A, B] gives C, and history [A, B, C] gives A and clears
    /// history. In Random style the unplayed tracks are chosen from, and once none are left the
    /// last played track is excluded; with a single track that track repeats.
    /// </summary>
    private MusicTrack FindNextTrack(List<MusicTrack> history)
    {
        MusicTrack track = null;
        // A null controller gives an empty list and so a null track.
        List<MusicTrack> tracks = m_CurrentController == null ? new List<MusicTrack>() : new List<MusicTrack>(m_CurrentController.Tracks);

        if (tracks.Count > 0)
        {
            switch (Style)
            {
                case PlayStyle.InOrder:
                    // Find a track that's not in the history
                    foreach (MusicTrack t in tracks)
                    {
                        if (!history.Contains(t))
                        {
                            track = t;

                            break;
                        }
                    }

                    // Reset if we couldn't find one
                    if (track == null)
                    {
                        track = tracks[0];
                        history.Clear();
                    }
                    break;

                case PlayStyle.Random:
                    List<MusicTrack> options = new List<MusicTrack>(tracks);

                    // Remove all the history tracks from options
                    options.RemoveAll(t => history.Contains(t));

                    // If all the options were in the history
                    if (options.Count <= 0)
                    {
                        options = new List<MusicTrack>(tracks);

                        // Remove the previous track to avoid repetition.
                        if (history.Count > 0)
                            options.Remove(history[history.Count - 1]);

                        if (options.Count <= 0)
                            options = new List<MusicTrack>(tracks); // Reset if there's only one music track. Allow duplicates

                        // Reset history
                        history.Clear();
                    }

                    // Select a random track from options
                    if (options.Count > 0)
                        track = options[UnityEngine.Random.Range(0, options.Count)];
                    break;
            }
        }

        return track;
    }

    /// <summary>
    /// The target is forced to 0 for tracks with fewer than two clips. The blend moves toward the
    /// target at 1/ChannelBlendTime per second, so 0.5 s at 60 fps moves it 1/30 per frame.
    /// </summary>
    private void UpdateBlend()
    {
        // Determine if we should force the current blend to match the current controller's; with
        // no controller the blend is left as it is.
        if (m_CurrentController != null && (m_ControllerBlend == null || m_CurrentController.ChannelBlend != m_ControllerBlend))
        {
            m_ControllerBlend = m_CurrentController.ChannelBlend;
            m_RequestedBlend = m_CurrentController.ChannelBlend;
        }

        // Determine what the new blend should be
        var blend = m_CurrentTrack == null || m_CurrentTrack.ClipCount < 2 ? 0 : m_RequestedBlend;

        if (m_CurrentBlend != blend)
        {
            if (ChannelBlendTime > 0)
            {
                var maxDelta = Time.deltaTime / ChannelBlendTime;
                m_CurrentBlend = Mathf.MoveTowards(m_CurrentBlend, blend, maxDelta);
            }
            else
                m_CurrentBlend = blend;
        }
    }

    /// <summary>
    /// With Volume 0.5, an override of 0.3, a blend of 0.25 and a fade of 1, channel 1 gets 0.1125
    /// and channel 2 gets 0.0375.
    /// </summary>
    private void SetVolume()
    {
        // Set audio volume based on the blend and fade.
        m_Channel1.volume = (Mute ? 0 : Volume * OverrideVolume) * (1.0f - m_CurrentBlend) * m_ControllerFade;
        m_Channel2.volume = (Mute ? 0 : Volume * OverrideVolume) * m_CurrentBlend * m_ControllerFade;
    }
}
