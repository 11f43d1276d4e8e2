/*
 * Attaches gear parts to another part's bones. LoadPart checks the requested ID, removes the old
 * gear and asks getAssetAndBoneInfo, which subclasses override, which assets go on which bones. It
 * then runs switchPart as a coroutine on the CreaturesManager singleton. switchPart waits for the
 * parent's object, fetches each asset, creates one copy per attach point and parents each copy
 * with ParentToBone. The parent's OnPreChange and OnPostChange events detach the copies and
 * re-attach them to the rebuilt body. assetAndBones is the shared state: moving, recolouring,
 * showing, hiding and destroying the gear all walk its attach points and their PrefabInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class GearBase : IPartFactory
{
    #region Member Variables
    /// <summary>
    /// Raised in LoadPart just before the old gear is destroyed; none of the early exits raise it.
    /// </summary>
    public event Action OnPreChange;
    /// <summary>
    /// Raised from the asset callback in switchPart after that asset's copies are attached, once
    /// per loaded asset, so a part with several assets raises it several times.
    /// </summary>
    public event Action OnPostChange;

    protected SkylanderCreatureBehaviour creature;
    /// <summary>
    /// Taken from the creature in the constructor; switchPart plays it only for Default-scope
    /// changes.
    /// </summary>
    protected AttachmentSoundPlayer soundPlayer = null;
    /// <summary>
    /// The part now shown; null when nothing is loaded, which makes parent_OnPostChange return at
    /// once.
    /// </summary>
    protected Part currentPart = null;
    private PartModel partModel = null;
    /// <summary>
    /// The part whose bones this gear hangs on; the constructor subscribes to its change events.
    /// </summary>
    protected IPartFactory partParent;
    // List of child assets and attach points
    protected List<AssetAndBoneWrapper> assetAndBones = null;
    // While part is loading flag it so we can't double load
    private bool isLoadingPart = false;
    /// <summary>
    /// Last value passed to SetActiveOverride.
    /// </summary>
    protected bool isactiveOverride;
    #endregion

    public GearBase( SkylanderCreatureBehaviour creature, IPartFactory parent )
    {
        this.creature = creature;
        this.soundPlayer = this.creature.GetComponent<AttachmentSoundPlayer>();
            
        partParent = parent;
        // From construction on, every change of the parent first detaches this gear's copies and
        // re-attaches them afterwards.
        partParent.OnPreChange += parent_OnPreChange;
        partParent.OnPostChange += parent_OnPostChange;
    }

    #region IPartFactory Implementation
    public int CurrentPartID { get; set; }

    public PartModel PartModel
    {
        get { return partModel; }
        set { partModel = value; }
    }
    #endregion

    /// <summary>
    /// Gear has no animator of its own, so this always returns null.
    /// </summary>
    public UnityEngine.Animator GetAnimator() {
        return null;
    }

    /// <summary>
    /// Every exit except the rejection of a concurrent load invokes onPartDoneSwitching. On success
    /// it is invoked later, from the asset callback in switchPart.
    /// </summary>
    public virtual void LoadPart( int ID, Creature.PartChangeScope partScope, Action onPartDoneSwitching )
    {
        // Check for NULL ID's
        if( ID == CYOSDefaultPartValues.NULL_ARMGUARDS_VALUE ||
            ID == CYOSDefaultPartValues.NULL_BACKPACK_VALUE ||
            ID == CYOSDefaultPartValues.NULL_EARS_VALUE ||
            ID == CYOSDefaultPartValues.NULL_HEADGEAR_VALUE ||
            ID == CYOSDefaultPartValues.NULL_LEGGUARDS_VALUE ||
            ID == CYOSDefaultPartValues.NULL_SHOULDERGUARDS_VALUE )
        {
            // The six empty values are compared whatever slot this gear fills. Any one of them
            // removes the current gear and counts as a finished switch.
            OnDestroyOldPart();
            isLoadingPart = false;
            if( onPartDoneSwitching != null )
            {
                onPartDoneSwitching();
            }
            return;
        }

        // -1 is also the value OnDestroyOldPart writes to CurrentPartID, so it marks "no part"
        // rather than an entry to look up.
        if( ID == -1 )
        {
            Debug.LogError( "Creature receipe may be sending an invalid ID" );
            isLoadingPart = false;
            if( onPartDoneSwitching != null )
            {
                onPartDoneSwitching();
            }
            return;
        }

        if( PartModel.PartsList == null )
        {
            Debug.LogError( "PartsList is not initialized" );
            if( onPartDoneSwitching != null )
            {
                onPartDoneSwitching();
            }
            return;
        }

        // A second call while a load is pending is dropped, and its onPartDoneSwitching is never
        // invoked.
        if( isLoadingPart )
        {
            Debug.LogError( "We are aborting this Gear loadPart call since once is running concurrently. This probably shouldn't ever happen. Part was: " + PartModel.PartsList.FindPart( ID ) );
            return;
        }

        // Cleared again on each later exit below and in switchPart's asset callback.
        isLoadingPart = true;

        if (this.OnPreChange != null)
        {
            this.OnPreChange();
        }

        // First clean up this prefab instance model.
        OnDestroyOldPart();

        // The old gear is gone before the new ID is stored, since OnDestroyOldPart resets
        // CurrentPartID to -1.
        CurrentPartID = ID;
        currentPart = PartModel.PartsList.FindPart( ID );

        // Determine list of assets and bonepoints to use based on character and gear type since bone points can vary depending on character
        assetAndBones = getAssetAndBoneInfo( currentPart );
        // The old gear is already destroyed at this point, so this exit leaves the slot with no
        // gear.
        if( assetAndBones == null || assetAndBones.Count == 0 )
        {
            Debug.LogError( "Could not switch part, because we could not find the assetpath or bones. ID:" + ID );

            isLoadingPart = false;

            if( onPartDoneSwitching != null )
            {
                onPartDoneSwitching();
            }

            return;
        }

        foreach (AssetAndBoneWrapper item in assetAndBones)
        {
            if( currentPart == null || string.IsNullOrEmpty( item.AssetPath ) )
            {
                // No error is logged for the tail's empty value, but the switch still ends here
                // with no gear.
                if( ID != CYOSDefaultPartValues.NULL_TAIL_VALUE )
                {
                    Debug.LogError( "Could not switch part, it was not found or assetPath was empty. ID:" + ID );
                }

                isLoadingPart = false;

                if( onPartDoneSwitching != null )
                {
                    onPartDoneSwitching();
                }

                return;
            }
        }

        // GearBase is not a MonoBehaviour and cannot start coroutines, so switchPart runs on the
        // CreaturesManager singleton.
        CreaturesManager.Instance.StartCoroutine( switchPart( currentPart, partScope, onPartDoneSwitching ) );
    }

    /// <summary>
    /// Destroys all child prefabs.
    /// </summary>
    protected virtual void OnDestroyOldPart()
    {
        // Object.Destroy takes effect at the end of the frame, so the copies still exist until
        // then.
        if( assetAndBones != null )
        {
            foreach (AssetAndBoneWrapper item in assetAndBones)
            {
                foreach (AttachPoint bonePoint in item.AttachPoints)
                {
                    if( bonePoint.PrefabInfo == null )
                    {
                        Debug.LogError( "The prefab item should be available to be destroyed for bone" + bonePoint.BoneName );
                    }
                    else
                    {
                        UnityEngine.Object.Destroy( bonePoint.PrefabInfo.PrefabInstance );
                    }
                }
            }
        }
        // With the list cleared, SetColors, SetActiveOverride and GetInstantiatedGameObjects do
        // nothing until the next load.
        assetAndBones = null;

        // -1 is the same value LoadPart rejects as an invalid ID.
        CurrentPartID = -1;
        currentPart = null;
    }

    /// <summary>
    /// Default layout: a single asset, the part's _assetPath, attached at every bone FindBones
    /// returns. MultiAttachmentGearBase replaces this with one asset per attachment model.
    /// </summary>
    protected virtual List<AssetAndBoneWrapper> getAssetAndBoneInfo( Part part )
    {
        List<AssetAndBoneWrapper> toReturn = new List<AssetAndBoneWrapper>();

        toReturn.Add( new AssetAndBoneWrapper
            {
                AssetPath = part._assetPath,
                AttachPoints = FindBones( part ),
            }
        );

        return toReturn;
    }

    /// <summary>
    /// Returns no bones here, so a gear that keeps both defaults loads its asset but places no
    /// copy. SingleAssetItem overrides this.
    /// </summary>
    protected virtual List<AttachPoint> FindBones( Part part )
    {
        return new List<AttachPoint>(); //If you don't create a new list then like if you remove an item then it removes from every instance. this is bad.
    }

    /// <summary>
    /// Transform.Find matches a child by name or slash-separated path. A missing child is created
    /// empty and parented with worldPositionStays false, so it sits at the parent's origin with
    /// identity rotation and unit scale.
    /// </summary>
    protected Transform FindOrCreateChild( Transform parent, string childName )
    {
        Transform child = parent.Find( childName );
        if( child == null )
        {
            GameObject go = new GameObject( childName );
            child = go.transform;
            child.SetParent( parent, false );
        }
        return child;
    }

    /// <summary>
    /// Detaches every copy from the parent's bones and keeps its world pose, so the copies are not
    /// children of the parent's hierarchy while it changes. parent_OnPostChange puts them back.
    /// </summary>
    protected virtual void parent_OnPreChange()
    {
        if (this == null)
        {
            Debug.LogError("There is a OnDestory cleanup missing the deregistration of OnPreChange, this object is already destroyed");
            return;
        }

        if( assetAndBones != null )
        {
            foreach( AssetAndBoneWrapper item in assetAndBones )
            {
                foreach( AttachPoint bonePoint in item.AttachPoints )
                {
                    // A copy that already has no parent is logged as a failure instead of being
                    // detached.
                    if( bonePoint != null &&
                        bonePoint.PrefabInfo != null &&
                        bonePoint.PrefabInfo.PrefabInstance != null &&
                        bonePoint.PrefabInfo.PrefabInstance.transform != null &&
                        bonePoint.PrefabInfo.PrefabInstance.transform.parent )
                    {
                        bonePoint.PrefabInfo.PrefabInstance.transform.parent = null;
                    }
                    else
                    {
                        Debug.LogError( "Failed to unparent gear item" );
                    }
                }
            }
        }
    }

    /// <summary>
    /// ParentToBone looks each bone up again on the parent's current object, so the gear follows
    /// the rebuilt body even if its bones are new objects.
    /// </summary>
    protected virtual void parent_OnPostChange()
    {
        if( currentPart == null ) {
            return;
        }

        foreach (AssetAndBoneWrapper item in assetAndBones)
        {
            foreach (AttachPoint bonePoint in item.AttachPoints)
            {
                if( bonePoint.PrefabInfo != null )
                {
                    ParentToBone( bonePoint.BoneName, bonePoint.PrefabInfo );
                }
            }
        }
    }

    /// <summary>
    /// Polls at the end of each frame until the parent has an object to attach to, then requests
    /// every asset. Each request's callback creates the copies for its own attach points.
    /// </summary>
    protected IEnumerator switchPart( Part part, Creature.PartChangeScope partScope, Action onPartDoneSwitching )
    {
        // Gear don't seem to load right before the parent is created so wait until it is.
        // this works but is a bit more a hack than we should be doing.
        while (partParent.GetInstantiatedGameObject() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // 1) Load prefab
        foreach (AssetAndBoneWrapper item in assetAndBones)
        {
            // The asset path gets the "256/" prefix. The item is passed as the last argument and
            // comes back as itemScope, and the callback reads its attach points from there.
            AssetManager.Instance.Retrieve<GameObject>( "256/" + item.AssetPath,
            ( prefab, itemScope ) => {

                if (prefab == null)
                {
                    Debug.LogError( "Couldn't load assetBundle, prefab is null for " + item.AssetPath );
                    isLoadingPart = false;
                    if( onPartDoneSwitching != null )
                    {
                        onPartDoneSwitching();
                    }
                    return;
                }

                AssetAndBoneWrapper itemTyped = (AssetAndBoneWrapper)itemScope;


                foreach (AttachPoint bonePoint in itemTyped.AttachPoints)
                {
                    // Each attach point gets its own copy, so an asset listed at two bones appears
                    // twice.
                    var instance = GameObject.Instantiate( prefab );
                    // These values are read before parenting, while the copy is a root object, so
                    // Position equals its local position. ParentToBone reapplies them as local
                    // values.
                    PrefabInfo prefabInfo = new PrefabInfo
                        {
                            PrefabInstance = instance,
                            Rotation = instance.transform.localRotation,
                            Position = instance.transform.position,
                            Scale = instance.transform.localScale,
                        };

                    bonePoint.PrefabInfo = prefabInfo;

                    ParentToBone( bonePoint.BoneName, prefabInfo );
                }

                // Always be sure to randomization complete callback when done
                isLoadingPart = false;
                // With several assets, clearing the flag, the done callback and OnPostChange all
                // run once for each asset as it finishes.
                if( onPartDoneSwitching != null )
                {
                    onPartDoneSwitching();
                }

                if( OnPostChange != null ) {
                    OnPostChange();
                }

                // play attach sound
                if(partScope == Creature.PartChangeScope.SinglePart)
                {
                    soundPlayer.Play( part );
				}

				AssetManager.Instance.AssetCleanup();

			}, item);
		}
	}

    /// <summary>
    /// The bone is looked up by name under the parent's current object on every call. A copy whose
    /// bone is missing is not re-parented but is still reset. The missing bone is logged except for
    /// the Thrown fighting class and the torso slot.
    /// </summary>
    protected virtual void ParentToBone( string bone, PrefabInfo prefab )
    {
        if (prefab == null)
        {
            return;
        }

        GameObject parentBone = UnityHelpers.Find( partParent.GetInstantiatedGameObject(), bone );
        if( parentBone )
        {
            prefab.PrefabInstance.transform.SetParent( parentBone.transform, false );
        }
        else if( partModel.FightingClass != FightingClass.Thrown && partModel.PartType != CYOSPartSlot.torso )
        {
            Debug.LogError( "Failed to find parent bone for " + bone );
        }

        // Restores the local position and scale recorded when the copy was made. The rotation set
        // here is overwritten below, so Rotation only decides which angle is used.
        prefab.ResetToDefaults();

        // Example: a prefab whose root had no rotation ends up rotated 90° about local X on the
        // bone. Any other recorded rotation ends up with no rotation at all.
        if (prefab.Rotation == Quaternion.identity)
        {
            prefab.PrefabInstance.transform.localRotation = Quaternion.Euler(90, 0, 0);
        }
        else
        {
            prefab.PrefabInstance.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// Builds a new list on each call; the list is empty when nothing is loaded.
    /// </summary>
    public List<GameObject> GetInstantiatedGameObjects()
    {
        List<GameObject> toReturn = new List<GameObject>();
        if( assetAndBones != null )
        {
            foreach (AssetAndBoneWrapper item in assetAndBones)
            {
                foreach (AttachPoint bonePoint in item.AttachPoints)
                {
                    if (bonePoint.PrefabInfo != null && bonePoint.PrefabInfo.PrefabInstance != null)
                    {
                        toReturn.Add( bonePoint.PrefabInfo.PrefabInstance );
                    }
                }
            }
        }
        return toReturn;
    }

    /// <summary>
    /// Gear has no single root object, so this returns null; GetInstantiatedGameObjects lists the
    /// actual copies.
    /// </summary>
    public virtual GameObject GetInstantiatedGameObject()
    {
        return null;
    }

    /// <summary>
    /// Only copies that exist now are switched on or off; the flag itself is just stored.
    /// </summary>
    public void SetActiveOverride( bool isActive )
    {
        isactiveOverride = isActive;

        if( assetAndBones == null )
        {
            return;
        }

        foreach (AssetAndBoneWrapper item in assetAndBones)
        {
            foreach (AttachPoint bonePoint in item.AttachPoints)
            {
                if( bonePoint.PrefabInfo != null && bonePoint.PrefabInfo.PrefabInstance != null )
                {
                    bonePoint.PrefabInfo.PrefabInstance.SetActive( isActive );
                }
            }
        }
    }

    #region Garbage Collection
    /// <summary>
    /// Destroys the current copies and resets the loaded state, the same as switching to no part.
    /// </summary>
    public virtual void OnDestroy()
    {
        OnDestroyOldPart();
        if (partParent == null)
        {
            Debug.LogError("Your destroying a parent before a child. This could result in a memory leak.");
        }
    }
    #endregion

    #region Support Functions
    /// <summary>
    /// Same theme pass as SetColors, but with an empty exception list, so no material is excluded.
    /// </summary>
    public void SetEyeColors( CYOSColorTheme theme, ColorGroup colorGroup )
    {
        SetColors( theme, colorGroup, false );
    }

    /// <summary>
    /// Colours each copy's materials in two passes. The first pass records each IGX material's
    /// original colours once, and the second assigns the theme colours. sharedMaterials are the
    /// material assets themselves, so the changes reach every renderer that shares them.
    /// </summary>
    public void SetColors( CYOSColorTheme theme, ColorGroup colorGroup, bool setDefaults = true )
    {
        if( assetAndBones != null )
        {
            foreach (AssetAndBoneWrapper item in assetAndBones)
            {
                foreach (AttachPoint bonePoint in item.AttachPoints)
                {
                    if( bonePoint.PrefabInfo != null )
                    {
                        GameObject meshGO = null;

                        // A destroyed copy ends the whole call and leaves later attach points
                        // uncoloured. A missing mesh below only skips that one attach point.
                        if (bonePoint.PrefabInfo.PrefabInstance == null)
                        {
                            Debug.LogError("AttachPoint has been destroyed for:" + CurrentPartID);
                            return;
                        }

                        //Get the mesh from the prefab..(so IGX can get the map) I think we need it differently here then what VFX needs..
                        if ( bonePoint.PrefabInfo.PrefabInstance.GetComponent< Renderer >() == null )
                        {
                            // The root has no Renderer, so FindMesh searches the copy for the
                            // object that has one.
                            meshGO = CYOSBodyPart.FindMesh( bonePoint.PrefabInfo.PrefabInstance );
                            if (meshGO == null)
                            {
                                Debug.LogError("Could not find mesh for: " + bonePoint.PrefabInfo.PrefabInstance.name);
                                continue;
                            }
                        }
                        else
                        {
                            meshGO = bonePoint.PrefabInfo.PrefabInstance;
                        }

						Material[] mats = meshGO.GetComponent< Renderer >().sharedMaterials;

						// save a per material record of the defaults for this scene. if this is the first time we are animating this material, save those colors as default. this is stored in the materials itself. - this should happen for ALL the materials first, since the colors for one material may depend on another..
						foreach( Material mat in mats )
						{
							// DefaultColorsSet keeps the first recording, so later calls never
							// overwrite the original colours with theme colours.
							IGXMaterial materialToChange = IGXMaterial.GetIgxMaterial( currentPart, mat );
							if( materialToChange != null && materialToChange.DefaultColorsSet == false )
							{
								materialToChange.DefaultColors.Clear();
								// CBlended materials carry two colours; every other shader is read
								// through _Color alone.
								if( mat.shader.name == "CBlended" )
								{
									materialToChange.DefaultColors.Add( mat.GetColor( "_Color1" ) );
									materialToChange.DefaultColors.Add( mat.GetColor( "_Color2" ) );
								}
								else
								{
									materialToChange.DefaultColors.Add( mat.GetColor( "_Color" ) );
								}
								materialToChange.DefaultColorsSet = true;
							}
						}


						//Give it the new colors.
						if ( setDefaults )
						{
							// Skip this material if it does not have a default color.
							List< Material > matsToSkip = CYOSBodyPart.CheckDefaultColorAndSet( mats, theme, currentPart ); // first run through, SET default colors if needed, and ARRIVE at a set of exceptions for this item
							IGXMaterial.AssignThemeColors( theme, mats, currentPart, matsToSkip, colorGroup ); // then finally assign the colors and skip the exceptions.			
						} else {
							IGXMaterial.AssignThemeColors( theme, mats, currentPart, new List< Material >(), colorGroup ); // then finally assign the colors and skip the exceptions.			
						}
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Returns the text between the first and second '.': "a.b" gives "b", and "a.b.c" also gives
    /// "b". A string with no '.' throws IndexOutOfRangeException.
    /// </summary>
    public static string GetBoltExtention( string boltPath )
    {
        return boltPath.Split( '.' )[1];
    }

    /// <summary>
    /// Maps the parent's fighting class to its character and returns that character's bolt-point
    /// map for one slot key. Its values are bolt paths whose extension picks an entry in
    /// PartsManager.BoltPoints.
    /// </summary>
    public static Dictionary<string, string> InitCharacterBoltPoints( IPartFactory parent, string characterPartNameKey )
    {
        Dictionary<string, string> characterBoltPoints = new Dictionary<string, string>();
        CharacterInfo character = PartsManager.GetCharacterFromClass( parent.PartModel.FightingClass );
        if( character == null ) {
            Debug.LogError( "Could not find bolt points for character" + parent.PartModel.FightingClass.ToString() );
        }
        characterBoltPoints = character.CharacterBoltPoints[characterPartNameKey];
        if( characterBoltPoints == null ) {
            Debug.LogError( "Could not find CharacterBoltPoints: " + characterPartNameKey );
        }
        return characterBoltPoints;
    }
    
}
