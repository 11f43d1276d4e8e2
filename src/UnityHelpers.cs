/*
 * Static helpers for coroutines, tweens, scene UI and lookups. Methods that return IEnumerator
 * must be started by the caller with StartCoroutine. The void Invoke methods and EndOfFrameLoop
 * start their coroutine on the nested CoroutineStarterSingleton, which is created on first use and
 * kept across scene loads. InvokeAfter with a timeout pairs a delayed call with a waiting
 * coroutine; the two share flags so that only the first outcome reaches onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug; // because Diagnostics has a logging object too

public class UnityHelpers : MonoBehaviour
{
	#region Move from -> to

	/// <summary>
	/// Move an objects local position from-to. Use for UI elements and children of controller/canvas/etc
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="start"></param>
	/// <param name="end"></param>
	/// <param name="time"></param>
	/// <param name="onComplete"></param>
	/// <returns></returns>
	public static IEnumerator MoveLocalPosition(GameObject obj, Vector3 start, Vector3 end, AnimationCurve ac, float time, UnityAction onComplete = null)
	{
		float timer = 0;
		// Stops early if obj is destroyed, and onComplete still runs in that case. The curve maps
		// the normalized time timer/time to the lerp factor, so curve values above 1 overshoot
		// end.
		while (obj != null && timer <= time)
		{
			obj.transform.localPosition = Vector3.Lerp(start, end, ac.Evaluate(timer / time));
			timer += Time.deltaTime;
			yield return null;
		}

		if (onComplete != null)
			onComplete.Invoke();
	}
	/// <summary>
	/// A per-axis box. Clamp writes the clamped components back into the caller's variable through
	/// ref and also returns them.
	/// </summary>
	public class Vector3Range
	{
		/// <summary>
		/// The minimum.
		/// </summary>
		public Vector3 Min;

		/// <summary>
		/// The max.
		/// </summary>
		public Vector3 Max;

		/// <summary>
		/// Return a value clamped within the range.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public Vector3 Clamp(ref Vector3 value)
		{
			// Example: with Min (0,0,1) and Max (1,1,5), the value (1.2, 0.5, 7) becomes (1, 0.5,
			// 5).
			value.x = Mathf.Clamp(value.x, Min.x, Max.x);
			value.y = Mathf.Clamp(value.y, Min.y, Max.y);
			value.z = Mathf.Clamp(value.z, Min.z, Max.z);

			return value;
		}
	}
	#endregion

	#region Timer

	/// <summary>
	/// Invokes the action every interval seconds.
	/// </summary>
	/// <param name="interval"></param>
	/// <param name="onTick"></param>
	/// <returns></returns>
	public static IEnumerator Timer(float interval, Action onTick)
	{
		float elapsedTime = 0;
		float nextInterval = interval;

		while (true)
		{
			elapsedTime += Time.deltaTime;
			// The first tick comes once more than interval seconds have passed. Each later tick is
			// scheduled interval after the moment the previous one fired, so lateness is not
			// caught up. Example: interval 1 with 0.4 s frames ticks at 1.2 and 2.4. It runs until
			// the caller stops the coroutine.
			if (elapsedTime > nextInterval)
			{
				nextInterval = elapsedTime + interval;
				onTick();
			}
			yield return null;
		}
	}
	#endregion

	#region Invoke After Frame

	/// <summary>
	/// Invoke the action once and then wait for the end of the frame
	/// </summary>
	/// <param name="update"></param>
	public static void EndOfFrameLoop(Action update)
	{
		// update runs once, synchronously, as StartCoroutine advances to the first yield; the
		// coroutine then waits for the end of the frame and finishes.
		CoroutineStarterSingleton.Instance.StartCoroutine(endOfFrameLoop(update));
	}

	public static IEnumerator endOfFrameLoop(Action update)
	{
		update();
		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region moving around
	/// <summary>
	/// Same as the curve overload above, but the lerp factor is the raw timer/time.
	/// </summary>
	public static IEnumerator MoveLocalPosition(GameObject obj, Vector3 start, Vector3 end, float time, UnityAction onComplete = null)
	{
		float timer = 0;
		while (obj != null && timer <= time)
		{
			obj.transform.localPosition = Vector3.Lerp(start, end, timer / time);
			timer += Time.deltaTime;
			yield return null;
		}

		if (onComplete != null)
			onComplete.Invoke();
	}

	/// <summary>
	/// Works in world space and has no completion callback; it stops silently if obj is destroyed.
	/// </summary>
	public static IEnumerator Move(GameObject obj, Vector3 start, Vector3 end, AnimationCurve ac, float time)
	{
		float timer = 0;
		while (obj != null && timer <= time)
		{
			obj.transform.position = Vector3.Lerp(start, end, ac.Evaluate(timer / time));
			timer += Time.deltaTime;
			yield return null;
		}
	}
	#endregion

	#region CoroutineStarter Singleton
	public class CoroutineStarterSingleton : MonoBehaviour
	{
		static CoroutineStarterSingleton instance;
		public static CoroutineStarterSingleton Instance
		{
			get
			{
				if (instance == null)
				{
					// The host object is created on first access, and DontDestroyOnLoad keeps it,
					// along with any coroutines running on it, alive across scene loads.
					instance = new GameObject("CoroutineStarterSingleton").AddComponent<CoroutineStarterSingleton>();
					DontDestroyOnLoad(instance);
				}
				return instance;
			}
		}
	}
	#endregion

	#region coroutines
	/// <summary>
	/// Invokes the next after the end of frame
	/// </summary>
	/// <param name="action"></param>
	public static void InvokeNextFrame(UnityAction action)
	{
		// The action runs at the end of the frame in which this is called, after rendering.
		CoroutineStarterSingleton.Instance.StartCoroutine(InvokeNext(action));
	}

	/// <summary>
	/// Invokes the action in N seconds
	/// </summary>
	/// <param name="seconds"></param>
	/// <param name="action"></param>
	/// <returns></returns>
	public static void InvokeAfterTime(float seconds, UnityAction action)
	{
		CoroutineStarterSingleton.Instance.StartCoroutine(InvokeInSeconds(action, seconds));
	}

	static IEnumerator invokeAfterFrames(int frames, UnityAction action)
	{
		int frame = 0;
		// With frames 0 or less, the action runs as soon as the coroutine starts; with 2, it runs
		// on the second frame after the call.
		while (frame < frames)
		{
			frame++;
			yield return null;
		}

		action();
	}

	/// <summary>
	/// Invokes the action after N frames
	/// </summary>
	/// <param name="frames"></param>
	/// <param name="action"></param>
	public static void InvokeAfterFrames(int frames, UnityAction action)
	{
		CoroutineStarterSingleton.Instance.StartCoroutine(invokeAfterFrames(frames, action));
	}

	/// <summary>
	/// Invoks the next.
	/// </summary>
	/// <returns></returns>
	/// <param name="action"></param>
	static IEnumerator InvokeNext(UnityAction action)
	{
		yield return new WaitForEndOfFrame();
		action();
	}

	/// <summary>
	/// Invokes the in seconds.
	/// </summary>
	/// <returns></returns>
	/// <param name="action">Action.</param>
	/// <param name="seconds">Seconds.</param>
	static IEnumerator InvokeInSeconds(UnityAction action, float seconds)
	{
		// WaitForSeconds follows Time.timeScale, so a timeScale of 0 holds the action back.
		yield return new WaitForSeconds(seconds);
		action();
	}

	/// <summary>
	/// Invokes an action after a test succeeds
	/// </summary>
	/// <param name="test"></param>
	/// <param name="onComplete"></param>
	/// <returns></returns>
	public static IEnumerator InvokeAfter(Func<bool> test, Action onComplete)
	{
		yield return new WaitUntil(test);
		onComplete();
	}

	public static void InvokeAfter(Func<bool> test, float timeout, Action<bool, double> onComplete, string description = "InvokeAfter")
	{
		// The stopwatch measures real time from this call, and both outcomes report its elapsed
		// seconds.
		Stopwatch watch = Stopwatch.StartNew();
		bool timedOut = false;
		bool isComplete = false;
		UnityHelpers.InvokeAfterTime(timeout, () =>
		{
			// Coroutines run on the main thread, so these two callbacks never overlap. Whichever
			// fires first sets its flag, and the other then skips onComplete. After a timeout the
			// waiting coroutine keeps polling test until it returns true.
			if (!isComplete)
			{
				Debug.LogError("We timed out waiting for " + description);
				timedOut = true;
				onComplete(false, watch.Elapsed.TotalSeconds);
			}
		});

		CoroutineStarterSingleton.Instance.StartCoroutine(InvokeAfter(test, () =>
		{
			if (!timedOut)
			{
				isComplete = true;
				onComplete(true, watch.Elapsed.TotalSeconds);
			}
		}));
	}

	#endregion

	#region animations
	public static void FadeAllImagesInScene(float seconds)
	{
		// Covers only the root objects of the active scene, not other loaded scenes.
		GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
		foreach (var root in roots)
			FadeAllImagesInScene(seconds, root);
	}

	public static void FadeAllImagesInScene(float seconds, GameObject root)
	{
		// Without the includeInactive argument, images on inactive objects are skipped.
		Component[] images = root.GetComponentsInChildren(typeof(Image));
		Image img;
		foreach (Component c in images)
		{
			img = (Image)c;
			// Each image is made fully transparent at once and then faded back to full alpha over
			// seconds, following timeScale.
			img.canvasRenderer.SetAlpha(0);
			img.CrossFadeAlpha(1, seconds, false);
		}
	}

	/// <summary>
	/// Invoke an action from 0 to 1 for duration in seconds.
	/// </summary>
	/// <param name="duration"></param>
	/// <param name="onTick"></param>
	/// <returns></returns>
	public static IEnumerator InvokeActionForDuration(float duration, UnityAction<float> onTick)
	{
		float start = Time.time;
		float elapsed = 0;
		// A duration of 0 or less runs no tick. The first tick passes 0, since it runs in the
		// frame that set start. Clamping makes the last tick pass exactly 1, after which the loop
		// ends.
		while (elapsed < duration)
		{
			elapsed = Time.time - start;
			float normalizedTime = Mathf.Clamp((elapsed / duration), 0.0f, 1.0f);
			onTick(normalizedTime);
			yield return new WaitForEndOfFrame();
		}
	}
	#endregion
	#region core

	/// <summary>
	/// Attempts to convert to an enum
	/// </summary>
	/// <typeparam name="TEnum"></typeparam>
	/// <param name="strEnumValue"></param>
	/// <param name="defaultValue"></param>
	/// <returns></returns>
	public static TEnum ToEnum<TEnum>(string strEnumValue, TEnum defaultValue)
	{
		// IsDefined matches member names case-sensitively. For example, ToEnum("Mage",
		// FightingClass.Sword) gives Mage, while "mage" or "7" gives Sword.
		if (!Enum.IsDefined(typeof(TEnum), strEnumValue))
			return defaultValue;

		return (TEnum)Enum.Parse(typeof(TEnum), strEnumValue);
	}

	/// <summary>
	/// find a child with a given name
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	public static GameObject Find(GameObject parent, string name)
	{
		try
		{
			if (parent == null)
			{
				Debug.LogError("Parent is null we can't find anything.");
				return null;
			}

			// Get transform finds everything incl this game object
			Transform[] children = parent.transform.GetComponentsInChildren<Transform>(true);
			// The search includes parent itself and inactive descendants, and returns the first
			// match or null.
			foreach (Transform t in children)
			{
				if (t != null && t.name == name)
				{
					return t.gameObject;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		return null;
	}

	/// <summary>
	/// find a child with a given name
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	public static GameObject FindMesh(GameObject parent, string name)
	{
		try
		{
			if (parent == null)
			{
				Debug.LogError("Parent is null we can't find anything.");
				return null;
			}

			// Get transform finds everything incl this game object
			MeshRenderer[] children = parent.transform.GetComponentsInChildren<MeshRenderer>(true);
			// Only objects carrying a MeshRenderer are considered, so a same-named object without
			// one is skipped.
			foreach (MeshRenderer t in children)
			{
				if (t != null && t.name == name)
				{
					return t.gameObject;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		return null;
	}


	/// <summary>
	/// Reads a JSON file form resources as T
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="fileName">Resource folder path to file</param>
	/// <returns></returns>
	public static T ReadJSONFile<T>(string fileName)
	{
		try
		{
			// A missing resource makes Resources.Load return null, so ToString throws. That and
			// any JSON error are logged, and default(T) is returned.
			string data = Resources.Load(fileName).ToString();

			T json = JsonConvert.DeserializeObject<T>(data);
			return json;
		}
		catch (Exception e)
		{
			Debug.LogError("Exception: " + e.ToString());
		}
		return default(T);
	}

	#endregion
}
