/*
 * Gear made of several models, each attached at its own bolt point; Hat, LegGuards and
 * ShoulderGuards use it unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiAttachmentGearBase : GearBase
{
    #region Member Variables
    // Loaded bone data based on characterclass
    private Dictionary<string, string> itemCharacterBoltPoints = null;
    #endregion

    public MultiAttachmentGearBase( SkylanderCreatureBehaviour creature, IPartFactory parent ) : base( creature, parent )
    {
    }

    /// <summary>
    /// If your item has more than one child, override this method.
    /// </summary>
    /// <param name="part"></param>
    /// <returns></returns>
    protected override List<AssetAndBoneWrapper> getAssetAndBoneInfo( Part part )
    {
        // Lazyload child item bone data, need to do this here because we don't have the part.parent until a part is passed in.
        string typeKey = CYOSPartSlotReverseLookup.GetSlotNameKey( PartModel.PartType );
        // Filled on the first load and reused by every later load without reading the character
        // again.
        if (itemCharacterBoltPoints == null)
        {
            itemCharacterBoltPoints = GearBase.InitCharacterBoltPoints( partParent, typeKey );
        }

        // Assign attch points to assets
        List<AssetAndBoneWrapper> toReturn = new List<AssetAndBoneWrapper>();
        // Makes one wrapper per attachment model, each with a single bone. The model's key selects
        // a bolt path from the character, and the path's extension selects a BoltPoints entry
        // whose "_boltName" is the bone. For example, a bolt path "x.y" reads BoltPoints["y"].
        foreach (KeyValuePair<string,string> gearAttachmentModels in part._attachmentModels)
        {
            var item = new AssetAndBoneWrapper();
            item.AssetPath = gearAttachmentModels.Value;
            item.AttachPoints = new List<AttachPoint>();

            string boltPathName = itemCharacterBoltPoints[gearAttachmentModels.Key];
            var boltDataItem = PartsManager.BoltPoints[GearBase.GetBoltExtention( boltPathName )];
            item.AttachPoints.Add( new AttachPoint { BoneName = boltDataItem["_boltName"] } );

            toReturn.Add( item );
        }
        
        return toReturn;
    }
}
