/*
 * A named list of powers, searched by ID.
 */
using System.Collections.Generic;

public class PowerList
{
	public string ListName;
	public List<Power> PowersList;

	public PowerList()
	{
		ListName = string.Empty;
		PowersList = new List<Power>();
	}

	/// <summary>
	/// Returns the first power with a matching ID, or null when none matches, including when the
	/// list is empty.
	/// </summary>
	public Power FindPower( int powerID )
	{
		Power thePower = null;

		foreach ( Power power in PowersList )
		{
			if ( power.ID == powerID )
			{
				thePower = power;
				break;
			}
		}

		return thePower;
	}
}
