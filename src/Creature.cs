/*
 * Nests PartChangeScope, choosing a single part or all parts, inside the static class Creature.
 */
using UnityEngine;

public static class Creature
{
	public enum PartChangeScope
	{
		SinglePart = 0,
		AllParts = 1,
	}
}
