/*
 * Shoulder guard gear with no behaviour beyond MultiAttachmentGearBase.
 */
using UnityEngine;

public class ShoulderGuards : MultiAttachmentGearBase
{
    public ShoulderGuards( SkylanderCreatureBehaviour creature, IPartFactory parent ) : base( creature, parent )
    {
    }
}
