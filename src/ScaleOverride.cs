/*
 * Data types read from JSON that describe asset attach points and per-slot scale overrides, with
 * optional recipe offsets.
 */
using Newtonsoft.Json; // For serialization
using System.Collections.Generic;
using UnityEngine;

public class AssetAndBoneWrapper
{
    public string AssetPath;
    public List<AttachPoint> AttachPoints;
}

public class AttachPoint
{
    public string BoneName;
    public PrefabInfo PrefabInfo;
}

[System.Serializable]
public class ScaleOverride
{
    public CYOSPartSlot _partType;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public CYOSPartSlot PartType { get { return _partType; } set { _partType = value; } }
    public FightingClass FightingClass;
    public bool ApplyOnAllFightingClasses = false;
    public string Transform;
    public float ScaleX;
    public float ScaleY;
    public float ScaleZ;
    [JsonIgnore]
    public GameObject Bone = null;
    public bool ConvertToMeters = false;

    // Used for recipe object positioning
    public List<ScaleSettings> ScaleSettings = null;
    public bool InverseParentTransformScale = false;
}

[System.Serializable]
public class ScaleSettings
{
    /// <summary>
    /// Defaults to invalid, with every offset at 1.
    /// </summary>
    public CYOSPartSlot ApplyRecipeScalerTo = CYOSPartSlot.invalid;
    public float RecipeOffsetX = 1;
    public float RecipeOffsetY = 1;
    public float RecipeOffsetZ = 1;
}
