/*
 * Connects the cloud save system to a Java bridge class whose name is the app's bundle identifier
 * followed by ".AndroidCloudBridge". Initialization attaches the bridge, then a coroutine polls
 * the bridge's isReady flag every frame before asking its instance to initialize the cloud. Save
 * and load call methods on that same instance. A failed lookup or call sets the inherited m_state
 * to Unavailable instead of throwing.
 */
using System;
using System.Collections;
using UnityEngine;

public class AndroidCloudCore : BaseCloudCore
{
    public AndroidCloudCore()
    {
    }

	public override void InitializeBridge()
	{
        // The coroutine is hosted by the CloudBridge singleton, so it runs only while that object
        // can run coroutines.
        CloudBridge.Instance.StartCoroutine(InitializeBridgeAsync());
	}

    private IEnumerator InitializeBridgeAsync()
    {
        Debug.Log("Attach fragment");

        AndroidJavaClass cloudBridgeClass = null;
        try
        {
            cloudBridgeClass = new AndroidJavaClass(Application.bundleIdentifier + ".AndroidCloudBridge");
        }
        catch
        {
            Debug.Log("AndroidCloudCore failed InitializeBridgeAsync.  Please build from Android Studio project to use Android cloud services.");
            m_state = CloudConnectionState.Unavailable;
            yield break;
        }
        
        // AttachFragment must run before isReady is polled below; the loop then waits one frame
        // per check with no time limit.
        cloudBridgeClass.CallStatic("AttachFragment");
        Debug.Log("Done Attach fragment");

        // Wait while cloudActivity singleton is not ready.
        while (!cloudBridgeClass.GetStatic<bool>("isReady"))
        {
            Debug.Log("Awaiting cloud activity ready");
            yield return null;
        }
        Debug.Log("cloud activity ready");
        AndroidJavaObject cloudActivity = cloudBridgeClass.GetStatic<AndroidJavaObject>("instance");

        // Cloud activity marked as Ready.
        cloudActivity.Call("InitializeCloud");
    }

    public override void SaveToCloud(CloudOperation op)
    {
        // Arguments follow the Java method's order: the file name as a Java string, then the data
        // as a Java byte array.
        IntPtr javaByteArray = AndroidJNIHelper.ConvertToJNIArray(op.Data);
        jvalue[] args = new jvalue[2];
        args[0].l = AndroidJNI.NewStringUTF(op.FileName);
        args[1].l = javaByteArray;

        try
        {
            var jc = new AndroidJavaClass(Application.bundleIdentifier + ".AndroidCloudBridge");
            var obj = jc.GetStatic<AndroidJavaObject>("instance");
            // The method is looked up by name only, on the class of the bridge instance.
            var methodID = AndroidJNIHelper.GetMethodID(obj.GetRawClass(), "SaveDataThroughAndroidBridge");
            Debug.Log("Converted method id");
            AndroidJNI.CallVoidMethod(obj.GetRawObject(), methodID, args);
        }
        catch
        {
            m_state = CloudConnectionState.Unavailable;
            Debug.Log("AndroidCloudCore failed SaveToCloud.  Please build from Android Studio project to use Android cloud services.");
        }
        finally
        {
            AndroidJNI.DeleteLocalRef(args[0].l);
            AndroidJNI.DeleteLocalRef(javaByteArray);
        }
    }

    public override void LoadFromCloud(CloudOperation op)
    {
        try
        {
            var jc = new AndroidJavaClass(Application.bundleIdentifier + ".AndroidCloudBridge");
            var obj = jc.GetStatic<AndroidJavaObject>("instance");
            // Only the request is sent here; this method gets no data back.
            obj.Call("LoadDataThroughAndroidBridge", op.FileName);
        }
        catch
        {
            m_state = CloudConnectionState.Unavailable;
            Debug.Log("AndroidCloudCore failed LoadFromCloud.  Please build from Android Studio project to use Android cloud services.");
        }
    }

	public override void DeleteFromCloud(CloudOperation op)
	{
        throw new System.NotImplementedException("Android Delete not ready");
    }
}
