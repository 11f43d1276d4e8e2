/*
 * Implements IPartFactory with no behavior: it reports part ID -1 and no animator, LoadPart never
 * invokes its callback, neither event is raised, and GetInstantiatedGameObject throws
 * NotImplementedException.
 */
using System;
using UnityEngine;

public class NotImplementedPart : IPartFactory
{
    private PartModel partInfoModel;

    /// <summary>
    /// Explicit implementation, so PartModel is reachable only through an IPartFactory reference.
    /// </summary>
    PartModel IPartFactory.PartModel
    {
        get
        {
            return partInfoModel;
        }
        set
        {
            partInfoModel = value;
        }
    }

    public int CurrentPartID
    {
        get { return -1; }
    }

    public Animator GetAnimator()
    {
        return null;
    }

    public event Action OnPostChange;

    public event Action OnPreChange;

    public void LoadPart(int ID, Creature.PartChangeScope partScope, Action x)
    {
    }

    public GameObject GetInstantiatedGameObject()
    {
        throw new NotImplementedException();
    }

    public void SetActiveOverride(bool isActive)
    {

    }
}
