/*
 * Keeps four categories of named power lists and returns the list whose name matches a requested
 * key. Each public getter passes its own category to one linear search, which returns null when no
 * list matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowersDatabase
{
    public List<PowerList> WeaponPowers;
    public List<PowerList> ElementalPowers;
    public List<PowerList> SecretTechniques;
    public List<PowerList> SoulGems;

    public PowersDatabase()
    {
        WeaponPowers = new List<PowerList>();
        ElementalPowers = new List<PowerList>();
        SecretTechniques = new List<PowerList>();
        SoulGems = new List<PowerList>();
    }

    /// <summary>
    /// Both names are lowercased before comparing, so "Fire" matches "fire". If two lists share a
    /// name, the first in list order wins.
    /// </summary>
    private PowerList findPowerList(string listName, List<PowerList> powersList)
    {
		PowerList foundList = null;
		listName = listName.ToLower();

		foreach (PowerList list in powersList)
        {
			if (list.ListName.ToLower() == listName) {
				foundList = list;
				break;
			}
        }
		return foundList;
	}

    public PowerList GetWeaponPowers(string listName) {return findPowerList(listName, WeaponPowers); }
    public PowerList GetElementalPowers(string listName) {return findPowerList(listName, ElementalPowers); }
    public PowerList GetSecretTechniques(string listName) {return findPowerList(listName, SecretTechniques); }
    public PowerList GetSoulGems(string listName) { return findPowerList(listName, SoulGems); }
	
}
