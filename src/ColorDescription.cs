/*
 * Pairs a colour description with 0–255 RGBA channel values and converts them to a Unity Color on
 * request.
 */
using UnityEngine;

public class ColorDescription {

	public ColorDescription() {
		Description = string.Empty;
		ColorInts = new ColorInts();
	}

	public ColorDescription(int red, int green, int blue, int alpha, string description) {
		Description = description;
		ColorInts = new ColorInts(red, green, blue, alpha);
	}

	public string Description { get; set;}

	public ColorInts   ColorInts;
	public int         ColorId;

	public Color GetColor() {
		return ColorInts.GetColor();
	}

}
