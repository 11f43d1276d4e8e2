/*
 * Gear that places copies of one asset at every bolt point its character defines for the gear's
 * slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleAssetItem : GearBase 
{
    public SingleAssetItem( SkylanderCreatureBehaviour creature, IPartFactory parent )
        : base( creature, parent )
    {
    }

    /// <summary>
    /// Looks up the character for this model's fighting class, then turns each bolt path in the
    /// slot's map into a bone through its extension. Unknown extensions are logged and skipped. An
    /// unknown character gives no bones, so the asset loads but no copy is placed.
    /// </summary>
    protected override List<AttachPoint> FindBones( Part part )
    {
        List<AttachPoint> toReturn = new List<AttachPoint>();

        var character = PartsManager.GetCharacterFromClass( PartModel.FightingClass );
        if( character == null ) 
        {
            Debug.LogError( "Could not find bolt point! className:" + PartModel.FightingClass.ToString() );
            return toReturn;
        }

        string slotKey = CYOSPartSlotReverseLookup.GetSlotNameKey( this.PartModel.PartType );
        Dictionary<string, string> characterBoltPoints = character.CharacterBoltPoints[slotKey];
        foreach (KeyValuePair<string,string> listOfBones in characterBoltPoints)
        {
            string boltPath = GearBase.GetBoltExtention( listOfBones.Value );
            if( PartsManager.BoltPoints.ContainsKey( boltPath ) ) {

                var boltData = PartsManager.BoltPoints[boltPath];

                toReturn.Add( new AttachPoint { BoneName = boltData["_boltName"] } );
            }
            else
            {
                Debug.LogError( "The bolt point for the item could not be found! BoltPoint:" + boltPath );
            }
        }
        return toReturn;
    }
}
