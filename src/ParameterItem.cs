/*
 * Turns a command's parameter entries into an argument array for reflection, converting each entry
 * by its type name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ParameterItem
{
	public string Name;
	public string TypeName;
	public string Value;
	public object ValueObj;

	public ParameterItem()
	{

	}

	// Builds the argument list for a method call from the configured parameters.
	public static object[] GetParams(ParameterItem[] parameters, Commands commands)
	{
		List<object> result = new List<object>();
		for (int i = 0; i < parameters.Length; i++)
		{
			// Type names are compared without regard to case. A missing name or "string" passes
			// Value as is. "commandresult" treats Value as a command ID and passes that command's
			// ReturnValue. "float" parses Value, and any other name passes ValueObj.
			if (parameters[i].TypeName == null || parameters[i].TypeName.ToLower() == "string")
			{
				result.Add(parameters[i].Value);
			}
			else if (parameters[i].TypeName.ToLower() == "commandresult")
			{
				if (string.IsNullOrEmpty(parameters[i].Value))
				{
					Debug.LogError("You must supply an ID in the Value parameter if you use commandResult type. See docs for details.");
					// An empty ID stops early and returns only the arguments built so far.
					return result.ToArray();
				}

				bool found = false;
				for (int j = 0; j < commands.CommandsList.Count; j++)
				{
					if (commands.CommandsList[j].ID == parameters[i].Value)
					{
						found = true;
						result.Add(commands.CommandsList[j].ReturnValue);
						break;
					}
				}

				// An unknown ID is only logged and adds no argument, so the arguments after it
				// shift one place left.
				if (!found)
				{
					Debug.LogError("You specified commandResult but the previous command ID was not found. Please check your configuration and specify a valid ID.");
				}
			}
			else if (parameters[i].TypeName.ToLower() == "float")
			{
				// The configured values are written with a dot, whatever the device's locale.
				result.Add(float.Parse(parameters[i].Value, System.Globalization.CultureInfo.InvariantCulture));
			}
			else
			{
				result.Add(parameters[i].ValueObj);
			}
		}

		return result.ToArray();
	}
}
