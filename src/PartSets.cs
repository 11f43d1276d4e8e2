/*
 * Loads part sets from a JSON resource and answers which set a part belongs to and whether a set
 * is complete. ReadJSONFile deserializes a whole PartSetDatabase and keeps its dictionary. It then
 * asks each PartSet to resolve its PartIDs and RewardPartID into Part objects through
 * PartsManager, so parts must already be loaded when it runs. Membership counts the reward part as
 * well as the listed parts, while completion checks only the listed parts against UnlocksManager.
 */
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The details of a given part set.
/// Note that we have both RewardPartID (id of the part that unlocks this set)
/// and a List<Part> containing the parts themselves once they're attached after
/// the parts are loaded.
/// </summary>
public class PartSet
{
    public int RewardPartID = 0;  // id of the reward part that unlocks us
    public Part RewardPart;       // the actual reward part
    public string Type;           // the type of the parts in the set (e.g. "Weapon")
    public int SetId;             // the number assigned to the set id
    public List<Part> Parts = new List<Part>(); // the parts in the set
    public List<int> PartIDs = new List<int>(); // the part ids in the set
    
    public PartSet()
    {
    }

    /// <summary>
    /// Does this part belong to this set?
    /// If so, returns true.
    /// </summary>
    /// <returns><c>true</c>, if the part is in the set, <c>false</c> otherwise.</returns>
    /// <param name="partID">Part id.</param>
    public bool IsPartInSet(int partID)
    {
        // The reward part counts as a member, so looking up a reward id finds the set it unlocks.
        return RewardPartID == partID || PartIDs.Contains(partID);
    }

    /// <summary>
    /// Are all of the parts for this set unlocked?
    /// </summary>
    /// <returns><c>true</c>, if all parts are unlocked, <c>false</c> otherwise.</returns>
    public bool AreAllPartsUnlocked()
    {
        // Only PartIDs are checked, not the reward; a set with an empty PartIDs list counts as
        // fully unlocked.
        foreach (var id in PartIDs)
        {
            if (!UnlocksManager.Instance.IsPartUnlocked(id))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// After a set is loaded from JSON, it doesn't have info about the parts yet.
    /// This function has PartsManager (the singleton) find the piece of info for it.
    /// </summary>
	public void FindPartsForIDs()
	{
		// Appends without clearing Parts, so each call adds another copy of every part;
		// ReadJSONFile calls it once per set right after loading. Parts keeps the order of PartIDs
		// and holds whatever FindPartFromPartID returns for each id.
		foreach (var id in PartIDs)
		{
			Parts.Add(PartsManager.Instance.FindPartFromPartID(id));
		}

		RewardPart = PartsManager.Instance.FindPartFromPartID(RewardPartID);
	}
}


/// <summary>
/// The database itself.
/// </summary>
public class PartSetDatabase
{
    public Dictionary<string, PartSet> PartSetDictionary = new Dictionary<string, PartSet>();

	public PartSetDatabase()
    {
    }

    /// <summary>
    /// Return the data of the PartSet in text, for debugging/testing purposes.
    /// </summary>
    /// <returns>The dump.</returns>
    public string Dump()
    {
        string output = "PartSetDictionary: \n";
        foreach (KeyValuePair<string, PartSet> pair in PartSetDictionary)
        {
            output += pair.Key + ": " + pair.Value + "\n";
        }
        return output;
    }

    /// <summary>
    /// Read in all of the set information from the specified JSON file.
    /// </summary>
    /// <param name="fileName">JSON file name.</param>
    public void ReadJSONFile(string fileName)
    {
        // fileName is a Resources path without extension; a missing asset leaves dataFile null,
        // and the next line then throws NullReferenceException.
        TextAsset dataFile = Resources.Load<TextAsset>(fileName);
        // The JSON needs a top-level PartSetDictionary object that maps set keys to PartSet
        // fields. The temporary database is dropped and only its dictionary is kept, replacing any
        // earlier one.
        PartSetDatabase result = JsonConvert.DeserializeObject<PartSetDatabase>(dataFile.text);
        PartSetDictionary = result.PartSetDictionary;

        foreach (KeyValuePair<string, PartSet> pair in PartSetDictionary)
        {
            pair.Value.FindPartsForIDs();
        }
    }

    /// <summary>
    /// Given a part, find the set it belongs to.
    /// If it isn't in a set, return null.
    /// </summary>
    /// <returns>The PartSet to which this part belongs.</returns>
    /// <param name="part">the part to check for membership.</param>
    public PartSet FindSetForPart(Part part)
    {
        return FindSetForPart(part._id);
    }

    /// <summary>
    /// Find the set to which this part belongs.
    /// </summary>
    /// <returns>The PartSet to which the part id belongs.</returns>
    /// <param name="id">The part id to look up</param>
    public PartSet FindSetForPart(int id)
    {
        // Returns the first matching set in dictionary enumeration order, or null if none matches;
        // a part listed in two sets resolves to whichever comes first.
        foreach (KeyValuePair<string, PartSet> pair in PartSetDictionary)
        {
            if (pair.Value.IsPartInSet(id))
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Return a list containing all of the part ids affected by all sets
    /// </summary>
    /// <returns>The set parts.</returns>
    /// <param name="includeReward">If set to <c>true</c> include rewards.</param>
    public List<int> GetSetParts(bool includeReward)
    {
        List<int> parts = new List<int>();

        // Ids are joined without removing duplicates; e.g. set A with parts [1,2] and reward 9
        // gives [1,2,9] when includeReward is true and [1,2] otherwise.
        foreach (KeyValuePair<string, PartSet> pair in PartSetDictionary)
        {
            parts.AddRange(pair.Value.PartIDs);
            if (includeReward) parts.Add(pair.Value.RewardPartID);
        }

        return parts;
    }

    /// <summary>
    /// Return a list containing all of the reward part ids
    /// </summary>
    /// <returns>The set rewards.</returns>
    public List<int> GetSetRewards()
    {
        List<int> parts = new List<int>();

        foreach (KeyValuePair<string, PartSet> pair in PartSetDictionary)
        {
            // One entry per set, so a set whose JSON leaves out RewardPartID contributes the
            // default 0.
            parts.Add(pair.Value.RewardPartID);
        }

        return parts;
    }
}
