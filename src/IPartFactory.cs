/*
 * A creature part slot that loads parts by ID and raises OnPreChange / OnPostChange around each
 * change.
 */
using System;
using UnityEngine;

public interface IPartFactory
{
    PartModel PartModel { get; set; }
    int CurrentPartID { get; }
    event Action OnPreChange;
    event Action OnPostChange;
    Animator GetAnimator();
    void LoadPart(int ID, Creature.PartChangeScope partScope, Action onComplete);
    GameObject GetInstantiatedGameObject();
    void SetActiveOverride(bool isActive);
}
