/*
 * A named theme stored as a list of ColorInts with an element tag, read back as Unity colours by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft;

public class ColorTheme {

	private static int COLOR_DEPTH = 255;

	public List<ColorInts> Colors;

	public string Description { get; set;}

	public string Element { get; set;}

	public ColorTheme(string description) {
		Description = description;
		Element = string.Empty;
		Colors = new List<ColorInts>();
	}

	public ColorTheme() : this(string.Empty) {
	}

	/// <summary>
	/// Converts the stored 0–255 values back to 0–1 floats on each read.
	/// </summary>
	public Color this[int key] {
		get {
			return Colors[key].GetColor();
		}
	}

	public void AddColor(int red, int green, int blue, int alpha) {
		Colors.Add(new ColorInts(red, green, blue, alpha));
	}

	/// <summary>
	/// Scaling by 255 truncates. For example, 0.5 becomes 127, which reads back as about 0.498.
	/// </summary>
	public void AddColor(Color color) {
		AddColor((int) (COLOR_DEPTH * color.r), (int) (COLOR_DEPTH * color.g), (int) (COLOR_DEPTH * color.b), (int) (COLOR_DEPTH * color.a));
	}

}
