/*
 * Hands a character image and a caption to the ShareImageWithContent method of the current Android
 * activity through JNI, and reports the outcome back as an event. Both overloads get the image
 * bytes, either by JPEG-encoding a texture or by reading a file as it is. They copy those bytes
 * into a Java byte array, create a Java string for the text and call the method by name.
 * OnShareCompleted turns a result string into a bool and raises OnShared.
 */
using System;
using System.IO;
using UnityEngine;

public class SharingBridge : SingletonBehavior<SharingBridge>
{
    /// <summary>
    /// Starts with an empty handler, so OnShared can be raised even when nothing has subscribed.
    /// </summary>
    public event Action<bool> OnShared = ((bool success) => { }) ;

    // Pass image as texture
    public void ShareWithImageAndText(Texture2D image ,string text)
    {
        byte[] p_image = image.EncodeToJPG();
        Debug.Log("In unity share image size: " + p_image.Length);

        IntPtr imgArray = AndroidJNIHelper.ConvertToJNIArray(p_image);
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jvalue[] args = new jvalue[2];
        args[0].l = imgArray;
        args[1].l = AndroidJNI.NewStringUTF(text);

        IntPtr methodID = AndroidJNIHelper.GetMethodID(ajo.GetRawClass(), "ShareImageWithContent");
        Debug.Log("Converted method id");
        AndroidJNI.CallVoidMethod(ajo.GetRawObject(), methodID, args);
    }

    // pass image as filename
    public void ShareWithImageAndText(string fileName, string text)
    {
        // The file's bytes are passed on unchanged, whatever image format the file holds.
        byte[] p_image = File.ReadAllBytes(fileName);
        Debug.Log("In unity share image size: " + p_image.Length);

        IntPtr imgArray = AndroidJNIHelper.ConvertToJNIArray(p_image);
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jvalue[] args = new jvalue[2];
        args[0].l = imgArray;
        args[1].l = AndroidJNI.NewStringUTF(text);

        IntPtr methodID = AndroidJNIHelper.GetMethodID(ajo.GetRawClass(), "ShareImageWithContent");
        Debug.Log("Converted method id");
        AndroidJNI.CallVoidMethod(ajo.GetRawObject(), methodID, args);
    }

    public void OnShareCompleted(string message)
	{
		bool result;

		// bool.TryParse ignores case, so "True" and "true" both count as success; any other text,
		// or null, reports false.
		if (!bool.TryParse(message, out result))
		{
			result = false;
		}

		OnShared(result);
	}
}
