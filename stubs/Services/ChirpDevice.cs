// Stand-in for the native sound-modem plug-in that the chirp scene drives, a device that can't be
// had here: it plays the Java class "ChirpPlugin" through the engine stand-in's Java bridge. What
// the microphone hears is the file "heard.bin" in the "chirp" folder beside the persistent data
// folder: while listening, a sound found there is received, handed to the plug-in's object as the
// device's messages would be, and used up.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class ChirpDevice
{
    public static ChirpDevice Instance;
    bool m_Listening;

    public static string HeardFile
    {
        get { return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "chirp")).FullName, "heard.bin"); }
    }

    public static void Instantiate()
    {
        Instance = new ChirpDevice();
        Send("ChirpInitialized_CALLBACK", "");
    }

    public void Listen()
    {
        m_Listening = true;
        EngineHost.Delay(0.5f, Hear);
    }

    public void StopListening() { m_Listening = false; }

    void Hear()
    {
        if (!m_Listening || !File.Exists(HeardFile)) return;
        byte[] sound = File.ReadAllBytes(HeardFile);
        File.Delete(HeardFile);
        Send("ChirpReceiving_CALLBACK", "");
        Send("ChirpCompletion_CALLBACK", string.Join("_", sound.Select(b => b.ToString())));
    }

    static void Send(string method, string message)
    {
        EngineHost.Delay(0, () => UnityEngine.Object.FindObjectOfType<ChirpPlugin>().SendMessage(method, message));
    }
}
