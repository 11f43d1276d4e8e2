/*
 * Runs the example component for one frame and checks its labels against the drive and path of the
 * persistent data folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DiskTests : System.IDisposable
{
    public DiskTests() { EngineHost.Reset(); }
    public void Dispose() { EngineHost.Reset(); }

    [Fact]
    public void TheDiskExampleShowsTheMachinesFiguresForThePersistentFolder()
    {
        new GameObject("Example").AddComponent<example>();
        EngineHost.Frame();
        var drive = new DriveInfo(Path.GetPathRoot(Application.persistentDataPath));
        // The total is in whole megabytes, as integer division drops any remainder.
        Assert.Equal("total: " + drive.TotalSize / (1024 * 1024), GUI.Labels[2]);
        Assert.Equal(Application.persistentDataPath, GUI.Labels[3]);
    }
}
