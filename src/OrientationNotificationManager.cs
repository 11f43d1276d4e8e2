/*
 * Polls the screen size on a coroutine, started in Start, every CheckDelay seconds and raises
 * events when the size changes. On a change it first raises OrientationChange, then stores the new
 * size and raises ResolutionChange with it. ForceOrientationChangeEvent raises OrientationChange
 * directly and leaves the stored size alone. OnDestroy clears isAlive so the polling loop ends at
 * its next check.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Notification manager that sends Callback events for when the device screen is resized. 
/// A typical cause of this is the device being rotated. 
/// </summary>
public class OrientationNotificationManager : SingletonBehavior<OrientationNotificationManager>
{

	private Vector2 resolution;
	private bool isAlive = true;

	public float CheckDelay = 0.5f;

	public event Action<Vector2> ResolutionChange;
	public event Action<DeviceOrientation> OrientationChange;

	void Start()
	{
		StartCoroutine(CheckForChange());
	}

	public void ForceOrientationChangeEvent(DeviceOrientation orientation)
	{
		if (OrientationChange != null)
		{
			OrientationChange(orientation);
		}
	}
	IEnumerator CheckForChange()
	{
		resolution = new Vector2(Screen.width, Screen.height);
		while (isAlive)
		{
			// Check for a Resolution Change
			if (resolution.x != Screen.width || resolution.y != Screen.height)
			{
				if (OrientationChange != null)
				{
					// The orientation is inferred from the aspect alone: a wider-than-tall screen
					// reports LandscapeLeft, and a square or taller one reports Portrait.
					if (Screen.width > Screen.height)
					{
						OrientationChange(DeviceOrientation.LandscapeLeft);
					}
					else
					{
						OrientationChange(DeviceOrientation.Portrait);
					}
				}

				resolution = new Vector2(Screen.width, Screen.height);
				if (ResolutionChange != null)
				{
					ResolutionChange(resolution);
				}
			}

			yield return new WaitForSeconds(CheckDelay);
		}
	}

	void OnDestroy()
	{
		isAlive = false;
	}
}
