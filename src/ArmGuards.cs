/*
 * Adds nothing of its own; the constructor passes the creature and parent factory to
 * MultiAttachmentGearBase.
 */
using UnityEngine;

// New method of generating parts for gear that has 2 instances and is dynamic
public class ArmGuards : MultiAttachmentGearBase
{
    public ArmGuards(SkylanderCreatureBehaviour creature, IPartFactory parent)
        : base(creature, parent)
    {}
}
