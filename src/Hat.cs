/*
 * Hat gear with no behaviour beyond MultiAttachmentGearBase.
 */
using UnityEngine;

public class Hat : MultiAttachmentGearBase
{
    public Hat( SkylanderCreatureBehaviour creature, IPartFactory parent ) : base( creature, parent )
    {
    }
}
