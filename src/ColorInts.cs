/*
 * Stores RGBA channels as 0–255 integers with public setters. The parameterless constructor gives
 * all-zero channels.
 */
using UnityEngine;

public class ColorInts {
	public ColorInts() : this(0,0,0,0) {
		
	}

	public ColorInts(int r, int g, int b, int a) {
		red = r;
		green = g;
		blue = b;
		alpha = a;
	}

	public int red  { get; set; }

	public int green  { get; set; }

	public int blue { get; set; }

	public int alpha { get; set; }

	/// <summary>
	/// Each channel is divided by 255. A default-constructed instance therefore gives transparent
	/// black.
	/// </summary>
	public Color GetColor() {
		return new Color(red/255.0f, green/255.0f, blue/255.0f, alpha/255.0f);
	}
}
