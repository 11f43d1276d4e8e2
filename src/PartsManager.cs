/*
 * Gives game code access to part lists, part sets, character data, bolt points, scale overrides
 * and powers, each cached in a static field shared by every caller and loaded from a resource
 * under PartsDatabase on first access. The static ReadJSONFile loads the scale overrides,
 * character data, bolt points and powers. It logs any failure and returns the type's default, so a
 * cache left null is loaded again on the next access. Instance lookups such as FindPartsList,
 * FindPartFromPartID and CheckForNewPart all go through the static PartsListDatabase property, so
 * the first of them triggers the parts load.
 */
using CollectionExtensions;
using VELRALIX.Common;
using VELRALIX.Common.CMS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

//================================================================================
// PartsManager - singleton giving references to the parts and part lists in the
// game like this:
//
//	myList = PartsManager.Instance.FindPartsList(partSlot);
//================================================================================
public class PartsManager : SingletonBehavior<PartsManager>
{
    /// <summary>
    /// Static caches, each null until its property or getter first fills it.
    /// </summary>
    private static PartsListDatabase partsListDatabase = null;
	private static PartSetDatabase partSetDatabase = null;
    private static List<ScaleOverride> scaleOverride = null;
    private static List<CharacterInfo> characterBoltPoints = null;
    private static Dictionary<string, Dictionary<string, string>> boltPoints = null;
	
    /// <summary>
    /// Maps each slot to the list name used by FindPartsList(CYOSPartSlot); a slot missing from
    /// this table makes that method return null.
    /// </summary>
    private static readonly Dictionary<CYOSPartSlot, string> partListNameLookup
		= new Dictionary<CYOSPartSlot, string>()
		{
			{ CYOSPartSlot.head, "CYOS_Heads_List" },
			{ CYOSPartSlot.eyepupil, "Eyes" },
			{ CYOSPartSlot.torso, "CYOS_Torsos_List" },
			{ CYOSPartSlot.arms, "CYOS_Arms_List" },
			{ CYOSPartSlot.armguards, "CYOS_Gear_Arms_List" },
			{ CYOSPartSlot.legs, "CYOS_Legs_List" },
			{ CYOSPartSlot.legguards, "CYOS_Gear_Legs_List" },
			{ CYOSPartSlot.tail, "CYOS_Tails_List" },
			{ CYOSPartSlot.ears, "CYOS_Ears_List" },
			{ CYOSPartSlot.backpack, "CYOS_Backpack_List" },
			{ CYOSPartSlot.shoulderguards, "CYOS_Gear_Shoulder_List" },
			{ CYOSPartSlot.headgear, "CYOS_Helmets_List" },
		};

	/// <summary>
	/// Both lists are created per instance here, unlike the static caches above.
	/// </summary>
	public PartsManager()
	{
		ElementList = new CYOSElementList();
		FightingClassList = new CYOSFightingClassList();
	}

	public CYOSElementList ElementList { get; private set; }
	public CYOSFightingClassList FightingClassList { get; private set; }

    public static List<ScaleOverride> GetScaleOverrides()
    {
        if (scaleOverride == null)
        {
            // If the load fails, ReadJSONFile returns null, the field stays null and the next call
            // tries to load again.
            scaleOverride = ReadJSONFile<List<ScaleOverride>>("PartsDatabase/transforms");
        }

        return scaleOverride;
    }

    /// <summary>
    /// Matches CharacterType by exact string comparison and returns null when nothing matches.
    /// Reading CharacterInfo.Count loads characterBoltPoints first, so the loop indexes the same
    /// list it counts.
    /// </summary>
    public static CharacterInfo GetCharacterBoltObjectFromClass(string className)
    {
        for (int i = 0; i < CharacterInfo.Count; i++)
        {
            if (CharacterInfo[i].CharacterType == className)
            {
                return characterBoltPoints[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup as above, but compares CharacterClass with the enum member's name from ToString,
    /// so the JSON must spell the class exactly as the FightingClass member is spelled.
    /// </summary>
    public static CharacterInfo GetCharacterFromClass(FightingClass fightingClass)
    {
        for (int i = 0; i < CharacterInfo.Count; i++)
        {
            if (CharacterInfo[i].CharacterClass == fightingClass.ToString())
            {
                return characterBoltPoints[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns 0 both when no character matches the class and when that character has no entry
    /// named statName.
    /// </summary>
    public static int GetDefaultCharacterStat(FightingClass fightingClass, string statName)
    {
        // Default to 0 if we can't find a specific stat
        int statValue = 0;

        CharacterInfo charInfo = GetCharacterFromClass(fightingClass);
        if (charInfo != null && charInfo.CharacterStats.ContainsKey(statName))
        {
            statValue = charInfo.CharacterStats[statName];
        }

        return statValue;
    }

    public static List<CharacterInfo> CharacterInfo
    {
        get
        {
            if (characterBoltPoints == null)
            {
                characterBoltPoints = ReadJSONFile<List<CharacterInfo>>("PartsDatabase/character");
            }

            return characterBoltPoints;
        }
    }

    public static Dictionary<string, Dictionary<string, string>> BoltPoints
    {
        get
        {
            if (boltPoints == null)
            {
                List<BoltPointBoltObject> list = ReadJSONFile<List<BoltPointBoltObject>>("PartsDatabase/boltPoints");
                // Only the first element of the deserialized list is used; its BoltPoints
                // dictionary becomes the cached table.
                boltPoints = list[0].BoltPoints;
            }

            return boltPoints;
        }
    }

    public static PartsListDatabase PartsListDatabase
    {
        get
        {
            // The object is stored before its own ReadJSONFile runs, so later accesses return it
            // without loading again, whatever that call did.
            if (partsListDatabase == null)
            {
                partsListDatabase = new PartsListDatabase();
                partsListDatabase.ReadJSONFile("PartsDatabase/parts");
            }

            return partsListDatabase;
        }
    }

	public static PartSetDatabase PartSetDatabase
	{
		get
		{
			if (partSetDatabase == null)
			{
				partSetDatabase = new PartSetDatabase();

				partSetDatabase.ReadJSONFile("PartsDatabase/partsets");

				// The sets need a unique id, numbered from 0
				int nominalId = 0;

				// Ids follow the order in which PartSetDictionary.Values yields the sets; for
				// example three sets get 0, 1 and 2. They are assigned only on this first load.
				foreach (PartSet set in partSetDatabase.PartSetDictionary.Values)
				{
					set.SetId = nominalId++;
				}
			}

			return partSetDatabase;
		}
	}

    /// <summary>
    /// Searches the parts lists in the order PartsListDatabase enumerates them and returns the
    /// first match, or null if no list holds the id.
    /// </summary>
    public Part FindPartFromPartID(int id)
    {
        Part thePart = null;

        foreach (PartsList partsList in PartsListDatabase)
        {
            thePart = partsList.FindPart(id);

            if (thePart != null) break;
        }

        return thePart;
    }

    /// <summary>
    /// classFlags defaults to -1 and is passed through unchanged.
    /// </summary>
    public PartsList FindPartsList(String partsListName, int classFlags = -1)
    {
        return PartsListDatabase.FindPartsList(partsListName, classFlags);
    }

    public PartsList FindPartsList(CYOSPartSlot partSlot, int classFlags = -1)
    {
        if (partListNameLookup.ContainsKey(partSlot))
        {
            return PartsListDatabase.FindPartsList(partListNameLookup[partSlot], classFlags);
        }

        return null;
    }

    /// <summary>
    /// Loads a text resource by its path without extension via Resources.Load and deserializes its
    /// text with Json.NET. A missing resource makes Load return null and the ToString call throw;
    /// that, like a parse error, is caught, logged and turned into default(T).
    /// </summary>
    public static T ReadJSONFile<T>(string fileName)
    {
        try
        {
            string rawJSONString = Resources.Load(fileName).ToString();
            T shopSaveDTO = JsonConvert.DeserializeObject<T>(rawJSONString);
            return shopSaveDTO;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        return default(T);
    }

	public bool CheckForNewPart(String partsListName, UnlocksManager unlocksManager)
	{
		return PartsListDatabase.CheckForNewPart(partsListName, unlocksManager);
	}

	public bool CheckForNewPart(UnlocksManager unlocksManager)
	{
		return PartsListDatabase.CheckForNewPart(unlocksManager);
	}

    public bool GetPartAttributes(String partsListName, int partID, Attributes attributes)
    {
        // The four Cyos fields are zeroed before the lookup, so when no list is found the caller
        // gets zeros along with false; otherwise the list's GetPartAttributes fills them and its
        // result is returned.
        bool result = false;

        attributes.eCA_CyosArmor = 0;
        attributes.eCA_CyosAttack = 0;
        attributes.eCA_CyosLuck = 0;
        attributes.eCA_CyosSpeed = 0;

        PartsList list = FindPartsList(partsListName);
        if (list != null)
        {
            result = list.GetPartAttributes(partID, attributes);
        }

        return result;
    }

    private static PowersDatabase powersDatabase = null;

    public static PowersDatabase PowersDatabase
    {
        get
        {
            if(powersDatabase == null)
            {
                // Loaded once like the other caches; a failed load leaves null and is retried on
                // the next access.
                powersDatabase = PartsManager.ReadJSONFile<PowersDatabase>("PartsDatabase/powers");
            }
            return powersDatabase; 
        }
    }
}
