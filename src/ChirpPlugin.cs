/*
 * Connects Unity to a Java plugin class named after the app's bundle identifier. Outgoing calls go
 * through AndroidJavaClass and the Java static Instance object. The Java side replies with
 * messages that arrive by name on the methods ending in _CALLBACK, and each of those invokes a
 * delegate stored earlier. The expected order is Init, then wait for the initialized callback,
 * then StartListening, then receive bytes through the completion callback, then StopListening when
 * done.
 */
using System;
using UnityEngine;

/// <summary>
/// Handles the Chirp communication, streaming a payload of data from an audio source to a device.
/// </summary>
public class ChirpPlugin : MonoBehaviour
{
	public delegate void ChirpCompletionCallback(byte[] data);
	public delegate void ChirpErrorCallback(String message);
	public delegate void ChirpInitializedCallback();
	public delegate void ChirpReceivingCallback();

	private ChirpCompletionCallback m_OnCompletion;
	private ChirpReceivingCallback m_OnReceiving;
	private ChirpInitializedCallback m_OnInitComplete;
	private ChirpErrorCallback m_OnError;
	/// <summary>
	/// Null until Init runs; m_Instance, StartListening and StopListening all depend on it.
	/// </summary>
	private AndroidJavaClass m_Class;

	private AndroidJavaObject m_Instance
	{
		get
		{
			// Looked up from the Java static field on every access instead of being cached.
			return m_Class.GetStatic<AndroidJavaObject>("Instance");
		}
	}

	/// <summary>
	/// <para>Initializes all the Chirp plugin dependencies, establishes all the JNI bridge functionality, and allocates all the memory
	/// required for either receiving or sending. Once complete, the callback will be called, indicating that the calling Unity
	/// thread can continue and start listening or sending. This callback is performed asynchronously and may take some time to complete.</para>
	/// 
	/// <para>A callback is required here, otherwise you may start calling StartListening before the plugin has been initialized, which
	/// will result in an error.</para>
	/// </summary>
	/// <param name="onInit">On init.</param>
	/// <param name="onError">On error.</param>
	public void Init(ChirpInitializedCallback onInit, ChirpErrorCallback onError)
	{
		m_OnInitComplete = onInit;
		m_OnError = onError;

		// The Java class must sit in the package whose name equals the bundle identifier, or no
		// class is found.
		m_Class = new AndroidJavaClass(Application.bundleIdentifier + ".ChirpPlugin");
		m_Class.CallStatic("Instantiate");
	}

	/// <summary>
	/// Starts listening for a data chirp. There are two required callbacks. The first, OnCompletion, will be called once we have received and successfully
	/// decoded a payload. The second, OnReceiving, will be called once we have started receiving data.
	/// 
	/// You shouldn't call this if nothing has called the Init function as the initialization may not have completed yet and Android may not have the
	/// required permissions yet.
	/// </summary>
	/// <param name="onCompletion">On completion.</param>
	/// <param name="onReceiving">On receiving.</param>
	public void StartListening(ChirpCompletionCallback onCompletion, ChirpReceivingCallback onReceiving)
	{
		// Stored before Listen so the delegates are in place when the receiving and completion
		// messages arrive.
		m_OnCompletion = onCompletion;
		m_OnReceiving = onReceiving;

		m_Instance.Call("Listen");
	}

	/// <summary>
	/// Stops listening for a data chirp. This will stop the plugin from listening, freeing up memory, CPU resources and battery life.
	/// </summary>
	public void StopListening()
	{
		m_Instance.Call("StopListening");
	}

	/// <summary>
	/// Called when the JNI code has finished receiving and decoding a Chirp. This message is then relayed to Unity using an undocumented
	/// 'SendMessage' meta-function. Do not call this.
	/// </summary>
	/// <param name="message">The decoded byte array, converted to a string. Needs to be split and converted into a byte array in this function.</param>
	public void ChirpCompletion_CALLBACK(String message)
	{
		// The payload arrives as decimal byte values joined by underscores, so 12_0_255 becomes
		// {12, 0, 255}; an empty message splits into one empty piece, and Int32.Parse throws on
		// it.
		String[] split = message.Split("_".ToCharArray());
		Byte[] data = new Byte[split.Length];
		for (int i = 0; i < split.Length; i++)
		{
			data[i] = (Byte)Int32.Parse(split[i]);
		}
		// Needs StartListening to have set this delegate; otherwise this call throws a
		// NullReferenceException.
		m_OnCompletion(data);
	}

	/// <summary>
	/// Called when the JNI code has finished initializing. This message is then relayed to Unity using an undocumented
	/// 'SendMessage' meta-function. Do not call this.
	/// </summary>
	/// <param name="message">The message.</param>
	public void ChirpInitialized_CALLBACK(String message)
	{
		// The message text is ignored; only the signal matters.
		m_OnInitComplete();
	}

	/// <summary>
	/// Called when the JNI code has started receiving a data chirp. This message is then relayed to Unity using an undocumented
	/// 'SendMessage' meta-function. Do not call this.
	/// </summary>
	public void ChirpReceiving_CALLBACK(String message)
	{
		m_OnReceiving();
	}

	/// <summary>
	/// Called when the JNI code raises an error. This message is then relayed to Unity using an undocumented
	/// 'SendMessage' meta-function. Do not call this.
	/// </summary>
	/// <param name="message">The error message.</param>
	public void ChirpError_CALLBACK(String message)
	{
		// Logged before forwarding, so the error is recorded even if the handler throws.
		Debug.LogError(message);
		m_OnError(message);
	}
}
