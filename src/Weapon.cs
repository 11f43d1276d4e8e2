/*
 * Weapon gear; it places its asset exactly as SingleAssetItem does and adds nothing that runs.
 */
using UnityEngine;

public class Weapon : SingleAssetItem
{
    #region Member Variables
    Parenting parenting = null;
    Coroutine coroutine = null;
    #endregion

    public Weapon( SkylanderCreatureBehaviour creature, IPartFactory parent ) : base( creature, parent )
    {
    }
}
