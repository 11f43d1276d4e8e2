/*
 * Lets the player step through catchphrase openings and endings with previous/next buttons, and
 * pick a voice and an audio style from two draggable icon groups. Each choice is written into the
 * current creature's part slots through CreaturesManager. OnEnable builds the lists once, then on
 * every enable reads the creature's saved parts back into the indices without starting playback.
 * Each change only records a pending delay in m_PlayCatchPhraseInTime, and LateUpdate turns that
 * into one CatchPhrasePlayer call, so several changes in one frame give a single playback.
 * OnDisable clears the player's voice, and the next enable puts it back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using System;

public class CatchPhraseUIController : MonoBehaviour
{
    public Button PrefixPreviousButton;
    public Button PrefixNextButton;
    public GameObject PrefixNameHolder;

    public Button SuffixPreviousButton;
    public Button SuffixNextButton;
    public GameObject SuffixNameHolder;

    /// <summary>
    /// Holds the enum values in the order Enum.GetValues returns them, which is sorted by
    /// underlying value. An index into this array is what the UI shows and what the part slot
    /// stores, offset by a constant.
    /// </summary>
    private Array m_PrefixValueArray;
    private Array m_SuffixValueArray;

    /// <summary>
    /// Holds the highest valid index in each value array; it is used to disable the Next button at
    /// the end of the list.
    /// </summary>
    int m_PrefixMaxIndex;
    int m_SuffixMaxIndex;

    int m_CurrentPrefixIndex;
    int m_CurrentSuffixIndex;
    int m_CurrentVoiceIndex;
    int m_CurrentStyleIndex;

    public DraggableIconGroup VoiceDraggable;
    [FormerlySerializedAs("EffectDraggable")]
    public DraggableIconGroup StyleDraggable;

    public CYOSSceneController SceneController;
    public CatchPhrasePlayer AudioController;

    bool m_Initialized;
    /// <summary>
    /// Null means no playback is pending. A value is the delay handed to the player on the next
    /// LateUpdate, after which the field goes back to null.
    /// </summary>
    float? m_PlayCatchPhraseInTime;
    public float PlayDelay = 0.5f;

    // Use this for initialization
    void OnEnable()
    {
        if (!m_Initialized)
        {
            m_PrefixValueArray = Enum.GetValues(typeof(Personality.CatchPhrasePrefix));
            m_SuffixValueArray = Enum.GetValues(typeof(Personality.CatchPhraseSuffix));
            m_PrefixMaxIndex = m_PrefixValueArray.Length - 1;
            m_SuffixMaxIndex = m_SuffixValueArray.Length - 1;

            PrefixNameHolder.GetComponentInChildren<Text>().text = LocalizationManager.GetText(m_PrefixValueArray.GetValue(m_CurrentPrefixIndex).ToString());
            SuffixNameHolder.GetComponentInChildren<Text>().text = LocalizationManager.GetText(m_SuffixValueArray.GetValue(m_CurrentSuffixIndex).ToString());

            for (var i = 0; i < Personality.sVoices.Length; ++i)
            {
                VoiceDraggable.AddIcon(new VoiceIcon(VoiceDraggable, Personality.sVoices[i], i));
            }
            VoiceDraggable.SetCallback(SetCurrentVoice);
            VoiceDraggable.SetTitle("Voice");

            for (var i = 0; i < Personality.sStyles.Length; ++i)
            {
                StyleDraggable.AddIcon(new StyleIcon(StyleDraggable, Personality.sStyles[i], i));
            }
            StyleDraggable.SetCallback(SetCurrentStyle);
            StyleDraggable.SetTitle("Style");

            m_Initialized = true;
        }
        else
        {
            // SetCurrentVoice below does nothing when the index equals the stored one, so on
            // re-enable the voice cleared by OnDisable is restored here.
            AudioController.Voice = Personality.sVoices[m_CurrentVoiceIndex];
        }
        // Part IDs are stored offset by NULL_PREFIX_VALUE (and by NULL_SUFFIX_VALUE for the
        // suffix), so a stored ID of NULL_PREFIX_VALUE + 3 comes back as index 3. Passing false
        // keeps the restore from requesting playback.
        SetCurrentPrefix(CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.catchphraseprefix) - CYOSDefaultPartValues.NULL_PREFIX_VALUE, false);
        SetCurrentSuffix(CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.catchphrasesuffix) - CYOSDefaultPartValues.NULL_SUFFIX_VALUE, false);
        var voiceID = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.voice);
        // Voice and style slots store the table entry's ID, while the draggable groups work with
        // the position in Personality's table, so the ID is looked up here.
        var voiceI = Array.FindIndex(Personality.sVoices, v => v.ID == voiceID);
        if (voiceI < 0)
        {
            Debug.LogErrorFormat("Failed to find voice ID {0}! Selecting 'None'.", voiceID);
            voiceI = 0;
        }
        SetCurrentVoice(voiceI, false);
        var styleID = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.voicefx);
        var styleI = Array.FindIndex(Personality.sStyles, s => s.ID == styleID);
        if (styleI < 0)
        {
            Debug.LogErrorFormat("Failed to find style ID {0}! Selecting 'None'.", styleID);
            styleI = 0;
        }
        SetCurrentStyle(styleI, false);

        // Moves the icons to the restored selections without animation, so the UI matches the
        // indices set above.
        VoiceDraggable.SelectIcon(voiceI, play: false);
        StyleDraggable.SelectIcon(styleI, play: false);

        Debug.LogFormat("CatchPhrase Voice: {0} Style: {1} Prefix: {2} Suffix: {3}"
                                , m_CurrentVoiceIndex
                                , m_CurrentStyleIndex
                                , m_CurrentPrefixIndex
                                , m_CurrentSuffixIndex);

        // Makes one playback request after all four values are restored.
        PlayCatchPhrase(PlayDelay);
        SetButtonInteractibility();
    }

    private void OnDisable()
    {
        AudioController.Voice = null;
    }

    void LateUpdate()
    {
        if (m_PlayCatchPhraseInTime != null)
        {
            PersonalityStyleType safeStyle;
            // If the style index is out of range, the first style entry is used and playback still
            // goes ahead.
            try { safeStyle = Personality.sStyles[m_CurrentStyleIndex]; }
            catch { safeStyle = Personality.sStyles[0]; }
            AudioController.PlayCatchPhrase(m_PlayCatchPhraseInTime.Value
                                          , (Personality.CatchPhrasePrefix)m_PrefixValueArray.GetValue(m_CurrentPrefixIndex)
                                          , (Personality.CatchPhraseSuffix)m_SuffixValueArray.GetValue(m_CurrentSuffixIndex)
                                          , Personality.sVoices[m_CurrentVoiceIndex]
                                          , safeStyle);
            // Clearing after the call means each request plays once, however many setters asked
            // for it during the frame.
            m_PlayCatchPhraseInTime = null;
        }
    }

    public void SetCurrentPrefix(int index, bool play = true)
    {
        m_CurrentPrefixIndex = index;
        SetPrefixButtonInteractibility();
        PrefixNameHolder.GetComponentInChildren<Text>().text = LocalizationManager.GetText(m_PrefixValueArray.GetValue(m_CurrentPrefixIndex).ToString());

        // Applies the inverse of the offset used in OnEnable, so index 0 is stored as part ID
        // NULL_PREFIX_VALUE.
        CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.catchphraseprefix, index + CYOSDefaultPartValues.NULL_PREFIX_VALUE, Creature.PartChangeScope.SinglePart);
        if (play) PlayCatchPhrase(PlayDelay);
    }

    public void SetCurrentSuffix(int index, bool play = true)
    {
        m_CurrentSuffixIndex = index;
        SetSuffixButtonInteractibility();
        SuffixNameHolder.GetComponentInChildren<Text>().text = LocalizationManager.GetText(m_SuffixValueArray.GetValue(m_CurrentSuffixIndex).ToString());

        CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.catchphrasesuffix, index + CYOSDefaultPartValues.NULL_SUFFIX_VALUE, Creature.PartChangeScope.SinglePart);
        if (play) PlayCatchPhrase(PlayDelay);
    }

    public void SetCurrentVoice(int id, bool play = true)
    {
        // Reselecting the current voice does nothing at all: there is no part write, no voice
        // change and no playback.
        if (id != m_CurrentVoiceIndex)
        {
            m_CurrentVoiceIndex = id;
            CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.voice, Personality.sVoices[m_CurrentVoiceIndex].ID, Creature.PartChangeScope.SinglePart);
            AudioController.Voice = Personality.sVoices[m_CurrentVoiceIndex];
            if (play) PlayCatchPhrase(PlayDelay);
        }
    }

    public void SetCurrentStyle(int id, bool play = true)
    {
        // Unlike the voice, the style is written and played even when the index is unchanged.
        m_CurrentStyleIndex = id;
        CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.voicefx, Personality.sStyles[m_CurrentStyleIndex].ID, Creature.PartChangeScope.SinglePart);
        if (play) PlayCatchPhrase(PlayDelay);
    }

    public void OnPrefixPreviousButtonClick()
    {
        // There is no range check here; the button states set by SetPrefixButtonInteractibility
        // are what keep the index inside 0..m_PrefixMaxIndex.
        SetCurrentPrefix(m_CurrentPrefixIndex - 1);
    }

    public void OnPrefixNextButtonClick()
    {
        SetCurrentPrefix(m_CurrentPrefixIndex + 1);
    }

    public void OnSuffixPreviousButtonClick()
    {
        SetCurrentSuffix(m_CurrentSuffixIndex - 1);
    }

    public void OnSuffixNextButtonClick()
    {
        SetCurrentSuffix(m_CurrentSuffixIndex + 1);
    }

    void SetPrefixButtonInteractibility()
    {
        // Both buttons are enabled first, then the one that would step past the current end is
        // switched off.
        PrefixPreviousButton.interactable = PrefixNextButton.interactable = true;
        if (m_CurrentPrefixIndex == 0)
        {
            PrefixPreviousButton.interactable = false;
        }
        else if (m_CurrentPrefixIndex == m_PrefixMaxIndex)
        {
            PrefixNextButton.interactable = false;
        }
    }

    void SetSuffixButtonInteractibility()
    {
        SuffixPreviousButton.interactable = SuffixNextButton.interactable = true;
        if (m_CurrentSuffixIndex == 0)
        {
            SuffixPreviousButton.interactable = false;
        }
        else if (m_CurrentSuffixIndex == m_SuffixMaxIndex)
        {
            SuffixNextButton.interactable = false;
        }
    }

    void SetButtonInteractibility()
    {
        SetPrefixButtonInteractibility();
        SetSuffixButtonInteractibility();
    }

    public void PlayCatchPhrase()
    {
        // Requests playback on the next LateUpdate with no delay.
        m_PlayCatchPhraseInTime = 0;
    }

    public void PlayCatchPhrase(float delay)
    {
        m_PlayCatchPhraseInTime = delay;
    }

    public void OnBackButtonClick()
    {
        AudioUIManager.Instance.BackClick();
        SceneController.GoBack();
    }

    public void OnCancelButtonClick()
    {
        AudioUIManager.Instance.BackClick();
        SceneController.GoBack();
    }

    public void OnRandomizeButtonClick()
    {
        // Randomizing is skipped while either icon group is still moving.
        if (!VoiceDraggable.InTransit && !StyleDraggable.InTransit)
        {
            VoiceDraggable.RandomizeSelection();
            StyleDraggable.RandomizeSelection();
            // Each setter requests playback, and the two requests merge into one in LateUpdate.
            // The integer Range excludes its upper bound, so one past each last index is passed.
            SetCurrentPrefix(UnityEngine.Random.Range(0, m_PrefixMaxIndex + 1));
            SetCurrentSuffix(UnityEngine.Random.Range(0, m_SuffixMaxIndex + 1));
        }
    }
}
