/*
 * Checks that quitting the application calls each action and watcher added to the quit listener
 * once, in the order they were added.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class QuitTests : IDisposable
{
    class Watcher : IOnApplicationQuit
    {
        public int Calls;
        public void OnApplicationQuit() { Calls++; }
    }

    public QuitTests() { EngineHost.Reset(); }
    public void Dispose() { EngineHost.Reset(); }

    [Fact]
    public void QuittingTellsEveryRegisteredWatcherInOrder()
    {
        var order = "";
        var watcher = new Watcher();
        new GameObject("Quit").AddComponent<QuitWatcher>();
        QuitWatcher.Instance.Add(() => order += "a");
        QuitWatcher.Instance.Add(watcher);
        QuitWatcher.Instance.Add(() => order += "b");
        EngineHost.Frame();
        Application.Quit();
        Assert.Equal("ab", order);
        Assert.Equal(1, watcher.Calls);
    }
}
