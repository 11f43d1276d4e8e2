/*
 * Manages a creature's eyes, which have no object of their own and are drawn on the parent part's
 * mesh. The class hooks the parent's post-change event, so every parent change reloads the current
 * eye ID and reapplies the "Custom" eye colours. LoadPart checks the ID, fires pre-change, records
 * the ID and part, and starts switchPart on the CreaturesManager. switchPart waits for the
 * parent's object, clears the eye material's texture slots, unloads the textures it loaded last
 * time, and loads new ones from Resources. It then runs the callback and may play a sound.
 * SetColors writes theme or default colours onto the same material, using the eye part named by
 * the current recipe.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Eyes : IPartFactory {
    private const string eyeMaterialsPath = "eyeMaterials";
    private const string eyeMaterialNameOnMesh = "CYOS_Eyes_Skin (Instance)";
    private const string eyeMaterialNameOnMesh2 = "CYOS_Eyes_Skin";
    /// <summary>
    /// Set by LoadPart and stays null until the first load. SetColors reads it to choose between
    /// default and themed colours.
    /// </summary>
    private Part currentPart;
    private IPartFactory parent;
    private PartModel partModel;
    private Action onPostChange;
    private Action onPreChange;
    /// <summary>
    /// Starts at -1. LoadPart rejects both -1 and 0.
    /// </summary>
    private int currentPartID = -1;
    /// <summary>
    /// Textures that the last switch loaded and applied. CleanUpPrevious unloads them before the
    /// next set is loaded.
    /// </summary>
    private List<Texture> loadedTextures = new List<Texture>();
    /// <summary>
    /// Subscribing here means each post-change of the parent re-runs LoadPart with the stored
    /// CurrentPartID.
    /// </summary>
    public Eyes(IPartFactory parent) {
        this.parent = parent;
        parent.OnPreChange += parent_OnPreChange;
        parent.OnPostChange += parent_OnPostChange;
    }
    public event Action OnPostChange {
        add {
            onPostChange += value;
        }
        remove {
            onPostChange -= value;
        }
    }
    public event Action OnPreChange {
        add {
            onPreChange += value;
        }
        remove {
            onPreChange -= value;
        }
    }
    public int CurrentPartID {
        get {
            return currentPartID;
        }
        set {
            currentPartID = value;
        }
    }
    public PartModel PartModel {
        get {
            return partModel;
        }
        set {
            partModel = value;
        }
    }
    private void parent_OnPreChange() {
    }
    /// <summary>
    /// Reloads with SinglePart scope, so a parent change also plays the eye sound. Colours are set
    /// in the completion callback, so they are applied only after the new textures are on the
    /// material.
    /// </summary>
    private void parent_OnPostChange() {
        LoadPart(CurrentPartID, Creature.PartChangeScope.SinglePart, () => {
            SetColors(CreaturesManager.Instance.GetColorThemeFromColorGroup(CreaturesManager.Instance.EyeColors, "Custom"), CreaturesManager.Instance.EyeColors);
        });
    }
    /// <summary>
    /// Finds the head part whose ID is the given factory's current ID, in the head parts list
    /// looked up with -1. It returns that part's first material named "CYOS_Eyes_Skin", or null if
    /// it has none.
    /// </summary>
    private IGXMaterial getDefaultEyeMaterial(IPartFactory headPart) {
        IGXMaterial igxMaterial = null;
        PartsList partsList = PartsManager.Instance.FindPartsList(CYOSPartSlot.head, -1);
        Part part = partsList.FindPart(headPart.CurrentPartID);
        foreach (IGXMaterial iSGMaterial in part._materials) {
            if (iSGMaterial._name == "CYOS_Eyes_Skin") {
                igxMaterial = iSGMaterial;
                break;
            }
        }
        return igxMaterial;
    }
    /// <summary>
    /// Returns null because eyes have no Animator or GameObject of their own.
    /// </summary>
    public Animator GetAnimator() {
        return null;
    }
    public GameObject GetInstantiatedGameObject() {
        return null;
    }
    /// <summary>
    /// Invalid IDs only log and return, with no events and no callback. PartModel must be assigned
    /// before any call. Pre-change fires before the ID changes, so handlers still see the old
    /// CurrentPartID.
    /// </summary>
    public void LoadPart(int ID, Creature.PartChangeScope partScope, Action onComplete) {
        if (ID == -1 || ID == 0) {
            Debug.Log("Creature receipe may be sending an invalid ID");
            return;
        }
        if (PartModel.PartsList == null) {
            Debug.LogError("PartsList is not initialized");
            return;
        }
        if (onPreChange != null) {
            onPreChange();
        }
        CurrentPartID = ID;
        currentPart = PartModel.PartsList.FindPart(ID);
        // Eyes is not a MonoBehaviour, so the coroutine runs on the CreaturesManager. LoadPart
        // returns before the textures are set, and onComplete runs later, from the coroutine.
        CreaturesManager.Instance.StartCoroutine(switchPart(currentPart, partScope, onComplete));
    }
    private IEnumerator switchPart(Part currentPart, Creature.PartChangeScope changeScope, Action onComplete) {
        // A missing or destroyed Unity object tests false, so this waits frame by frame until the
        // parent has a live instance.
        while (!parent.GetInstantiatedGameObject())
        {
            yield return new WaitForEndOfFrame();
        }
        // The default eye ID means the eyes use the head part's own eye material. Only the local
        // currentPart is replaced; the field still holds the default eye part.
        if (currentPart._id == CYOSDefaultPartValues.DEFAULT_EYE_ID) {
            CYOSBodyPart part = (CYOSBodyPart)parent.PartModel.Part;
            PartsList partsList = part.PartsList;
            Part parentPart = partsList.FindPart(part.CurrentPartID);
            currentPart = parentPart;
        }
        GameObject mesh = CYOSBodyPart.FindMesh(parent.GetInstantiatedGameObject());
        // sharedMaterials edits the material asset itself, so any other renderer sharing it sees
        // the same textures.
        Material[] materials = mesh.GetComponent<Renderer>().sharedMaterials;
        Material eyeMaterial = FindEyeRenderMaterial(materials);
        if (eyeMaterial == null) {
            Debug.LogWarning("Could not find eye material for " + currentPart._name);
        } else {
            // Every known texture slot is cleared so that textures from the previous eye do not
            // remain where the new eye supplies no texture.
            ResetMaterial(eyeMaterial);
        }
        // Runs after the reset, so the material no longer points at the textures being unloaded.
        CleanUpPrevious();
        IGXMaterial igxMaterial = currentPart.FindEyeMaterial();
        if (igxMaterial != null) {
            // Each entry maps a data key to a resource name under Resources/eyeMaterials. A
            // texture that fails to load is skipped, and a texture is recorded for unloading only
            // when there is also a material to apply it to.
            foreach (KeyValuePair<string, string> keyPair in igxMaterial.Textures) {
                Texture eyeTexture = (Texture)Resources.Load("eyeMaterials/" + keyPair.Value);
                if (eyeTexture != null && eyeMaterial != null) {
                    loadedTextures.Add(eyeTexture);
                    // A null or empty parameter name, from "_textureName_normal2" or an unknown
                    // key, means the texture is not set.
                    string shaderParam = GetTextureParameterName(keyPair.Key);
                    if (!string.IsNullOrEmpty(shaderParam)) {
                        eyeMaterial.SetTexture(shaderParam, eyeTexture);
                    }
                }
            }
        } else {
            Debug.LogWarning("IgxMaterial is null so we can't set the texture for: " + currentPart._name);
        }
        // The callback runs even when no eye material or IGXMaterial was found.
        if (onComplete != null) {
            onComplete();
        }
        if (changeScope == Creature.PartChangeScope.SinglePart) {
            AudioUIManager.Instance.PlaySound("NewEyes", null);
        }
    }
    private void CleanUpPrevious() {
        foreach (Texture loadedTexture in loadedTextures) {
            Resources.UnloadAsset(loadedTexture);
        }
        loadedTextures.Clear();
    }
    public static void ResetMaterial(Material material) {
        material.SetTexture("_Diffuse", null);
        material.SetTexture("_Diffuse2", null);
        material.SetTexture("_Gloss1", null);
        material.SetTexture("_Gloss2", null);
        material.SetTexture("_Normal1", null);
        material.SetTexture("_Emissive1", null);
        material.SetTexture("_Emissive2", null);
        material.SetTexture("_Metal1", null);
        material.SetTexture("_Metal2", null);
    }
    /// <summary>
    /// Maps a data texture key to a shader property. For example, "_textureName_gloss" gives
    /// "_Gloss1". "_textureName_normal2" deliberately gives null. Any other unrecognised key logs
    /// an error and gives an empty string, and switchPart skips both of these.
    /// </summary>
    public static string GetTextureParameterName(string key) {
        if (key == "_textureName_diffuse") {
            return "_Diffuse";
        }
        if (key == "_textureName_diffuse2") {
            return "_Diffuse2";
        }
        if (key == "_textureName_gloss") {
            return "_Gloss1";
        }
        if (key == "_textureName_gloss2") {
            return "_Gloss2";
        }
        if (key == "_textureName_normal") {
            return "_Normal1";
        }
        if (key == "_textureName_normal2") {
            return null;
        }
        if (key == "_textureName_emissive") {
            return "_Emissive1";
        }
        if (key == "_textureName_emissive2") {
            return "_Emissive2";
        }
        if (key == "_textureName_metal") {
            return "_Metal1";
        }
        if (key == "_textureName_metal2") {
            return "_Metal2";
        }
        Debug.LogErrorFormat("Failed to find parameter name of shader: {0}!", new object[]
        {
            key
        });
        return string.Empty;
    }
    /// <summary>
    /// Returns the first material with either name, or null. Renderer.materials copies are named
    /// with an " (Instance)" suffix, so both the shared and per-renderer forms match.
    /// </summary>
    public static Material FindEyeRenderMaterial(Material[] materials) {
        foreach (Material material in materials) {
            if (material.name == "CYOS_Eyes_Skin (Instance)" || material.name == "CYOS_Eyes_Skin") {
                return material;
            }
        }
        return null;
    }
    public void SetActiveOverride(bool isActive) {
    }
    /// <summary>
    /// The eye part comes from the current recipe's EyeMaterial value rather than CurrentPartID.
    /// Reading Renderer.materials gives this renderer its own material copies, so the colours
    /// written here do not reach other renderers.
    /// </summary>
    public void SetColors(CYOSColorTheme theme, ColorGroup colorGroup) {
        Part part = partModel.PartsList.FindPart(CreaturesManager.Instance.GetCurrentCreatureRecipe().EyeMaterial);
        if (part == null) {
            Debug.LogError("Failed to set part color because the recipe had an invalid value of: " + CreaturesManager.Instance.GetCurrentCreatureRecipe().EyeMaterial);
            return;
        }
        GameObject mesh = CYOSBodyPart.FindMesh(parent.GetInstantiatedGameObject());
        Material[] materials = mesh.GetComponent<Renderer>().materials;
        Material eyeMaterial = FindEyeRenderMaterial(materials);
        if (eyeMaterial == null) {
            Debug.Log("Could not find Eye material.");
            return;
        }
        IGXMaterial material = part.FindEyeMaterial();
        if (material != null) {
            // A material without palette indexes is only reported, and colouring continues.
            if (material.PaletIndexes == null || material.PaletIndexes.Count == 0) {
                Debug.LogError("There is no palletIndex associated with theme:" + theme.Name + " and IgxMaterial" + material._name);
            }
        }
        eyeMaterial.SetFloat("_NormalBlend", 1f);
        // With no eye loaded yet, or with the default eye, colours come from the head part's eye
        // material.
        if (currentPart == null || currentPart._id == CYOSDefaultPartValues.DEFAULT_EYE_ID) {
            CYOSBodyPart CYOSBodyPart = (CYOSBodyPart)parent.PartModel.Part;
            PartsList partsList = CYOSBodyPart.PartsList;
            Part parentPart = partsList.FindPart(CYOSBodyPart.CurrentPartID);
            material = parentPart.FindEyeMaterial();
        }
        // Default shader colours are used when the theme is the default one or no eye part has
        // been loaded yet.
        if (theme.IsDefaultColors() || currentPart == null) {
            IGXMaterial.SetDefaultEyeShaderColors(eyeMaterial, material);
        } else {
            if (material != null && material.PaletIndexes != null) {
                // Palette index to theme slot, traced: with PaletIndexes [3, 5], palette 3 is
                // mapped through PaletteIndexToThemeIndex to a theme index i. theme[i] then sets
                // _Color1, or _Color on the CStandard shader. Palette 5 is mapped the same way and
                // sets _Color2. A palette value of zero or below is ignored.
                if (material.PaletIndexes.Count > 0) {
                    int palette = material.PaletIndexes[0];
                    if (palette > 0) {
                        int index = ColorDatabase.Instance.PaletteIndexToThemeIndex[palette];
                        // A theme index whose slot in this colour group is invalid is left
                        // unchanged.
                        if (colorGroup.PartSlots[index] != CYOSPartSlot.invalid) {
                            if (index < theme.Count) {
                                Color32 c = theme[index].Color;
                                // A theme entry marked default takes the part's stored RGBA
                                // instead; Colors[0] holds a JSON array of four numbers.
                                if (theme[index].IsDefault && material.Colors.Count > 0) {
                                    List<JToken> iSGColor = ((JContainer)material.Colors[0]).ToList<JToken>();
                                    c = new Color((float)iSGColor[0], (float)iSGColor[1], (float)iSGColor[2], (float)iSGColor[3]);
                                }
                                eyeMaterial.SetFloat("_DiffuseBlend", 1f);
                                // The part named "Glowy" always gets this fixed colour and ignores
                                // the theme.
                                if (currentPart._name == "Glowy") {
                                    eyeMaterial.SetColor("_Color1", new Color(1f, 1f, 1f, 7f));
                                } else {
                                    if (eyeMaterial.shader.name == "CStandard") {
                                        eyeMaterial.SetColor("_Color", c);
                                    } else {
                                        eyeMaterial.SetColor("_Color1", c);
                                    }
                                }
                            } else {
                                Debug.LogWarning("The themeIndex has no color defined.");
                            }
                        }
                    }
                }
                // The second palette index only ever sets _Color2, on every shader.
                if (material.PaletIndexes.Count > 1) {
                    int palette2 = material.PaletIndexes[1];
                    if (palette2 > 0) {
                        int index2 = ColorDatabase.Instance.PaletteIndexToThemeIndex[palette2];
                        if (colorGroup.PartSlots[index2] != CYOSPartSlot.invalid) {
                            if (index2 < theme.Count) {
                                Color32 c2 = theme[index2].Color;
                                if (theme[index2].IsDefault && material.Colors.Count > 1) {
                                    List<JToken> iSGColor2 = ((JContainer)material.Colors[1]).ToList<JToken>();
                                    c2 = new Color((float)iSGColor2[0], (float)iSGColor2[1], (float)iSGColor2[2], (float)iSGColor2[3]);
                                }
                                eyeMaterial.SetColor("_Color2", c2);
                                eyeMaterial.SetFloat("_DiffuseBlend", 1f);
                            } else {
                                Debug.LogWarning("The themeIndex has no color defined.");
                            }
                        }
                    }
                }
            }
        }
    }
}
