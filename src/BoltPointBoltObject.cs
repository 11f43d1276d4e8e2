/*
 * Holds bolt points as a two-level string dictionary behind a settable property that Json.NET can
 * fill.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

public class BoltPointBoltObject
{
	private Dictionary<string, Dictionary<string, string>> boltPoints;

	public Dictionary<string, Dictionary<string, string>> BoltPoints
	{
		get
		{
			return boltPoints;
		}
		set
		{
			boltPoints = value;
		}
	}
}
