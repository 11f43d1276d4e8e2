/*
 * Strip icon for a voice, showing its picture from the Voices icon folder.
 */
using UnityEngine;

public class VoiceIcon : DraggableIcon
{
    public VoiceIcon(DraggableIconGroup group, PersonalityAssetType voice, int indent) : base(group, indent, voice.DisplayKey)
    {
        SetPersonalityIcon("Voices", "Voice_" + voice.IconName);
    }

}
