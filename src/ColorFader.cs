/*
 * Blends a colour toward white by a ratio applied to each channel. The result's alpha is always 1.
 */
using UnityEngine;

public class ColorFader : MonoBehaviour {
	public static Color Fade(Color color, float ratio) {
		return new Color( 
			fadeChannel(color.r, ratio), 
			fadeChannel(color.g, ratio), 
			fadeChannel(color.b, ratio) 
		);
	}

	/// <summary>
	/// Moves the value toward 1 by the ratio. For example, 0.2 with ratio 0.5 gives 0.2 + 0.5 × 0.8
	/// = 0.6. A ratio of 0 leaves the value unchanged, and 1 gives white.
	/// </summary>
	private static float fadeChannel(float value, float ratio) {
		return value + (ratio * (1-value));
	}
}
