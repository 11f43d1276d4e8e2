/*
 * Plays catchphrases built from a prefix and a suffix sound bite, and sensei lines, through a
 * SoundBiteStitcher that draws audio from two BundleCacheHandler instances. Setting
 * CurrentLanguage, Voice or Sensei refreshes the matching handlers so the right localized bundle
 * is being cached. OnEnable takes the language from LanguageManager, and OnDisable sets it to
 * null, which makes both handlers release their bundles. Starting new playback stops the current
 * stitcher first, so only one plays at a time.
 */
using System;
using SyrodexCyos;



using UnityEngine;

public class CatchPhrasePlayer : MonoBehaviour {

    public AudioReverbPreset EditorReverbOverride;

    [MinMaxRange(0, 1)]
    public MinMaxValue SwapRange = new MinMaxValue(0, .4f);

    public bool AutoPlay;
    public bool SwapVoices;

    #region Variables

    private SoundBiteStitcher m_SoundBitePlayer;

    /// <summary>
    /// Null means no language is set. The path builders then return null, so Refresh releases any
    /// cached bundle and loads nothing.
    /// </summary>
    private AppLanguage? m_CurrentLanguage = null;

    private PersonalityVoiceType m_CurrentVoice;

    private SenseiType? m_CurrentSensei = null;

    /// <summary>
    /// Both handlers are given the overloaded GetBundlePathName; the delegate's parameter type
    /// selects the overload.
    /// </summary>
    private BundleCacheHandler<PersonalityVoiceType> m_CatchPhraseBundleHandler =
        new BundleCacheHandler<PersonalityVoiceType>(GetBundlePathName);

    private BundleCacheHandler<SenseiType?> m_SenseiBundleHandler =
        new BundleCacheHandler<SenseiType?>(GetBundlePathName);

    #endregion

    #region Constants

    private static string CatchPhraseBundleRootPath = "Audio/CatchPhrase";
    private static string SenseiBundleRootPath = "Audio/Sensei";

    #endregion



    #region Properties

    public AppLanguage? CurrentLanguage 
    {
        get { return m_CurrentLanguage; }
        // Refreshes both handlers because both bundle paths include the language.
        set 
        {
            m_CurrentLanguage = value;
            m_CatchPhraseBundleHandler.Refresh(m_CurrentLanguage, m_CurrentVoice);
            m_SenseiBundleHandler.Refresh(m_CurrentLanguage, m_CurrentSensei);
        }
    }

    public PersonalityVoiceType Voice 
    { 
        get { return m_CurrentVoice; }
        set 
        {
            m_CurrentVoice = value;
            m_CatchPhraseBundleHandler.Refresh(m_CurrentLanguage, m_CurrentVoice);
        }
    }

    public SenseiType? Sensei 
    { 
        get { return m_CurrentSensei; }
        set 
        {
            m_CurrentSensei = value;
            m_SenseiBundleHandler.Refresh(m_CurrentLanguage, m_CurrentSensei);
        }
    }

    #endregion



    #region public Methods

    public void PlayCatchPhrase(float delay, Personality.CatchPhrasePrefix prefix, Personality.CatchPhraseSuffix suffix, PersonalityVoiceType voice, PersonalityStyleType style)
    {
        // Get the catchphrase IDs
        int prefixIndex = voice.Index + (int)prefix;
        // The prefix and suffix indexes share the voice's base index, and the suffix adds
        // CatchPhraseSuffixOffset (59). For example, voice.Index 10 gives a prefix index of 12 for
        // prefix value 2, and a suffix index of 71 for suffix value 2.
        int suffixIndex = Personality.CatchPhraseSuffixOffset + voice.Index + (int)suffix;

        // When playing an audio clip for playing something new, kill the previous one.
        if (m_SoundBitePlayer != null)
        {
            m_SoundBitePlayer.Stop();
            m_SoundBitePlayer = null;
        }



        // A voice with no asset name plays nothing, even though the previous stitcher has already
        // been stopped.
        if(!string.IsNullOrEmpty(voice.AssetName))
        {
            SoundBite prefixSoundBite = new SoundBite(
                prefix.ToString(), 
                voice.AssetName,
                prefixIndex);

            SoundBite suffixSoundBite = new SoundBite(
                suffix.ToString(),
                voice.AssetName,
                suffixIndex);

            // Construct the player so we can play the bites of sound in sequence.
            m_SoundBitePlayer = SoundBiteStitcher.Create(
                this, 
                m_CatchPhraseBundleHandler, 
                voice.DisplayKey, 
                style, 
                prefixSoundBite, 
                suffixSoundBite);
            m_SoundBitePlayer.Play(delay);
        }
    }

    public void PlaySensei(SenseiType sensei)
    {
        // When playing an audio clip for playing something new, kill the previous one.
        if (m_SoundBitePlayer != null)
        {
            m_SoundBitePlayer.Stop();
            m_SoundBitePlayer = null;
        }


        // The invalid sentinel plays nothing.
        if (sensei != SenseiType.invalid)
        {
            SenseiAssetData data = SenseiAssetDictionary.Instance[sensei];
            // Builds a style on the spot from the sensei asset's pitch and the sensei's integer
            // value.
            PersonalityStyleType style = new PersonalityStyleType("Sensei", string.Empty, 1.0f, data.Pitch, (int)sensei);

            SoundBite soundBite = new SoundBite(
                "sensei",
                data.AssetName,
                data.Id);

            m_SoundBitePlayer = SoundBiteStitcher.Create(
                this, 
                m_SenseiBundleHandler, 
                sensei.ToString(), 
                style, 
                soundBite);
            m_SoundBitePlayer.Play(0);
        }
    }
    #endregion

    #region MonoWork

    void OnEnable()
    {
        CurrentLanguage = LanguageManager.Instance.Language;
    }

    void OnDisable()
    {
        if (m_SoundBitePlayer != null)
        {
            m_SoundBitePlayer.Stop();
            m_SoundBitePlayer = null;
        }
        // Setting null goes through the property setter, so both handlers release their cached
        // bundles before the forced collection and the unload of unused assets.
        CurrentLanguage = null;
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    void Update()
    {
        // drop the reference once the sound bite player object has been destroyed
        if (m_SoundBitePlayer == null)
        {
            m_SoundBitePlayer = null;
        }
    }
    #endregion

    #region private Methods

    /// <summary>
    /// The path takes the form root/language/assetName. It is null when the language or voice is
    /// missing or the asset name is empty.
    /// </summary>
    private static string GetBundlePathName(AppLanguage? language, PersonalityVoiceType voice)
    {
        string bundlePath = null;
        if (language.HasValue && voice != null)
        {
            string assetName = voice.AssetName;
            if (!string.IsNullOrEmpty(assetName))
            {
                bundlePath = IOUtil.PathCombine(CatchPhraseBundleRootPath, language.ToString(), voice.AssetName);
            }
        }
        return bundlePath;
    }

    private static string GetBundlePathName(AppLanguage? language, SenseiType? sensei)
    {
        string bundlePath = null;
        if(language.HasValue && sensei.HasValue)
        {
            // Looks up the asset name from SenseiAssetDictionary. An empty name leaves the path
            // null, so nothing is loaded for that sensei.
            string assetName = SenseiAssetDictionary.Instance[sensei.Value].AssetName;
            if (!string.IsNullOrEmpty(assetName))
            {
                bundlePath = IOUtil.PathCombine(SenseiBundleRootPath, language.ToString(), assetName);
            }
        }
        return bundlePath;
    }
    #endregion
}
