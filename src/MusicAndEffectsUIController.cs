/*
 * Drives the screen where the current creature's music theme and sound-effect theme are picked
 * from two draggable icon groups. The first enable fills both groups from the Personality theme
 * arrays and registers SetCurrentMusic and SetCurrentEffect as selection callbacks. Every enable
 * then selects the icons that match the creature's stored parts. Each selection writes the chosen
 * theme ID into the creature and can start music or the effect sound. Done calls
 * SaveCurrentCreature and Cancel calls RevertTempCreatureToCurrent, and both then go back.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class MusicAndEffectsUIController : MonoBehaviour
{
    /// <summary>
    /// Index into Personality.sMusicThemes of the last selection.
    /// </summary>
    private int m_CurrentMusicIndex;
    /// <summary>
    /// Index into Personality.sEffectThemes; PlayEffect replays whichever theme it points to.
    /// </summary>
    private int m_CurrentEffectIndex;
    private EffectIcon[] m_EffectsIcons;

    public MusicAndEffectsPlayer MusicAndEffectsPlayer;
    public DraggableIconGroup MusicDraggable;
    public DraggableIconGroup EffectsDraggable;
    public CYOSSceneController SceneController;

    /// <summary>
    /// Keeps icons from being added a second time when the screen is re-enabled.
    /// </summary>
    private bool m_Initialized = false;

    void OnEnable()
    {
        if (!m_Initialized)
        {
            int i;
            for (i = 0; i < Personality.sMusicThemes.Length; i++)
            {
                MusicDraggable.AddIcon(new MusicIcon(MusicDraggable, Personality.sMusicThemes[i], i));
            }
            MusicDraggable.SetCallback(SetCurrentMusic);
            MusicDraggable.SetTitle("Music");

            for (i = 0; i < Personality.sEffectThemes.Length; i++)
            {
                EffectsDraggable.AddIcon(new EffectIcon(EffectsDraggable, Personality.sEffectThemes[i], i));
            }
            EffectsDraggable.SetCallback(SetCurrentEffect);
            EffectsDraggable.SetTitle("Effects");

            m_Initialized = true;
        }

        int musicID = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.musictheme);
        int musicIndex = Personality.FindIndexOfId(Personality.sMusicThemes, musicID);
        // An ID missing from the theme list gives a negative index, so index 0 is selected
        // instead.
        if (musicIndex < 0)
        {
            Debug.LogErrorFormat("Failed to find music ID {0}! Selecting 'None'.", musicID);
            musicIndex = 0;
        }

        MusicDraggable.SelectIcon(musicIndex, false);

        int effectID = CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.soundtheme);
        int effectIndex = Personality.FindIndexOfId(Personality.sEffectThemes, effectID);
        if (effectIndex < 0)
        {
            Debug.LogErrorFormat("Failed to find sound ID {0}! Selecting 'None'.", effectID);
            effectIndex = 0;
        }

        EffectsDraggable.SelectIcon(effectIndex, false);
    }

    public void SetCurrentMusic(int index, bool play = true)
    {
        m_CurrentMusicIndex = index;

        try
        {
            // An index outside sMusicThemes throws here and is caught, and the slot is set to the
            // null music value; m_CurrentMusicIndex still holds the requested index.
            CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.musictheme, Personality.sMusicThemes[m_CurrentMusicIndex].ID, Creature.PartChangeScope.SinglePart);
        }
        catch
        {
            Debug.LogErrorFormat("Failed to set music index {0}!", m_CurrentMusicIndex);
            CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.musictheme, CYOSDefaultPartValues.NULL_MUSIC_VALUE, Creature.PartChangeScope.SinglePart);
        }

        if (play)
        {
            // Music is not played by MusicAndEffectsPlayer; MusicManager is asked for its next
            // track instead.
            MusicManager.Instance.NextTrack();
        }
    }

    public void SetCurrentEffect(int index, bool play = true)
    {
        m_CurrentEffectIndex = index;

        try
        {
	        // Same fallback as music: a failure stores the null sound value in the soundtheme
	        // slot.
	        CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.soundtheme, Personality.sEffectThemes[m_CurrentEffectIndex].ID, Creature.PartChangeScope.SinglePart);
        }
        catch
        {
            Debug.LogErrorFormat("Failed to set effect index {0}!", m_CurrentEffectIndex);
            CreaturesManager.Instance.SetPartToCurrentCreature(CYOSPartSlot.soundtheme, CYOSDefaultPartValues.NULL_SOUND_VALUE, Creature.PartChangeScope.SinglePart);
        }

        if (play)
        {
            PlayEffect();
        }
    }

    public void PlayEffect()
    {
        MusicAndEffectsPlayer.PlayEffect(Personality.sEffectThemes[m_CurrentEffectIndex]);
    }

    public void OnDoneButtonClick()
    {
        CreaturesManager.Instance.SaveCurrentCreature();
        SceneController.GoBack();
    }

    public void OnCancelButtonClick()
    {
        CreaturesManager.Instance.RevertTempCreatureToCurrent();
        SceneController.GoBack();
    }

    public void OnRandomButtonClick()
    {
        // Ignored while either group reports InTransit; otherwise both groups pick a random icon.
        if (!EffectsDraggable.InTransit && !MusicDraggable.InTransit)
        {
            EffectsDraggable.RandomizeSelection();
            MusicDraggable.RandomizeSelection();
        }
    }
}
