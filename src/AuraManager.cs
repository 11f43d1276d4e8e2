/*
 * Builds an inactive instance for auras in the "aura" parts list, skipping the one named None, and
 * keeps them in AurasObjList by aura ID. An aura whose ID matches a BuildInAuras entry uses that
 * entry's prefab and description. Any other aura's prefab is requested from AssetManager by a name
 * derived from its asset path, and is instantiated when the request calls back, possibly after
 * initialization has returned.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using System.IO;

using Newtonsoft.Json;


[System.Serializable]
public class AuraInfo
{
    public string Description;
    public int AuraID;
    public GameObject EffectPrefab;
}

[RequireComponent(typeof(CommandRunner))]
public class AuraManager : SingletonBehavior<AuraManager>
{
    public const string PartsListName = "aura";
    private const string CommandFile = "commands";

    public Vector3 LocalPostionOffset;
    public AuraInfo[] BuildInAuras;

    private Dictionary<int, GameObject> Auras;

    protected override void InitializeInternal()
    {
        base.InitializeInternal();

        var auraList = PartsManager.Instance.FindPartsList(PartsListName, -1);

        if (auraList != null)
        {

             foreach (Part part in auraList)
             {
                 string name = part._name;
                 int id = part._id;

                 if (name == "None")
                 {
                     continue; // skip it.
                 }

                // Built-in entries take priority; if BuildInAuras repeats an ID, only the first
                // entry is used.
                bool foundInBuildIn = false;

                for (int i=0;i<BuildInAuras.Length;i++) {
					if (BuildInAuras[i].AuraID == id) {
						var auraInfo = BuildInAuras[i];

						InstantiateAuraPrefab(auraInfo.EffectPrefab, auraInfo.Description, auraInfo.AuraID);
						foundInBuildIn = true;
						break;
					}
				}

                 if (foundInBuildIn)
                 {
                    continue;
                 }

                string assetPathString = null;
                try
                {
                    if (String.IsNullOrEmpty(part._assetPath))
                    {
                        Debug.LogWarning("Asset path was empty for " + part._name);
                        continue;
                    }
                    // Derives the asset name. For "a/b/Glow.prefab", the last segment is
                    // Glow.prefab and its parent is b, giving "b/glow.prefab";
                    // GetFileNameWithoutExtension at the request then reduces this to "glow". An
                    // exception here skips the part.
                    DirectoryInfo studioPath = new DirectoryInfo(part._assetPath);
                    DirectoryInfo assetPath = new DirectoryInfo(studioPath.Parent.Name);
                    assetPathString = assetPath.Name + "/" + studioPath.Name.ToLower();
                }
                catch
                {
                    Debug.LogError("Failed to set assetPath");
                    continue;
                }
                if (String.IsNullOrEmpty(assetPathString))
                {
                    return;
                }
                 // name and id are declared inside the loop, so each callback keeps its own part's
                 // values; a null prefab is logged and skipped.
                 AssetManager.Instance.Retrieve<GameObject>(Path.GetFileNameWithoutExtension(assetPathString), (GameObject prefab, object context) =>
                 {
                     if (prefab == null)
                     {
                         Debug.LogWarning("The following Prefab for aura is not implemented or could not be found:" + name + " id:" + id);
                         return;
                     }

                     InstantiateAuraPrefab(prefab, name, id);
                 }, null, true);
             }
         }
    }

    /// <summary>
    /// Instances start inactive. Dictionary.Add throws if the ID is already stored, so each aura ID
    /// can be added only once.
    /// </summary>
    private void InstantiateAuraPrefab(GameObject prefab, string name, int id)
    {
        var go = (GameObject)GameObject.Instantiate(prefab);
        go.SetActive(false);
        go.name = name;

        AurasObjList.Add(id, go);
    }

    private Dictionary<int, GameObject> aurasObjList = new Dictionary<int, GameObject>();

    public Dictionary<int, GameObject> AurasObjList
    {
        get
        {
            return aurasObjList;
        }

        set
        {
            aurasObjList = value;
        }
    }
}
