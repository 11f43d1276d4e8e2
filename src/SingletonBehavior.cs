/*
 * A generic base that gives each MonoBehaviour subclass T one shared static instance, found in the
 * scene rather than created. Both Instance and Awake go through InitInstance, which looks up a T
 * with FindObjectOfType and runs its InitializeInternal once, guarded by a per-object flag.
 * Subclasses put their setup in InitializeInternal. When no T is found, the lookup returns null
 * and logs an error unless the application is quitting.
 */
using UnityEngine;

/// <summary>
/// Base class for Singleton MonoBehaviour classes
/// </summary>
/// <typeparam name="T">The type of Singleton</typeparam>
/// <remarks>
/// Usage:
/// public class InputManager : SingletonBehavior&lt;InputManager&gt;
/// {
/// }
/// </remarks>
[DisallowMultipleComponent]
public abstract class SingletonBehavior<T> : MonoBehaviour where T : SingletonBehavior<T>
{
	static T instance;

	static bool appQuit = false;

	bool initialized = false;

	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}

			instance = InitInstance();
			return instance;
		}
	}

	protected static T InitInstance()
	{
		if (instance != null)
		{
			return instance;
		}

		// FindObjectOfType returns only active objects, so an inactive singleton is reported as
		// missing.
		T obj = (T)Object.FindObjectOfType(typeof(T));
		if (!obj)
		{
			if (appQuit == false)
			{
				Debug.LogError("Unable to find singleton.  It has probably been destroyed already:  " + typeof(T));
			}

			return null;
		}

		obj.Initialize();
		return obj;
	}

	protected void Initialize()
	{
		if (initialized == false)
		{
			initialized = true;
			InitializeInternal();
		}
	}

	/// <summary>
	/// Used instead of Awake()
	/// </summary>
	protected virtual void InitializeInternal()
	{
	}

	/// <summary>
	/// Awake is called before Start()
	/// </summary>
	protected virtual void Awake()
	{
		if (instance == null)
		{
			InitInstance();
		}
	}

	/// <summary>
	/// When Unity quits, it destroys objects in a random order.
	/// This flag keeps a lookup made after that from logging an error.
	/// </summary>
	protected virtual void OnApplicationQuit()
	{
		appQuit = true;
	}
}
