/*
 * Leg guard gear with no behaviour beyond MultiAttachmentGearBase.
 */
using UnityEngine;

public class LegGuards : MultiAttachmentGearBase
{
    public LegGuards( SkylanderCreatureBehaviour creature, IPartFactory parent ) : base( creature, parent )
    {
    }
}
