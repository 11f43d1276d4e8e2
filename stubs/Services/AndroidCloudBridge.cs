// Stand-in for the native Android cloud-save bridge, which can't be had here: it plays the Java
// class that AndroidCloudCore reaches through the engine stand-in's Java bridge, and keeps each
// saved blob as a file in the "cloud" folder beside the persistent data folder. Its answers go to
// the CloudBridge object on the next frame, as the native side's messages to the engine do.
using System;
using System.IO;
using UnityEngine;

public class AndroidCloudBridge
{
    public static bool isReady = true;
    public static AndroidCloudBridge instance = new AndroidCloudBridge();

    public static string Folder
    {
        get { return Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "cloud")).FullName; }
    }

    public static void AttachFragment() { }

    public void InitializeCloud() { Send("OnCloudInitialized", "true"); }

    public void SaveDataThroughAndroidBridge(string fileName, byte[] data)
    {
        File.WriteAllBytes(Path.Combine(Folder, fileName), data);
        Send("OnCloudSaveCompleted", fileName);
    }

    public void LoadDataThroughAndroidBridge(string fileName)
    {
        string path = Path.Combine(Folder, fileName);
        if (File.Exists(path)) Send("OnCloudLoadCompleted", Convert.ToBase64String(File.ReadAllBytes(path)));
        else Send("OnCloudSyncError", "No saved file " + fileName);
    }

    static void Send(string method, string message)
    {
        EngineHost.Delay(0, () => GameObject.Find("CloudBridge").SendMessage(method, message));
    }
}
