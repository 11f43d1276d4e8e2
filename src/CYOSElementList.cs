/*
 * Holds a fixed table of ten element entries and answers lookups against it. Each entry pairs an
 * ElementClass with a display name and a Resources icon path. The name and icon getters share one
 * linear search and return an empty string when no entry matches, so callers get "" and not null.
 */
using System.Collections.Generic;
using UnityEngine;

public class CYOSElementList : List<CYOSElement>
{
	public CYOSElementList()
	{
		AddElement(ElementClass.Air, "AIR", "Icons/Elements/ElementIcon_Air");
		AddElement(ElementClass.Dark, "DARK", "Icons/Elements/ElementIcon_Dark");
		AddElement(ElementClass.Earth, "EARTH", "Icons/Elements/ElementIcon_Earth");
		AddElement(ElementClass.Fire, "FIRE", "Icons/Elements/ElementIcon_Fire");
		AddElement(ElementClass.Life, "LIFE", "Icons/Elements/ElementIcon_Life");
		AddElement(ElementClass.Light, "LIGHT", "Icons/Elements/ElementIcon_Light");
		AddElement(ElementClass.Magic, "MAGIC", "Icons/Elements/ElementIcon_Magic");
		AddElement(ElementClass.Tech, "TECH", "Icons/Elements/ElementIcon_Tech");
		AddElement(ElementClass.Undead, "UNDEAD", "Icons/Elements/ElementIcon_Undead");
		AddElement(ElementClass.Water, "WATER", "Icons/Elements/ElementIcon_Water");
	}

	public void AddElement(ElementClass elementClass, string name, string iconPath)
	{
		Add(new CYOSElement(elementClass, name, iconPath));
	}

	public string GetElementName(ElementClass elementClass)
	{
		string returnString = string.Empty;

		CYOSElement element = findElement(elementClass);

		if (element != null)
		{
			returnString = element.Name;
		}

		return returnString;
	}

	/// <summary>
	/// Scans in insertion order and returns the first match, or null when there is none. If an
	/// element were added twice, only the earliest entry would ever be found.
	/// </summary>
	private CYOSElement findElement(ElementClass elementClass)
	{
		CYOSElement returnElement = null;

		foreach (CYOSElement theElement in this)
		{
			if (theElement.Element == elementClass)
			{
				returnElement = theElement;
				break;
			}
		}

		return returnElement;
	}

	public string GetElementIconPath(ElementClass elementClass)
	{
		string returnString = string.Empty;

		CYOSElement element = findElement(elementClass);

		if (element != null)
		{
			returnString = element.IconPath;
		}

		return returnString;
	}
	
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the result is any index from 0
	/// to Count-1, each equally likely.
	/// </summary>
	public ElementClass GetRandomElement()
	{
		return this[Random.Range(0, Count)].Element;
	}
}
