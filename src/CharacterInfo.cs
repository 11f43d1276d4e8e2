/*
 * Holds one character's override data as plain get/set properties over private fields: class and
 * type strings, a numeric id, string defaults, nested bolt-point maps and integer stats. No setter
 * validates or copies its value, so any dictionary passed in is the same instance the caller
 * holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Contains character override information.
/// </summary>
public class CharacterInfo
{
    private string characterClass;
    private int characterId;
    private string characterType;
    private Dictionary<string, string> characterDefaults;
    /// <summary>
    /// Two-level map with string keys at both levels and string values; CharacterBoltPoints reads
    /// and writes this same field.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> characterboltPoints;
    private Dictionary<string, int> characterStats; 

    /// <summary>
    /// Sets nothing, so strings and dictionaries start as null and the id as zero until a caller
    /// assigns them.
    /// </summary>
    public CharacterInfo()
    {
    }

    public Dictionary<string ,Dictionary<string, string>> CharacterBoltPoints 
    {
        get
        {
            return characterboltPoints;
        }
        set
        {
            characterboltPoints = value;
        }
    }

    public Dictionary<string, string> CharacterDefaults 
    {
        get
        {
            return characterDefaults;
        }
        set
        {
            characterDefaults = value;
        }
    }

    public string CharacterClass 
    {
        get 
        {
            return characterClass;
        }
        set
        {
            characterClass = value;
        }
    }

    public int CharacterId
    {
        get
        {
            return characterId;
        }
        set
        {
            characterId = value;
        }
    }

    public string CharacterType 
    {
        get
        {
            return characterType;
        }
        set
        {
            characterType = value;
        }
    }  

    public Dictionary<string, int> CharacterStats
    {
        get
        {
            return characterStats;
        }
        set
        {
            characterStats = value;
        }
    }
}
