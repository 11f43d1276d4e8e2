/*
 * Strip icon for a music theme, showing its picture from the MusicTheme folder.
 */
using UnityEngine;

public class MusicIcon : DraggableIcon
{
    public MusicIcon(DraggableIconGroup group, PersonalityAssetType theme, int indent) : base(group, indent, theme.DisplayKey ) 
    {
        SetPersonalityIcon("MusicTheme", "Music_" + theme.IconName);
    }

}
