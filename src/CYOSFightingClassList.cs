/*
 * Defines a record for a fighting class and a list that fills itself with ten of them on
 * construction. Each entry maps a FightingClass to its display name, icon path, weapon list name,
 * animations file and an int of flag bits. Each getter walks the list in order, stops at the first
 * entry whose FightingClass matches and returns that field. A class with no entry yields an empty
 * string, or 0 for the flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class CYOSFightingClass
{
	public FightingClass FightingClass;
	public string Name;
	public string IconPath;
	public string WeaponList;
	public string AnimationsFile;
	/// <summary>
	/// Bit field passed through unchanged; it defaults to 0 when the constructor is given no value.
	/// </summary>
	public int ClassFlags;

	public CYOSFightingClass(FightingClass fightingClass, string name, string iconPath, string weaponList, string animationsFile, int classFlags = 0)
	{
		FightingClass = fightingClass;
		Name = name;
		IconPath = iconPath;
		WeaponList = weaponList;
		AnimationsFile = animationsFile;
		ClassFlags = classFlags;
	}
}

public class CYOSFightingClassList : List<CYOSFightingClass>
{
	private const int CLASS_FLAGS_WIZARD = 1 << 6;
	private const int CLASS_FLAGS_NAGA_TASSET = 1 << 7;
	/// <summary>
	/// 127 sets the low seven bits, so the result has bits 0 to 6 and 8 to 14 set. (127 &lt;&lt; 8)
	/// is 32512, and adding 127 gives 32639.
	/// </summary>
	private const int CLASS_FLAGS_LEGS = (127 << 8) | 127;
	
	/// <summary>
	/// The order of these calls sets the list order, which the random pick and the first-match
	/// lookups index into. Blades gets CLASS_FLAGS_NAGA_TASSET, which is 128, and every other entry
	/// gets CLASS_FLAGS_LEGS.
	/// </summary>
	public CYOSFightingClassList()
	{
		AddFightingClass(FightingClass.Archer, "ARCHER", "Icons/FightingClass/ClassIcon_Archer", "CYOS_Weapons_Archer", "archer@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Bazooka, "BAZOOKA", "Icons/FightingClass/ClassIcon_Bazooka", "CYOS_Weapons_Bazooker", "bazooka@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Blades, "BLADES", "Icons/FightingClass/ClassIcon_Blades", "CYOS_Weapons_Djinni", "blades@animations", CLASS_FLAGS_NAGA_TASSET);
		AddFightingClass(FightingClass.Club, "CLUB", "Icons/FightingClass/ClassIcon_Club", "CYOS_Weapons_Barbarian", "club@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Doubler, "DOUBLER", "Icons/FightingClass/ClassIcon_Doubler", "CYOS_Weapons_Dervish", "doubler@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Fist, "FIST", "Icons/FightingClass/ClassIcon_Fist", "CYOS_Weapons_Brawler", "fists@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Mage, "MAGE", "Icons/FightingClass/ClassIcon_Mage", "CYOS_Weapons_Wizard", "shaman@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Pistol, "PISTOL", "Icons/FightingClass/ClassIcon_Pistol", "CYOS_Weapons_Gunslinger", "pistols@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Sword, "SWORD", "Icons/FightingClass/ClassIcon_Sword", "CYOS_Weapons_Knight", "sword@animations", CLASS_FLAGS_LEGS);
		AddFightingClass(FightingClass.Thrown, "THROWN", "Icons/FightingClass/ClassIcon_Thrown", "CYOS_Weapons_Ninja", "ninja@animations", CLASS_FLAGS_LEGS);
	}

	/// <summary>
	/// Appends without checking for an existing entry of the same class. A repeated class would
	/// never be returned by the getters below, since they stop at the first match.
	/// </summary>
	public void AddFightingClass(FightingClass fightingClass, string name, string iconPath, string weaponList, string animationsFile, int classFlags)
	{
		Add(new CYOSFightingClass(fightingClass, name, iconPath, weaponList, animationsFile, classFlags));
	}

	public string GetFightingClassName(FightingClass fightingClass)
	{
		string returnString = string.Empty;
		
		foreach (CYOSFightingClass theClass in this)
		{
			if (theClass.FightingClass == fightingClass)
			{
				returnString = theClass.Name;
				break;
			}
		}

		return returnString;
	}

	public string GetFightingClassIconPath(FightingClass fightingClass)
	{
		string returnString = string.Empty;
		
		foreach (CYOSFightingClass theClass in this)
		{
			if (theClass.FightingClass == fightingClass)
			{
				returnString = theClass.IconPath;
				break;
			}
		}
		
		return returnString;
	}
	
	public string GetFightingClassWeaponList(FightingClass fightingClass)
	{
		string returnString = string.Empty;
		
		foreach (CYOSFightingClass theClass in this)
		{
			if (theClass.FightingClass == fightingClass)
			{
				returnString = theClass.WeaponList;
				break;
			}
		}
		
		return returnString;
	}		
	
	public string GetFightingClassAnimationsFile(FightingClass fightingClass)
	{
		string returnString = string.Empty;
		
		foreach (CYOSFightingClass theClass in this)
		{
			if (theClass.FightingClass == fightingClass)
			{
				returnString = theClass.AnimationsFile;
				break;
			}
		}
		
		return returnString;
	}

	/// <summary>
	/// Returns 0 both for a class listed with no flags and for a class not listed, so the result
	/// can't tell the two apart.
	/// </summary>
	public int GetFightingClassFlags(FightingClass fightingClass)
	{
		int returnInt = 0;
		
		foreach (CYOSFightingClass theClass in this)
		{
			if (theClass.FightingClass == fightingClass)
			{
				returnInt = theClass.ClassFlags;
				break;
			}
		}
		
		return returnInt;
	}	

	/// <summary>
	/// The int overload of Random.Range excludes Count, so each entry is picked with equal chance.
	/// </summary>
	public FightingClass GetRandomFightingClass()
	{
		return this[Random.Range(0, Count)].FightingClass;
	}
}
