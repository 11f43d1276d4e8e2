/*
 * Keeps two unlock records in memory, part IDs mapped to a viewed flag and one unlocked flag per
 * sensei, and mirrors each to a text file under the persistent data path. InitializeInternal first
 * builds the list of part types that start unlocked, then loads each file or, when it is missing,
 * seeds defaults and writes a new one. Each method that changes a record rewrites its file right
 * after the change. Query methods compare the PartsManager database with the unlocked set and
 * leave out parts tied to senseis or sets, to find what can still be unlocked randomly or in bulk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class UnlocksManager : SingletonBehavior<UnlocksManager>
{
    #region Variables

    /// <summary>
    /// A key being present means the part is unlocked, and the value records whether the player has
    /// viewed it. Each entry is saved as one "id value" line, e.g. "42 True".
    /// </summary>
    private Dictionary<int, bool> m_UnlockedPartIDS = new Dictionary<int, bool>();

    /// <summary>
    /// Holds one entry per SenseiType from AirStrike up to but not including invalid, filled at
    /// initialization from the file or as all false.
    /// </summary>
    private Dictionary<SenseiType, bool> m_SenseiUnlocks = new Dictionary<SenseiType, bool>();

    //this is a list of all the types of parts that are unlocked by default (not including the initially available or none parts)
    private List<string> m_FullyUnlockedTypes = new List<string>();

    #endregion

    #region Constants

    /// <summary>
    /// Parts with this acquisition method are unlocked and marked viewed when defaults are seeded.
    /// </summary>
    static string INITIALLY_AVAILABLE_TAG = "eAM_InitiallyAvailable";
    /// <summary>
    /// A part needs this acquisition method to pass the rarity filter in GetLockedRegularParts.
    /// </summary>
    static string RANDOMLY_UNLOCKED_TAG = "eAM_RandomDrop";

    //file names
    static string PART_UNLOCKS_FILE_NAME = "partunlockprogress.txt";
    static string SENSEI_UNLOCKS_FILE_NAME = "senseiunlockProgress.txt";

    //part types
    static string EDITOR_TYPE_TAG_PREFIX = "CYOS_EDITOR_";
    /// <summary>
    /// Joined to each tag below to form the _partType strings held in m_FullyUnlockedTypes, e.g.
    /// "eCPT_" + "Voice" gives "eCPT_Voice".
    /// </summary>
    static string PART_TYPE_TAG_PREFIX = "eCPT_";
    static string PRIMARY_TAG = "Primary";
    static string SECONDARY_TAG = "Secondary";
    static string TERTIARY_TAG = "Tertiary";
    static string CATCHPHRASE_PREFIX_TAG = "Catchphrase1";
    static string CATCHPHRASE_SUFFIX_TAG = "Catchphrase2";
    static string MUSIC_THEME_TAG = "MusicTheme";
    static string SOUND_THEME_TAG = "SoundTheme";
    static string VOICE_TAG = "Voice";
    static string VOICE_FX_TAG = "VoiceFx";
    static string SKIN_MATERIAL_TAG = "SkinMaterial";
    static string EYE_MATERIAL_TAG = "EyeMaterial";

    #endregion

    #region Properties


    #endregion

    #region Unity Methods

    /// <summary>
    /// m_FullyUnlockedTypes is filled before the files are read because UnlockDefaultsParts,
    /// reached when no part file exists, uses it to decide which parts start unlocked.
    /// </summary>
    protected override void InitializeInternal()
    {
        base.InitializeInternal();

        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + PRIMARY_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + SECONDARY_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + TERTIARY_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + CATCHPHRASE_PREFIX_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + CATCHPHRASE_SUFFIX_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + MUSIC_THEME_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + SOUND_THEME_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + VOICE_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + VOICE_FX_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + SKIN_MATERIAL_TAG);
        m_FullyUnlockedTypes.Add(PART_TYPE_TAG_PREFIX + EYE_MATERIAL_TAG);

        //load or initialize the part unlock save file
        var filePath = Path.Combine(Application.persistentDataPath, PART_UNLOCKS_FILE_NAME);
        if (File.Exists(filePath))
        {
            FileStream fs = File.Open(filePath, FileMode.Open);
            StreamReader sr = new StreamReader(fs);
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // The split limit of 2 keeps everything after the first space as the value, so "42
                // True" yields id 42 and viewed true. A line with no space leaves a single
                // element, and parts[1] then throws.
                string[] parts = line.Split(" ".ToCharArray(), 2);
                m_UnlockedPartIDS.Add(int.Parse(parts[0]), bool.Parse(parts[1]));
            }
            fs.Close();
            sr.Close();
        }
        else
        {
            UnlockDefaultsParts();
        }

        //load or initialize the sensei unlock path
        filePath = Path.Combine(Application.persistentDataPath, SENSEI_UNLOCKS_FILE_NAME);
        if (File.Exists(filePath))
        {
            FileStream fs = File.Open(filePath, FileMode.Open);
            StreamReader sr = new StreamReader(fs);
            string line;
            // Reads exactly one line per SenseiType in enum order, matching the order
            // SaveSenseiRecord writes. A file with too few lines yields a null line, and
            // bool.Parse throws on it.
            for(SenseiType i = SenseiType.AirStrike; i < SenseiType.invalid; i++)
            {
                line = sr.ReadLine();
                m_SenseiUnlocks.Add(i, bool.Parse(line));
            }
            fs.Close();
            sr.Close();
        }
        else
        {
            CreateSenseiRecord();
        }
    }

    #endregion
    #region public Methods

    //SENSEI STUFF
    private void CreateSenseiRecord()
    {
        // Every sensei starts locked, and the record is written at once so the next launch takes
        // the load branch.
        for (SenseiType i = SenseiType.AirStrike; i < SenseiType.invalid; i++)
        {
            m_SenseiUnlocks.Add(i, false);
        }
        SaveSenseiRecord();
    }

    /// <summary>
    /// Writes one "True" or "False" line per sensei in enum order, the format the loader reads back
    /// line by line.
    /// </summary>
    private void SaveSenseiRecord()
    {
        var filePath = Path.Combine(Application.persistentDataPath, SENSEI_UNLOCKS_FILE_NAME);
        FileStream fs = File.Open(filePath, FileMode.OpenOrCreate);
        StreamWriter sw = new StreamWriter(fs);
        for (SenseiType i = SenseiType.AirStrike; i < SenseiType.invalid; i++)
        {
            sw.WriteLine(m_SenseiUnlocks[i].ToString());
        }
        sw.Close();
    }

    /// <summary>
    /// Picks evenly among locked senseis other than Kaos, and saves at once through UnlockSensei.
    /// Kaos is chosen only when no other sensei is still locked.
    /// </summary>
    public SenseiType UnlockRandomSensei()
    {
        //gather the ids of locked senseis
        List<SenseiType> lockedSenseis = new List<SenseiType>();
        foreach(var pair in m_SenseiUnlocks)
        {
            if (!pair.Value && pair.Key != SenseiType.Kaos)
            {
                lockedSenseis.Add(pair.Key);
            }
        }

        // Once only Kaos can remain locked, Kaos is unlocked and returned, even if it was already
        // unlocked.
        if (lockedSenseis.Count == 0)
        {
            UnlockSensei(SenseiType.Kaos);
            return SenseiType.Kaos;
        }

        //determine an index and unlock the sensei at that position
        SenseiType decidedType = lockedSenseis[UnityEngine.Random.Range(0, lockedSenseis.Count)];
        UnlockSensei(decidedType);
        return decidedType;
    }

    /// <summary>
    /// Assigning through the indexer adds the key if it is absent; the whole sensei file is then
    /// rewritten.
    /// </summary>
    public void UnlockSensei(SenseiType type)
    {
        m_SenseiUnlocks[type] = true;
        SaveSenseiRecord();
    }

    /// <summary>
    /// Kaos is included in the check, and an empty dictionary returns true.
    /// </summary>
    public bool CheckAllSenseisUnlocked()
    {
        foreach(var pair in m_SenseiUnlocks)
        {
            if (!pair.Value)
            {
                return false;
            }
        }
        return true;
    }


    //PART STUFF
    private void UnlockDefaultsParts()
    {
        // A part starts unlocked if any one of four tests holds: its acquisition method is the
        // initially-available tag, its name is "none" in any case, its type is in
        // m_FullyUnlockedTypes, or its name contains the editor prefix. Seeded parts are marked
        // viewed (true) so they do not show as new.
        foreach (var list in PartsManager.PartsListDatabase)
        {
            foreach (var part in list)
            {
                if (part._acquisitionMethod == INITIALLY_AVAILABLE_TAG || 
                    part._name.ToUpper() == "NONE" || 
                    m_FullyUnlockedTypes.Contains(part._partType) ||
                    part._name.Contains(EDITOR_TYPE_TAG_PREFIX))
                {
                    // Add throws on a duplicate key, so this needs an empty dictionary and part
                    // IDs that are unique across the database; ResetUnlocksToDefault clears the
                    // dictionary first for this reason.
                    m_UnlockedPartIDS.Add(part._id, true);
                }
            }
        }
        SaveUnlocks();
    }

    //this part was unlocked, changing its state to unlocked and saving it and recalculating our chances to roll new unlocks
    public void UnlockPart(Part part, bool viewed = false)
    {
        UnlockPart(part._id, viewed);
    }

    /// <summary>
    /// A newly unlocked part defaults to unviewed, so HasPartBeenViewed reports false until
    /// SetPartAsViewed runs. An ID that is already unlocked keeps its viewed flag and only logs an
    /// error, but the file is still rewritten.
    /// </summary>
    public void UnlockPart(int id, bool viewed = false)
    {
        Debug.Log("Unlocking Part #" + id);
        if (!m_UnlockedPartIDS.ContainsKey(id))
        {
            m_UnlockedPartIDS.Add(id, viewed);
        }
        else
        {
            Debug.LogError("Attempting to unlock part "+id+". This key is already in the unlocked parts dictionary.");
        }

        SaveUnlocks();
    }

    public bool IsPartUnlocked(Part part)
    {
        return IsPartUnlocked(part._id);
    }
    /// <summary>
    /// Unlocked means only that the key is present; the stored bool does not affect the result.
    /// </summary>
    public bool IsPartUnlocked(int id)
    {
        return m_UnlockedPartIDS.ContainsKey(id);
    }
    /// <summary>
    /// Indexing throws KeyNotFoundException for a key that was never loaded, such as
    /// SenseiType.invalid.
    /// </summary>
    public bool IsSenseiUnlocked(SenseiType type)
    {
        return m_SenseiUnlocks[type];
    }

    public bool HasPartBeenViewed(int id)
    {
        return m_UnlockedPartIDS.ContainsKey(id)  && m_UnlockedPartIDS[id];
    }

    /// <summary>
    /// Only changes a part that is unlocked and not yet viewed. Locked IDs are ignored rather than
    /// added, and the file is written only when a flag actually changes.
    /// </summary>
    public void SetPartAsViewed(int id)
    {
        if (m_UnlockedPartIDS.ContainsKey(id) && m_UnlockedPartIDS[id] == false)
        {
            m_UnlockedPartIDS[id] = true;
            SaveUnlocks();
        }
    }
    private void SaveUnlocks()
    {
        // Deleting first makes OpenOrCreate start from an empty file, so no lines from a longer
        // earlier save remain.
        File.Delete(Path.Combine(Application.persistentDataPath, PART_UNLOCKS_FILE_NAME));
        FileStream fs = File.Open(Path.Combine(Application.persistentDataPath, PART_UNLOCKS_FILE_NAME), FileMode.OpenOrCreate);
        StreamWriter sw = new StreamWriter(fs);
        foreach (var pair in m_UnlockedPartIDS)
        {
            sw.WriteLine(pair.Key.ToString() + " " + pair.Value.ToString());
        }
        sw.Close();
    }

    /// <summary>
    /// Parts added in bulk are marked unviewed, and parts that were already unlocked keep their
    /// flags. The file is saved once at the end.
    /// </summary>
    public void UnlockAllParts()
    {
        foreach (var list in PartsManager.PartsListDatabase)
        {
            foreach (var part in list)
            {
                if(!m_UnlockedPartIDS.ContainsKey(part._id))
                {
                    m_UnlockedPartIDS.Add(part._id, false);
                }
            }
        }

        SaveUnlocks();
    }

    /// <summary>
    /// Both dictionaries are cleared first because the seeding methods use Add, which throws on
    /// keys that already exist.
    /// </summary>
    public void ResetUnlocksToDefault()
    {
        m_UnlockedPartIDS.Clear();
        m_SenseiUnlocks.Clear();
        UnlockDefaultsParts();
        CreateSenseiRecord();
        SaveUnlocks();
    }

    /// <summary>
    /// Keeps locked parts that neither appear as a value in SenseiPartUnlockDictionary nor are set
    /// rewards. Unlike getLockedRegularParts, it keeps set parts that are not rewards.
    /// </summary>
    public List<Part> GetAllRandomUnlockParts()
    {
        //pull all parts, separated by sets and regular parts
        var allLockedParts = getAllLockedParts();

        var randomUnlockables = new List<Part>();

        var setRewards = PartsManager.PartSetDatabase.GetSetRewards();
        foreach (var part in allLockedParts)
        {
            //remove parts that are assigned to a sensei, or that award you with a set, from our list of available parts
            if (!SenseiPartUnlockDictionary.Instance.ContainsValue(part._id) && !setRewards.Contains(part._id))
            {
                randomUnlockables.Add(part);
            }
        }

        return randomUnlockables;
    }
    /// <summary>
    /// With no rarity list, returns every locked regular part whatever its acquisition method. With
    /// a list, keeps only random-drop parts whose rarity is listed, so an empty list returns
    /// nothing.
    /// </summary>
    public List<Part> GetLockedRegularParts(List<PartRarity> qualifiedRarities = null)
    {
        //pull all parts that can be unlocked as regular parts, not senseis, sets, rewards, etc
        List<Part> availableParts = getLockedRegularParts();

        if (qualifiedRarities == null)
        {
            return availableParts;
        }

        //remove all parts that do not have qualified rarities
        List<Part> availableRareParts = new List<Part>();
        foreach (Part p in availableParts)
        {
            if (p._acquisitionMethod == RANDOMLY_UNLOCKED_TAG && qualifiedRarities.Contains(p.PartRarity))
            {
                availableRareParts.Add(p);
            }
        }
        return availableRareParts;
    }

    /// <summary>
    /// Maps each locked set part ID back to its Part through PartsManager.
    /// </summary>
    public List<Part> GetLockedSetParts()
    {
        var set = PartsManager.PartSetDatabase.GetSetParts(false);

        var lockedParts = new List<Part>();

        foreach (var id in set)
        {
            if (!IsPartUnlocked(id))
            {
                lockedParts.Add(PartsManager.Instance.FindPartFromPartID(id));
            }
        }

        return lockedParts;
    }

    //gathers all parts that have not been unlocked  
    private List<Part> getAllLockedParts()
    {
        List<Part> lockedParts = new List<Part>();
        foreach (var list in PartsManager.PartsListDatabase)
        {
            foreach (var part in list)
            {
                if (!m_UnlockedPartIDS.ContainsKey(part._id))
                {
                    lockedParts.Add(part);
                }
            }
        }
        return lockedParts;
    }

    //gathers all regular parts that have not been unlocked
    private List<Part> getLockedRegularParts()
    {
        // A regular part here is one that is not a sensei reward, not already unlocked, and not
        // among the IDs from GetSetParts(true).
        List<Part> lockedParts = new List<Part>();
        var setIDs = PartsManager.PartSetDatabase.GetSetParts(true);

        foreach (var list in PartsManager.PartsListDatabase)
        {
            foreach (var part in list)
            {
                if (!SenseiPartUnlockDictionary.Instance.ContainsValue(part._id) && !m_UnlockedPartIDS.ContainsKey(part._id) && !setIDs.Contains(part._id))
                {
                    lockedParts.Add(part);
                }
            }
        }
        return lockedParts;
    }

    public bool CheckAllRegularPartsUnlocked()
    {
        List<Part> lockedParts = getLockedRegularParts();
        
        if (lockedParts.Count == 0)
        {
            return true;
        }
        return false;
    }

    public bool CheckAllSetPartsUnlocked()
    {
        var lockedParts = GetLockedSetParts();

        return lockedParts.Count == 0;
    }

    public void UnlockAllRegularParts()
    {
        // Unlocks each part through UnlockPart, so the file is rewritten once per part and every
        // part is marked unviewed.
        List<Part> lockedParts = getLockedRegularParts();
        foreach (var part in lockedParts)
        {
            UnlockPart(part._id);
        }
    }

    public bool CheckAllUnlocksComplete()
    {
        // Checks run in order, senseis then regular parts then set parts, and stop at the first
        // false.
        return CheckAllSenseisUnlocked() && CheckAllRegularPartsUnlocked() && CheckAllSetPartsUnlocked();
    }
    #endregion
}
