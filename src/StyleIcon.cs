/*
 * Strip icon for a voice effect, showing its picture from the Effects folder.
 */
using UnityEngine;

public class StyleIcon : DraggableIcon
{
    public StyleIcon(DraggableIconGroup group, PersonalityType effect, int indent) : base(group, indent, effect.DisplayKey)
    {
        SetPersonalityIcon("Effects", "VoiceEffect_" + effect.IconName);
    }

}
