/*
 * Yields null frameCount times, so yielding it waits that many frames.
 */
using System.Collections;
using UnityEngine;

public static class WaitFor
{
	public static IEnumerator Frames(int frameCount)
	{
		while (frameCount > 0)
		{
			frameCount--;
			yield return null;
		}
	}
}
