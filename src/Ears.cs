/*
 * Ear gear that adds no behaviour of its own; it passes the creature and parent factory to
 * MultiAttachmentGearBase.
 */
using UnityEngine;

public class Ears : MultiAttachmentGearBase {
    public Ears(SkylanderCreatureBehaviour creature, IPartFactory parent) : base(creature, parent) {
    }
}
