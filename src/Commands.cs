/*
 * Root object of the JSON file, wrapping the command list so JsonUtility can read it.
 * FindCommandById returns the first command with an equal ID, or null if none has it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// Set [System.Serializable] to get around the DotNet serialization bug in Unity...
// e.g. You can't directly serialize an array as the root json object in Unity

// we can however, serialize a class with a list object.

[Serializable]
public class Commands
{
	// This is a list of commands that get loaded in, e.g. from a JSON object.
	public List<Command> CommandsList;

	public Commands()
	{

	}

	public Command FindCommandById (string ID)
	{
		for (int i = 0; i < CommandsList.Count; i++)
		{
			if (CommandsList[i].ID == ID)
			{
				return CommandsList[i];
			}
		}

		return null;
	}
}
