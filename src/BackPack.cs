/*
 * Gear item whose constructor only forwards the creature and parent factory to SingleAssetItem.
 */
using UnityEngine;

public class BackPack : SingleAssetItem
{
    public BackPack(SkylanderCreatureBehaviour creature, IPartFactory parent)
        : base(creature, parent)
    {
    }
}
