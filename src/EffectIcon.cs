/*
 * Strip icon for a sound theme, loading its picture from the SoundTheme icon folder.
 */
using UnityEngine;

public class EffectIcon : DraggableIcon {

    public EffectIcon(DraggableIconGroup group, PersonalityAssetType theme, int indent) : base( group, indent, theme.DisplayKey )
    {
        SetPersonalityIcon( "SoundTheme", "SoundTheme_" + theme.IconName );
    }

}
