/*
 * Loads, shows and keeps up one creature body part. LoadPart checks the requested ID, fires
 * OnPreChange and starts the switchPart coroutine. That coroutine clears head eye overrides, waits
 * for the class animator controller, destroys the old instance and retrieves the new prefab
 * asynchronously. In the retrieval callback, CreateBodyPart instantiates the prefab, attaches and
 * parents it to a bone of the Parent factory's model, records each material's default colours and
 * passes the clone to InitializePart. The instance, mesh and Animator fields are the shared state
 * that SetColors, SetEyeColors, SetSize and the per-frame methods read afterwards. Each LateUpdate
 * reapplies matching scale overrides and, for Thrown legs, pins the foot bones to their first
 * recorded pose.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

using UnityEngine;

using Debug = UnityEngine.Debug;

public class CYOSBodyPart : MonoBehaviour, IPartFactory
{
	/// <summary>
	/// Asset path that LoadPart rejects in the same way as an empty path: an error is logged,
	/// OnPostChange fires and no model is loaded.
	/// </summary>
	private const string BLANKPATH = "<BLANK>";
    /// <summary>
    /// Folder joined in front of every part asset path with Path.Combine in switchPart, so each
    /// prefab is retrieved from under this folder.
    /// </summary>
    public const string TextureQualityPath = "256";
	/// <summary>
	/// Name of the sibling object that GetRigObject looks up under this component's parent
	/// transform.
	/// </summary>
	public const string RigRootName = "Torso";
	public const string AnimationPathFormat = "Full/{0}";

	/// <summary>
	/// Armor was authored at 1 / 2.54 centimeters, so its scale is multiplied by this.
	/// </summary>
	const float CentimetersToMeters = 2.540f;

	/// <summary>
	/// Played with the new part only when a switch started with the root change scope completes.
	/// </summary>
	public AttachmentSoundPlayer       SoundPlayer;

	/// <summary>
	/// Factory whose instantiated model this part hangs from. Awake subscribes to its change events
	/// only if it is already set by then.
	/// </summary>
	public IPartFactory Parent;
	
	/// <summary>
	/// Passed to UnityHelpers.Find on the parent's instance. If no bone is found, ParentToBone's
	/// call into Parenting throws, and the exception is caught and logged.
	/// </summary>
	public string BoneNameToParentTo;

	public Vector3 LocalRotationOffsetOfParent;
	
	/// <summary>
	/// Copied onto the Parenting component before each Init call in ParentToBone.
	/// </summary>
	public string OffsetPath;

	/// <summary>
	/// Optional IAttachable found on this GameObject in Awake. When present, each new clone is
	/// handed to its Attach before it is parented.
	/// </summary>
	private IAttachable attachment;

	/// <summary>
	/// Live clone of the current part's prefab. It is null before the first load, after
	/// OnDestroyOldPart and after ResetToUninitialized, and most methods test it before doing
	/// anything.
	/// </summary>
	private GameObject instance;
	private PartModel partModel;
	/// <summary>
	/// Object returned by FindMesh whose Renderer's sharedMaterials the colour methods edit.
	/// </summary>
	private GameObject mesh;
	private Animator currentAnimator;
    /// <summary>
    /// Class controller, or for heads an override controller wrapping it. LoadRuntimeController
    /// fetches it once and reuses it for later parts until ResetToUninitialized clears it.
    /// </summary>
    private RuntimeAnimatorController runTimeController;

	/// <summary>
	/// Desired visibility for the instance. InitializePart hides every new clone unless this is
	/// true, so the value set through SetActiveOverride survives part swaps.
	/// </summary>
	private bool isActiveOverride;
	/// <summary>
	/// Component that performs the bone parenting. Awake adds one if the GameObject has none, so
	/// later code can use it without a null check.
	/// </summary>
	private Parenting parenting;
	/// <summary>
	/// Foot bones of Thrown legs. Each has a flag saying whether its pose was recorded and a
	/// first-seen local position (and rotation for ankles) that AssignNinjaFootPosition restores
	/// every frame.
	/// </summary>
	private GameObject boneLHeel;
	private GameObject boneRHeel;
	private bool 		heelLAssigned;
	private bool 		heelRAssigned;
	private bool 		ankleLAssigned;
	private bool 		ankleRAssigned;
	private bool 		toeLAssigned;
	private bool 		toeRAssigned;
	private GameObject boneLAnkle;
	private GameObject boneRAnkle;
	private GameObject boneLToe;
	private GameObject boneRToe;
	private Vector3 		firstBoneRHeelPosition;
	private Vector3 		firstBoneLHeelPosition;
	private Vector3 		firstBoneAnkleLPosition;
	private Vector3 		firstBoneAnkleRPosition;
	private Vector3 		firstBoneToeLPosition;
	private Vector3 		firstBoneToeRPosition;
	private Quaternion  		firstBoneAnkleLRotation;
	private Quaternion  		firstBoneAnkleRRotation;
										 
	/// <summary>
	/// Filled from PartsManager in Awake. ApplyAnimationOverrides and CleanUpScaleOverridesCache
	/// fetch the list from PartsManager again rather than reading this field.
	/// </summary>
	public List<ScaleOverride>  ScaleOverrides = new List<ScaleOverride>();

	public List<ConstrainBoneScale> BoneScaleConstraints = new List<ConstrainBoneScale>();
	
	/// <summary>
	/// Fired when we are about to switch parts
	/// </summary>
	public event Action OnPreChange;

	/// <summary>
	/// Fired after we have swapped a part.
	/// </summary>
	public event Action OnPostChange;

	[Serializable]
	public struct ConstrainBoneScale
	{
		public string ConstrainedName;
		public string ToTargetName;
	}


    public static string[] AnimationHeadAnims = new string[]
    {
        "Eyes_Rest",
    };

    /// <summary>
    /// The position in this list is the palette index stored on an IGXMaterial. For example, index
    /// 12 maps to torsoskinprimary. Indexes with the invalid slot name no part colour;
    /// GetIgxMaterialsByThemeIndexAndPart ignores indexes outside the list.
    /// </summary>
    public static List<CYOSPartSlot> CYOSPartSlotForPaletIndex = new List<CYOSPartSlot>()
    {
        CYOSPartSlot.invalid,
        CYOSPartSlot.headskinprimary,
        CYOSPartSlot.headskinsecondary,
        CYOSPartSlot.headaux1,
        CYOSPartSlot.headaux2,
        CYOSPartSlot.headaux3,
        CYOSPartSlot.earsskin,
        CYOSPartSlot.armsskinprimary ,
        CYOSPartSlot.armsskinsecondary,
        CYOSPartSlot.armsaux1,
        CYOSPartSlot.armsaux2,
        CYOSPartSlot.armsaux3,
        CYOSPartSlot.torsoskinprimary,
        CYOSPartSlot.torsoskinsecondary,
        CYOSPartSlot.torsoaux1,
        CYOSPartSlot.torsoaux2,
        CYOSPartSlot.torsoaux3,
        CYOSPartSlot.legsskinprimary,
        CYOSPartSlot.legsskinsecondary,
        CYOSPartSlot.legsaux1,
        CYOSPartSlot.legsaux2,
        CYOSPartSlot.legsaux3,
        CYOSPartSlot.eyesclera  ,
        CYOSPartSlot.eyepupil,
        CYOSPartSlot.tailskinprimary,
        CYOSPartSlot.tailskinsecondary,
        CYOSPartSlot.earsprimary,
        CYOSPartSlot.earssecondary,
        CYOSPartSlot.earstertiary,
        CYOSPartSlot.invalid,
        CYOSPartSlot.invalid,
        CYOSPartSlot.invalid,
        CYOSPartSlot.headgearprimary,
        CYOSPartSlot.headgearsecondary,
        CYOSPartSlot.headgeartertiary,
        CYOSPartSlot.armguardsprimary,
        CYOSPartSlot.armguardsseconday,
        CYOSPartSlot.armguardstertiary,
        CYOSPartSlot.shoulderguardsprimary,
        CYOSPartSlot.shoulderguardssecondary,
        CYOSPartSlot.shoulderguardstertiary,
        CYOSPartSlot.backpackprimary,
        CYOSPartSlot.backpacksecondary,
        CYOSPartSlot.backpacktertiary,
        CYOSPartSlot.legguardsprimary,
        CYOSPartSlot.legguardssecondary,
        CYOSPartSlot.legguardstertiary

    };


    /// <summary>
    /// Maps each size slot to the name of both the additive clip and the Animator layer that
    /// SetSize drives. It is filled in Awake.
    /// </summary>
    Dictionary<CYOSPartSlot, string> slotToClipName = new Dictionary<CYOSPartSlot, string>();

	/// <summary>
	/// Name of Part
	/// </summary>
	public string Name
	{
		get
		{
			return name;
		}
	}
	
	
	/// <summary>
	/// GameObject
	/// </summary>
	public UnityEngine.GameObject   Instance
	{
		get
		{
			return instance;
		}
	}
	
	
	/// <summary>
	/// Current PArtID (can be used to force a specific part)
	/// </summary>
	public int CurrentPartID
	{
		get;
		set;
	}
	
	/// <summary>
	/// Current parts list
	/// </summary>
	public PartsList    PartsList
	{
		get
		{
			return partModel.PartsList;
		}
	}
	
	/// <summary>
	/// Current parts model
	/// </summary>
	public PartModel PartModel
	{
		get
		{
			return partModel;
		}
		set
		{
			partModel = value;
		}
	}
	
	/// <summary>
	/// Set just before OnPreChange fires in LoadPart and cleared when the retrieved prefab has been
	/// handled, or on any early return. LoadPart refuses a second load while it is true.
	/// </summary>
	public bool IsLoadingPart
	{
		get;
		private set;
	}

	/// <summary>
	/// Adds the six size slots SetSize accepts. Slots not listed here make SetSize log a warning
	/// and do nothing.
	/// </summary>
	private void Awake()
	{
		ScaleOverrides = PartsManager.GetScaleOverrides();
		attachment = GetComponent<IAttachable>();
		slotToClipName.Add(CYOSPartSlot.headscale, "Scale_Head_Additive");
		slotToClipName.Add(CYOSPartSlot.parametricheight, "Scale_Height_Additive");
		slotToClipName.Add(CYOSPartSlot.parametriclowerbodymass, "Scale_LowerBody_Additive");
		slotToClipName.Add(CYOSPartSlot.musclescale, "Scale_Muscle_Additive");
		slotToClipName.Add(CYOSPartSlot.tailscale, "Scale_TailWidth_Additive");
		slotToClipName.Add(CYOSPartSlot.parametricupperbodymass, "Scale_UpperBody_Additive");
		
		if (Parent != null)
		{
			// Lets this part drop its parenting before the parent's model is destroyed and
			// reattach once the parent's new model exists.
			Parent.OnPreChange  += Parent_OnPreChange;
			Parent.OnPostChange += Parent_OnPostChange;
		}
		parenting = GetComponent<Parenting>();
		if (parenting == null)
		{
			parenting = gameObject.AddComponent<Parenting>();
		}
    }
	
	/// <summary>
	/// Apply animation overrides
	/// </summary>
	private void ApplyAnimationOverrides()
	{
		// Runs every LateUpdate after the Animator has posed the bones, so the scales written here
		// replace animated scale for this frame.
		List<ScaleOverride> scaleOverrides = PartsManager.GetScaleOverrides();
		
		
		foreach(ScaleOverride scaleOverride in scaleOverrides)
		{
			// An override applies when its fighting class matches or it is flagged for all
			// classes, and its part type must always match this part's.
			if(scaleOverride.FightingClass != this.PartModel.FightingClass && scaleOverride.ApplyOnAllFightingClasses == false)
				continue;
			
			if (scaleOverride.PartType != this.PartModel.PartType)
					continue;
			
			// Bone lookup by name happens once and is cached on the override object.
			// CleanUpScaleOverridesCache clears it so a new model's bone is found again.
			if (scaleOverride.Bone == null)
			{
				GameObject b = UnityHelpers.Find(Instance, scaleOverride.Transform);
				scaleOverride.Bone = b;
			}

			if (scaleOverride.Bone != null)
			{
				float offsetX = 0f;
				float offsetY = 0f;
				float offsetZ = 0f;

				if (scaleOverride.ScaleSettings != null)
				{
					foreach (ScaleSettings scaleSetting in scaleOverride.ScaleSettings)
					{
						// Example: a recipe value of 4.4 gives (4.4 + 0.1) / 9 = 0.5, so a
						// RecipeOffsetX of 0.2 adds 0.1 to the X scale. Offsets from several
						// settings add up.
						if (scaleSetting.ApplyRecipeScalerTo != CYOSPartSlot.invalid)
						{
                            // add 0.1 as a hack to make negative numbers not go to zero
                            float percentValue = (((CreaturesManager.Instance.GetCurrentCreatureRecipe().GetParameterValue(scaleSetting.ApplyRecipeScalerTo) + 0.1f) / 9f));
							offsetX += percentValue*scaleSetting.RecipeOffsetX;
							offsetY += percentValue*scaleSetting.RecipeOffsetY;
							offsetZ += percentValue*scaleSetting.RecipeOffsetZ;
						}
					}
				}
				
				// Only the authored base scale is multiplied; the recipe offsets are added
				// unscaled. For example, ScaleX 1 with offset 0.1 gives 2.64.
				if(scaleOverride.ConvertToMeters == true)
				{
					scaleOverride.Bone.transform.localScale = new Vector3(scaleOverride.ScaleX * CentimetersToMeters + offsetX, scaleOverride.ScaleY * CentimetersToMeters + offsetY, scaleOverride.ScaleZ * CentimetersToMeters + offsetZ);
				}
				else if(scaleOverride.InverseParentTransformScale == true)
				{
					// With no parent, localScale equals world scale. Reassigning transform.parent
					// keeps the world scale, so the local scale is divided by the parent's. For
					// example, a parent at scale 2 and ScaleX 1 gives a local scale of 0.5 and a
					// world scale of 1.
					Transform parent = scaleOverride.Bone.transform.parent;
					scaleOverride.Bone.transform.parent = null;
					scaleOverride.Bone.transform.localScale = new Vector3(scaleOverride.ScaleX + offsetX, scaleOverride.ScaleY + offsetY, scaleOverride.ScaleZ + offsetZ);
					scaleOverride.Bone.transform.parent = parent;
				}
				else
				{
					scaleOverride.Bone.transform.localScale = new Vector3(scaleOverride.ScaleX + offsetX, scaleOverride.ScaleY + offsetY, scaleOverride.ScaleZ + offsetZ);
				}
			}
		}
	}
	
	/// <summary>
	/// Parents object when it gets created
	/// </summary>
	void Parent_OnPostChange()
	{
		// Runs after the parent has swapped its model, reattaching this part's current instance to
		// the named bone on the parent's new instance.
		if (Instance)
		{
			ParentToBone(Instance);
		}
	}
	
	
	/// <summary>
	/// Pointer out of everything if the parent is about to change
	/// </summary>
	void Parent_OnPreChange()
	{
		// Detaches before the parent's old model, which holds the bone, is destroyed.
		if (parenting != null)
		{
			parenting.Remove();
		}
		else if (Instance != null)
		{
			Instance.SetActive(false);
			Instance.transform.SetParent(transform, false);
		}
	}

	/// <summary>
	/// Set this materials AnimationTime
	/// </summary>
	private void Update()
	{
		if (instance != null)
		{
            // Set the anim times for spark materials

			Renderer[] r = instance.transform.GetComponentsInChildren<Renderer>();
			
			foreach (Renderer renderer in r)
			{
				renderer.sharedMaterial.SetFloat("_AnimationTime", Time.timeSinceLevelLoad - (int)Time.timeSinceLevelLoad);
			}
		}
    }

	void LateUpdate()
	{
		// Nothing to adjust until a part model is assigned and an instance has been loaded.
		if (Instance == null || PartModel == null)
		{
			return;
		}
		ApplyAnimationOverrides();

        AssignNinjaFootPosition();
    }
	
	/// <summary>
	/// Keeps the foot bones of thrown-class legs at the pose they had when first found
	/// </summary>
	private void AssignNinjaFootPosition()
	{

        // Applies only to legs of the Thrown fighting class. Each bone follows the same pattern:
        // find it once, record its pose on the first frame it exists, then write that pose back
        // every later frame.
        if (partModel.PartType == CYOSPartSlot.legs && partModel.FightingClass == FightingClass.Thrown)
        {
			// A bone destroyed with the old instance compares equal to null, so it is looked up
			// again on the new instance. The Assigned flags stay set until ResetToUninitialized
			// clears them.
			if (instance != null && boneLHeel == null)
			{
				boneLHeel = UnityHelpers.Find(instance, "Bone_L_Heel");
			}
			if (boneLHeel)
			{
				if(!heelLAssigned)
				{
					heelLAssigned = true;
					firstBoneLHeelPosition = boneLHeel.transform.localPosition;
				}
				else
				{
					boneLHeel.transform.localPosition = firstBoneLHeelPosition;
				}
			}
			if (instance != null && boneRHeel == null)
			{
				boneRHeel = UnityHelpers.Find(instance, "Bone_R_Heel");
			}
			if (boneRHeel)
			{
                if (!heelRAssigned)
                {
                    heelRAssigned = true;
                    firstBoneRHeelPosition = boneRHeel.transform.localPosition;
                }
                else
                {
                    boneRHeel.transform.localPosition = firstBoneRHeelPosition;
                }
            }
            if (instance != null && boneLAnkle == null)
            {
                boneLAnkle = UnityHelpers.Find(instance, "Bone_L_Ankle");
            }
            if (boneLAnkle)
            {
                if (!ankleLAssigned)
                {
                    ankleLAssigned = true;
                    firstBoneAnkleLPosition = boneLAnkle.transform.localPosition;
                    firstBoneAnkleLRotation= boneLAnkle.transform.localRotation;
                }
                else
                {
                    boneLAnkle.transform.localPosition = firstBoneAnkleLPosition;
                    boneLAnkle.transform.localRotation =  firstBoneAnkleLRotation;
                }
            }
            if (instance != null && boneRAnkle == null)
            {
                boneRAnkle = UnityHelpers.Find(instance, "Bone_R_Ankle");
            }
            if (boneRAnkle)
            {
                if (!ankleRAssigned)
                {
                    ankleRAssigned = true;
                    firstBoneAnkleRPosition = boneRAnkle.transform.localPosition;
                    firstBoneAnkleRRotation = boneRAnkle.transform.localRotation;
                }
                else
                {
                    boneRAnkle.transform.localPosition = firstBoneAnkleRPosition;
                    boneRAnkle.transform.localRotation = firstBoneAnkleRRotation;
                }
            }
            if (instance != null && boneLToe == null)
            {
                boneLToe = UnityHelpers.Find(instance, "Bone_L_Toe");
            }
            if (boneLToe)
            {
                if (!toeLAssigned)
                {
                    toeLAssigned = true;
                    firstBoneToeLPosition = boneLToe.transform.localPosition;
                }
                else
                {
                    boneLToe.transform.localPosition = firstBoneToeLPosition;
                }
            }
            if (instance != null && boneRToe == null)
            {
                boneRToe = UnityHelpers.Find(instance, "Bone_R_Toe");
            }
            if (boneRToe)
            {
                if (!toeRAssigned)
                {
                    toeRAssigned = true;
                    firstBoneToeRPosition = boneRToe.transform.localPosition;
                }
                else
                {
                    boneRToe.transform.localPosition = firstBoneToeRPosition;
                }
            }
        }
	}

	/// <summary>
	/// Creates a body part from a prefab
	/// </summary>
	/// <param name="prefab"></param>
	private void CreateBodyPart(GameObject prefab, Part part)
	{
		// With a null prefab nothing is created, and instance stays null from OnDestroyOldPart.
		if (prefab != null)
		{
			GameObject cloneObj = UnityEngine.Object.Instantiate(prefab) as GameObject;

			// Attachment happens before parenting, so the attachable sees the clone in its freshly
			// instantiated state.
			if (attachment != null)
			{
				attachment.Attach(cloneObj);
			}

			if (Parent != null)
			{
				ParentToBone(cloneObj);
			}
			
			// The clone is still initialized when no mesh is found; the colour methods later rely
			// on mesh not being null.
			mesh = FindMesh(cloneObj);

			if (mesh == null)
			{
				Debug.LogError("Failed to get Mesh for part:" + part._name);
			}
			else
			{
                var renderer = mesh.GetComponent<Renderer>();
                if (renderer == null)
                {
                    Debug.LogError("Failed to set color because we couldn't find the renderer");
                }
                else
                {
                    var materials = mesh.GetComponent<Renderer>().sharedMaterials;

                    // This will set the default colours from the materials. As a one shot for the default model
                    foreach (var material in materials)
                    {
                       var iGXMaterial = IGXMaterial.GetIgxMaterial(part, material);
                        // Default colours are read from the prefab's materials once per
                        // IGXMaterial. DefaultColorsSet stops later clones from overwriting them
                        // after theme colours have been applied.
                        if (iGXMaterial != null && !iGXMaterial.DefaultColorsSet)
                        {
							iGXMaterial.DefaultColors.Clear();
                            // Materials with this shader keep two colours, in the order _Color1
                            // then _Color2; every other shader keeps only _Color.
                            if (material.shader.name == "CBlended")
							{
								iGXMaterial.DefaultColors.Add(material.GetColor("_Color1"));
								iGXMaterial.DefaultColors.Add(material.GetColor("_Color2"));
							}
							else
							{
                                iGXMaterial.DefaultColors.Add(material.GetColor("_Color"));
                            }
                            iGXMaterial.DefaultColorsSet = true;
                        }
                    }                            
                }
            }
            InitializePart(cloneObj);
		}
	}
	
	/// <summary>
	/// Parents an object to a bone using Part.BoneNameToPArentTo
	/// </summary>
	/// <param name="obj"></param>
	void ParentToBone(GameObject obj)
	{
		try
		{
			// Errors, including a missing bone, are caught and logged rather than thrown, so a
			// failed attach leaves the clone where it was created.
			if (Parent.GetInstantiatedGameObject() == null)
			{
				Debug.LogError("Attempting to parent to null");
				return;
			}
			
			if (Parent.GetInstantiatedGameObject() == null)
			{
				Debug.LogError("The " + partModel.PartType + " is Attemping to parent to null or a destroyed object");
				return;
			}
			
			GameObject parentBone = UnityHelpers.Find(Parent.GetInstantiatedGameObject(), BoneNameToParentTo);
			// Offset path and scale constraint are set before Init so that Init uses them. Scale
			// is left unconstrained at the root, which leaves scale to the scale overrides.
			parenting.OffsetPath = OffsetPath;
			parenting.RootConstraints.Scale = false;
			parenting.Init(obj.transform, parentBone.transform, ParentType.Absentee);
		}
		catch (Exception e)
		{
			Debug.LogError("ParentToBone Failed:" + e);
		}
	}
	
	/// <summary>
	/// Attaches the spark material to this part.
	/// </summary>
	/// <param name="obj"></param>
	private static void AttachSparkMaterial(GameObject obj)
	{
		// Loads SparkMaterial from Resources and sets it as the shared material of every renderer
		// in the clone and its children.
		Renderer[] r = obj.transform.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in r)
		{
			Material mat = (Material) Resources.Load("Material/SparkMaterial", typeof(Material));
			renderer.sharedMaterial = mat;
		}
		
	}

	/// <summary>
	/// Initializes a part after it has been created.
	/// </summary>
	/// <param name="gameObj"></param>
	private void InitializePart(GameObject gameObj)
	{
		instance = gameObj;
		currentAnimator = instance.GetComponent<Animator>();
        // An Animator on the prefab root is required; without one these lines throw. Speed 0
        // freezes the animator, so Idle stays at time 0 and the additive size layers hold whatever
        // time SetSize plays them at.
        currentAnimator.runtimeAnimatorController = runTimeController;
        currentAnimator.speed = 0;
        currentAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		currentAnimator.Play("Idle", 0, 0);
		
		
		// The name check is case-insensitive, so a name containing "Spark" also matches.
		if (gameObj.name.ToLower().Contains(SparkleObjectIdentifier))
		{
			AttachSparkMaterial(gameObj);
		}
		
		if (!isActiveOverride)
		{
			instance.SetActive(false);
		}
	}

    /// <summary>
    /// For every theme index whose colour is marked default, finds the part's IGXMaterials mapped
    /// to that index, skips eye materials and matches them to renderer materials by
    /// instance-stripped name. It restores their default shader colours and returns the matched
    /// renderer materials so that AssignThemeColors can skip them.
    /// </summary>
    public static List<Material> CheckDefaultColorAndSet ( Material[] materials, CYOSColorTheme theme, Part partItem)
    {
        List<Material> mList = new List<Material>();
        for ( int i = 0; i < theme.Count; i++)
        {
            CYOSColor color = theme[i];
            if (color.IsDefault)
            {
                List<IGXMaterial> igxMatlList = GetIgxMaterialsByThemeIndexAndPart(i, partItem, materials);
                foreach (IGXMaterial igxMatl in igxMatlList)
                {
					if (!igxMatl.IsEyeMaterial())
					{
						foreach (Material rMatl in materials)
						{
							if (igxMatl._name == StripRenderMaterialInstanceName(rMatl.name))
							{
								mList.Add(rMatl);
								// An IGXMaterial without recorded defaults is still returned in
								// the skip list but keeps its current colours.
								if (igxMatl.DefaultColors.Count == 0)
								{
									Debug.LogError("There was no default colors for igxMateral:" + igxMatl._name);
								}
								else
								{

									IGXMaterial.SetDefaultShaderColors(rMatl, igxMatl, theme);
								}
							}
						}
					}

                }

            }
        }

        return mList;
    }

    public static string StripRenderMaterialInstanceName(string renderMaterialInstanceName)
    {
        // Unity adds " (Instance)" to the names of per-renderer material copies. For example,
        // "Skin (Instance)" becomes "Skin", the name IGXMaterial uses.
        return renderMaterialInstanceName.Replace(" (Instance)", string.Empty);
    }



    /// <summary>
    /// Returns each material's IGXMaterial whose palette indexes include one mapped, through the
    /// palette list and the creature manager's slot-to-theme dictionary, to themeIndex.
    /// </summary>
    public static List<IGXMaterial> GetIgxMaterialsByThemeIndexAndPart(int themeIndex, Part partItem, Material[] materials)
    {
        List<IGXMaterial> matchedIGXMaterials = new List<IGXMaterial>();
        for (int i = 0; i < materials.Length; i++)
        {
            IGXMaterial igxMaterial = IGXMaterial.GetIgxMaterial(partItem, materials[i]);
            if ((igxMaterial != null) && (igxMaterial.PaletIndexes != null))
            {

                for (int j = 0; j < igxMaterial.PaletIndexes.Count; j++)
                {
                    int paletIndex = igxMaterial.PaletIndexes[j];

                    // Out-of-range palette indexes are skipped instead of throwing.
                    if (paletIndex >= 0 && paletIndex < CYOSPartSlotForPaletIndex.Count)
                    {

                        CYOSPartSlot partSlot = CYOSPartSlotForPaletIndex[paletIndex];
						if (CreaturesManager.Instance.ThemeIndexPartSlotDictionary.ContainsKey(partSlot))
						{
							int themeIndexFromRecipe = CreaturesManager.Instance.ThemeIndexPartSlotDictionary[partSlot];
							if (themeIndex == themeIndexFromRecipe)
							{
								matchedIGXMaterials.Add(igxMaterial);
								// Stops at the first matching palette index, so a material is
								// added at most once per call even when several of its indexes map
								// to the same theme index.
								break;
							}
						}
                    }
                }
            }
        }
        return matchedIGXMaterials;
    }

    /// <summary>
    /// Uses an empty skip list, so unlike SetColors no default colours are restored first. It
    /// returns silently without an instance and logs any exception.
    /// </summary>
    public void SetEyeColors(CYOSColorTheme theme, ColorGroup colorGroup)
	{
		if (instance == null)
		{
			return;
		}
		
		try
		{
			Material[] materials = mesh.GetComponent<Renderer>().sharedMaterials;

			Part partItem = PartsList.FindPart(CurrentPartID);
			IGXMaterial.AssignThemeColors(theme, materials, partItem, new List<Material>(), colorGroup);
		}
		catch (Exception ex)
		{
			Debug.LogErrorFormat("Failed to setColor for theme '{0}' on partID: {1}\n{2}", theme.Name, CurrentPartID, ex);
		}
	}
	
	/// <summary>
	/// Sets colors based on a color group
	/// </summary>
	public void SetColors(CYOSColorTheme theme, ColorGroup colorGroup)
	{
		if (instance == null)
		{
			return;
		}
		
		try
		{
            // Defaults go first: the materials CheckDefaultColorAndSet handles are passed to
            // AssignThemeColors as a skip list, so theme colours do not overwrite them.
            Material[] materials = mesh.GetComponent<Renderer>().sharedMaterials;

            Part partItem = PartsList.FindPart(CurrentPartID);
            List<Material> skipIterationMatList = CheckDefaultColorAndSet(materials, theme, partItem);
            IGXMaterial.AssignThemeColors(theme, materials, partItem, skipIterationMatList, colorGroup);
        }
		catch (Exception ex)
		{
			Debug.LogErrorFormat("Failed to setColor for theme '{0}' on partID: {1}\n{2}", theme.Name, CurrentPartID, ex);
		}
	}
	

	/// <summary>
	/// Loads a part by its partID
	/// </summary>
	/// <param name="ID"></param>
	public void LoadPart(int ID, Creature.PartChangeScope partScope, Action onPartDoneSwitching)
	{

		// The null-tail ID removes the current model without loading another. Every early return
		// but the one for a load already running clears IsLoadingPart, and each still invokes the
		// callback, so callers waiting on it are not left hanging.
		if (ID == CYOSDefaultPartValues.NULL_TAIL_VALUE)
		{
			OnDestroyOldPart();
			CurrentPartID = ID;
            IsLoadingPart = false;
			if (onPartDoneSwitching != null)
			{
				onPartDoneSwitching();
			}
			return;
		}
		// Asking for the part already shown does nothing except invoke the callback.
		if (ID == CurrentPartID)
		{
			IsLoadingPart = false;
			if (onPartDoneSwitching != null)
			{
                onPartDoneSwitching();
            }
			return;
		}

		if (ID == -1)
		{
			Debug.Log("Creature recipe may be sending an invalid ID");
			IsLoadingPart = false;
			if (onPartDoneSwitching != null)
			{
				onPartDoneSwitching();
			}
			return;
		}

		// Totally should never enter this if statement - but this guards against potential issues with the game


		if (IsLoadingPart)
		{
			Debug.LogError("We are aborting this loadpart since once is running concurrently. This probably shouldn't ever happen.");
            if (onPartDoneSwitching != null)
			{
				onPartDoneSwitching();
			}
			return;
		}
		IsLoadingPart = true;

		if (PartsList == null)
		{
			Debug.LogError("PartsList is not initialized");
            IsLoadingPart = false;
            if (onPartDoneSwitching != null)
			{
				onPartDoneSwitching();
			}
			return;
		}
		
		// OnPreChange fires before the part lookup, and the not-found path below fires
		// OnPostChange to match, so listeners always see the pair once they got the first.
		if (OnPreChange != null)
		{
			OnPreChange();
		}
		
		Part part = PartsList.FindPart(ID);

        Debug.Log(">>-----------------------Loading part:" + (part == null ? "null" : part._name) + " on to " + partModel.PartType);

        if (part == null || string.IsNullOrEmpty(part._assetPath)  || part._assetPath == BLANKPATH)
		{
			Debug.LogError("Could not switch part, it was not found or assetPath was empty. ID:" + ID);
			if (OnPostChange != null)
			{
				OnPostChange();
			}
			IsLoadingPart = false;
			if (onPartDoneSwitching != null)
			{
				onPartDoneSwitching();
			}
			return;
		}

		// The old model stays visible until the coroutine has the controller ready; it is
		// destroyed in switchPart.
		StartCoroutine(switchPart(ID, part, partScope, onPartDoneSwitching));
	}
	
	private IEnumerator switchPart(int ID, Part part, Creature.PartChangeScope partScope, System.Action onPartDoneSwitching)
	{
        // Eye overrides from the previous head are removed before LoadRuntimeController applies
        // the new head's clips.
        CleanUpHeadOverrides();
        yield return StartCoroutine(LoadRuntimeController(part));

		// The old model is destroyed before the new prefab is retrieved, so the part is empty
		// while the asset loads.
		OnDestroyOldPart();

		// CurrentPartID changes here, before the prefab arrives, so a repeated LoadPart with this
		// ID returns at once even if the retrieval fails.
		CurrentPartID                = ID;
		string      fullAssetPath    = Path.Combine(TextureQualityPath, part._assetPath );
		AssetManager.Instance.Retrieve<UnityEngine.GameObject>(fullAssetPath, (prefab, context) =>
		{
			if (prefab == null)
			{
				Debug.LogError("PART  is broken!!! Part name is " + part._name);
			}

			// Called even for a null prefab, which creates nothing. Completion callbacks, events
			// and cleanup still run afterwards.
			CreateBodyPart(prefab, part);
			IsLoadingPart = false;
			if (onPartDoneSwitching != null)
			{
				onPartDoneSwitching();
			}
			if (OnPostChange != null)
			{
				OnPostChange();
			}
			
			if (partScope == Creature.PartChangeScope.SinglePart)
			{
				SoundPlayer.Play(part);
			}
			
			AssetManager.Instance.AssetCleanup(0);

		}, null);
	}

    /// <summary>
    /// On the first load it asks the cache for the fighting class controller and yields one frame
    /// at a time until the callback has stored it. On later loads only heads do extra work,
    /// reapplying eye clips for the new model.
    /// </summary>
    private IEnumerator LoadRuntimeController (Part part)
    {
        if (runTimeController == null)
        {
            AnimationCacheManager.Instance.GetController(PartModel.FightingClass, cc =>
            {
                SetClassController(cc, part);
            });

            // must wait until he controller is set. That way all the animation anim clips can be loaded.
            while (runTimeController == null)
            {
                yield return null;
            }
        } else // when switching between head models we need to re-load the animations
        {
            if (partModel.PartType == CYOSPartSlot.head)
            {
                LoadHeadController(runTimeController as AnimatorOverrideController, part);
            }
        }
    }

    /// <summary>
    /// Heads get their own override controller wrapping the class controller, so per-head eye clips
    /// change only this component's controller. Other part types use the class controller as given.
    /// </summary>
    private void SetClassController(RuntimeAnimatorController classController, Part part)
    {
        AnimatorOverrideController overrideController;
        switch (partModel.PartType)
        {
            case CYOSPartSlot.head:
                overrideController = new AnimatorOverrideController();
                overrideController.runtimeAnimatorController = classController;
                runTimeController = overrideController;
                LoadHeadController(overrideController, part);
                break;
            default:
                runTimeController = classController;
                break;
        }
    }

    private void LoadHeadController(AnimatorOverrideController overrideController, Part part)
    {
        // Looks for eye clips in an asset named after the part's asset file plus "_eyes" under
        // Animations/Heads. Clips arrive asynchronously, and a missing clip leaves the class clip
        // in place.
        var path = IOUtil.PathCombine("Animations", "Heads", Path.GetFileName(part._assetPath) + "_eyes");
        foreach (var anim in AnimationHeadAnims)
        {
            var animName = anim;
            AssetManager.Instance.Retrieve<UnityEngine.AnimationClip>(path, animName, (eyeClip, context) =>
            {
                if (eyeClip != null)
                {
                    ApplyAnimationOverride(overrideController, animName, eyeClip);
                }
            }, null);
        }
    }

    /// <summary>
    /// Removes proper overrides frome the heads animation overrides.
    /// </summary>
    private void CleanUpHeadOverrides()
    {
        // Only heads with a loaded controller carry eye overrides, so other parts skip this.
        if (PartModel.PartType == CYOSPartSlot.head && runTimeController != null)
        {
            foreach (string animName in AnimationHeadAnims)
            {
                RemoveAnimationOverride(runTimeController as AnimatorOverrideController, animName);
            }
        }
    }

    
    /// <summary>
    /// Lower-case text InitializePart searches for in the lower-cased clone name to decide whether
    /// to apply the spark material.
    /// </summary>
    const string SparkleObjectIdentifier = "spark";

    private void ApplyAnimationOverride(AnimatorOverrideController overrideController, string animName, AnimationClip clip)
    {
        // The class clip name is the fighting class name, "@", then the animation name. Both the
        // override and its removal depend on this format matching the clip names in the class
        // controller.
        string classClipName = string.Format("{0}@{1}", TallarexEnumToNameDictionary.Instance[partModel.FightingClass], animName);

        var clipPair = overrideController.clips
            .Where(t => t.originalClip.name == classClipName)
            .FirstOrDefault();
        if (clipPair != null)
        {
            clipPair.overrideClip = clip;
            overrideController[clipPair.originalClip] = clip;
        }
        else
        {
            Debug.LogErrorFormat("{0} '{1}': Failed to find facepose clip '{2}' in part '{3}'!", this.GetType().FullName, this.name, classClipName, partModel.PartType);
        }
    }

    private void RemoveAnimationOverride(AnimatorOverrideController overrideController, string animName)
    {
        string classClipName = string.Format("{0}@{1}", TallarexEnumToNameDictionary.Instance[partModel.FightingClass], animName);

        var clipPair = overrideController.clips
            .Where(t => t.originalClip.name == classClipName)
            .FirstOrDefault();
        if (clipPair != null)
        {
            clipPair.overrideClip = null;
            // Assigning null to an original clip returns that slot to the class controller's own
            // clip.
            overrideController[clipPair.originalClip] = null;
        }
        else
        {
            Debug.LogErrorFormat("{0} '{1}': Failed to find facepose clip '{2}' in part '{3}'!", this.GetType().FullName, this.name, classClipName, partModel.PartType);
        }
    }


    /// <summary>
    /// Removes the use of stale and destroyed transforms for our scale overrides after the will change.
    /// </summary>
    private void CleanUpScaleOverridesCache()
	{
		// Only Thrown parts drop cached bones here, so on a model swap only their scale overrides
		// look their bones up again on the new instance.
		if (PartModel.FightingClass == FightingClass.Thrown)
		{
			List<ScaleOverride> scaleOverrides = PartsManager.GetScaleOverrides();
			
			
			foreach(ScaleOverride scaleOverride in scaleOverrides)
			{
				if (scaleOverride.PartType != PartModel.PartType)
					continue;

				if (scaleOverride.Bone != null)
				{
					scaleOverride.Bone = null;
				}
			}
		}
	}

	/// <summary>
	/// Destroys  the old part and removes it from the scene
	/// </summary>
	private void OnDestroyOldPart()
	{
		// Runs only when there is an instance. The mesh is destroyed explicitly as well as with
		// its instance before the field is nulled.
		if (instance != null)
		{
			CleanUpScaleOverridesCache();
			
			if (mesh != null)
			{
				Destroy(mesh);
			}
			
			Destroy(instance);
			instance = null;
		}
	}
	
	/// <summary>
	/// This code attempts to find a sane mesh. Each mesh will be an object with a Combined object. 	
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public static GameObject FindMesh(GameObject obj)
	{
		// Looks for a direct child named after the clone, e.g. "Legs(Clone)" becomes "Legs_mesh".
		// Without one it falls back to the first SkinnedMeshRenderer in the hierarchy, then the
		// first MeshRenderer, then null.
		string findName                      = obj.name.Replace("(Clone)", "_mesh");
		Transform      meshTransformInstance = obj.transform.Find(findName);
		
		if (meshTransformInstance)
		{
			return meshTransformInstance.gameObject;
		}
		
		SkinnedMeshRenderer skinnedMeshRenderer    = obj.GetComponentInChildren<SkinnedMeshRenderer>();
		if (skinnedMeshRenderer == null)
		{
			MeshRenderer  m = obj.GetComponentInChildren<MeshRenderer>();
			
			if (m == null)
			{
				Debug.LogError("Failed to find mesh! Part may be broken");
				return null;
			}
			
			return m.gameObject;
		}
		
		Debug.LogWarning("Mesh not found, using arbitrary mesh from:" + obj.name +  " which is called " + skinnedMeshRenderer.gameObject  + " if those names don't match up in any logical way it's probably a bug.  Sometimes the mesh object names are named wrong.");
		return skinnedMeshRenderer.gameObject;
    }

	/// <summary>
	/// normalizedValue is the position within the slot's additive clip. For example, 0.5 poses the
	/// creature halfway through Scale_Height_Additive, and that pose stays because the Animator
	/// speed is 0. Exceptions are logged rather than thrown.
	/// </summary>
	public void SetSize(CYOSPartSlot scaleType, float normalizedValue)
	{
        if (partModel.FightingClass == FightingClass.Thrown && scaleType == CYOSPartSlot.parametricheight)
		{
			// this part is broken for Thrown parts. They don't have parametricheight curves in their animator,
			// so it will run the default parameter which is a the bottom of the range.
			return;
		}
        try
        {
            if (!slotToClipName.ContainsKey(scaleType))
            {
                Debug.LogWarning("Failed to set size due to part not having slotToClip key for " + scaleType);
                return;
            }
            var animator = GetAnimator();
            if (animator != null)
            {
                SetAdditiveLayerTime(animator, normalizedValue, slotToClipName[scaleType]);
            }
        } catch (Exception e)
        {
            Debug.LogError("There was an error setting the size of " + this.PartModel.PartType + "\r\n" + e.ToString());
        }
	}
	
	public static void SetAdditiveLayerTime(Animator animator, float normalizedValue, string clipName)
	{
		// The additive clip lives in a layer with the same name as the clip. That layer's weight
		// is set to 0.9 and the clip is played at the given normalized time.
		int layer = GetAnimationLayerByName(animator, clipName);
        animator.SetLayerWeight(layer, 0.9f);
        animator.Play(Animator.StringToHash(clipName), layer, normalizedValue);
    }

	public static int GetAnimationLayerByName(Animator animator, string name)
	{
        // Returns the first layer whose name matches exactly, or -1 when none does.
        for(int i = 0; i < animator.layerCount; i++)
        {
            if (name == animator.GetLayerName(i))
            {
                return i;
            }
        }
		return -1;
	}

	public GameObject GetRigObject()
	{
		// Throws if this object has no parent or the parent has no direct child named Torso.
		return transform.parent.Find(RigRootName).gameObject;
	}
	
	public Animator GetAnimator()
	{
		return currentAnimator;
	}
	
	public GameObject GetInstantiatedGameObject()
	{
		return instance;
	}

	public void SetActiveOverride(bool isActive)
	{
		// Stored so that instances created later by InitializePart follow the same state, and
		// applied at once to the current instance.
		isActiveOverride = isActive;
		if (instance != null)
        {
            instance.SetActive(isActive);
        }
    }
	

	public void OnDestroy()
	{
		// Destroys the current model along with this component and clears the cached state.
		Destroy(Instance);
		ResetToUninitialized();
	}
	
	public void ResetToUninitialized()
	{
		// CurrentPartID -1 lets the next LoadPart of any valid ID proceed. Clearing the controller
		// makes the next load fetch it again. Clearing the foot flags makes the next Thrown legs
		// record fresh poses. partModel and the event subscriptions are kept.
		CurrentPartID              = -1;
		instance                   = null;
		mesh                       = null;
		currentAnimator            = null;
        runTimeController          = null;
        boneLHeel                  = null;
        boneRHeel                  = null;
        heelRAssigned              = false;
        heelLAssigned              = false;
        boneLAnkle                 = null;
        boneRAnkle                 = null;
        ankleLAssigned              = false;
        ankleRAssigned              = false;
        boneLToe                   = null;
        boneRToe                   = null;
        toeLAssigned              = false;
        toeRAssigned              = false;
    }
}
