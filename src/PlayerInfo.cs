/*
 * Keeps the player's name, first-run flags and sound settings in a lazily created single instance.
 * It is filled from a JSON file in the persistent data folder when first created and written back
 * by Save or OnApplicationQuit.
 */
using System.IO;
using VELRALIX.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PlayerInfo : IOnApplicationQuit
{
    private static readonly string JSONSAVEPATH = Application.persistentDataPath + "/playerinfo.json";

    private static PlayerInfo _instance;

    public static PlayerInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerInfo();
            }

            return _instance;
        }
    }

    public string CreatorName { get; set; }
    public bool HasChirpedBefore { get; set; }
    public bool HasPlayedBefore { get; set; }
    public bool HasSeenImaginiteScreen { get; set; }
    public bool EULAAccepted { get; set; }
    public bool PlaySoundEffects { get; set; }
    public bool PlayMusic { get; set; }

    private PlayerInfo()
    {
        CreatorName = string.Empty;
        HasChirpedBefore = false;
        HasPlayedBefore = false;
        HasSeenImaginiteScreen = false;
        EULAAccepted = false;
        PlaySoundEffects = true;
        PlayMusic = true;

        // Runs after the defaults are set, so any property missing from the file keeps its default
        // value.
        loadInfo();
    }

    public void Save()
    {
        saveInfo();
    }

    private void loadInfo()
    {
        if (File.Exists(JSONSAVEPATH))
        {
            // PopulateObject sets only the properties present in the JSON onto this existing
            // instance.
            JsonConvert.PopulateObject(File.ReadAllText(JSONSAVEPATH), this);
        }
    }

    private void saveInfo()
    {
        // Overwrites the whole file with the serialized public properties.
        File.WriteAllText(JSONSAVEPATH, JsonConvert.SerializeObject(this));
    }

    public void OnApplicationQuit()
    {
        saveInfo();
    }
}
