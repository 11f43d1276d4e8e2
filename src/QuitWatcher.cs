/*
 * Builds one multicast callback from every registered action or watcher and fires it when the
 * application quits, after the base singleton's own quit handling. Callbacks run in the order they
 * were added.
 */
using UnityEngine.Events;

public class QuitWatcher : SingletonBehavior<QuitWatcher>
{
    private UnityAction _endWatchers;

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();

        if (_endWatchers != null)
        {
            _endWatchers.Invoke();
        }
    }

    public void Add(UnityAction callback)
    {
        // Delegate.Combine accepts a null first argument, so the first Add just stores the
        // callback. Adding the same callback twice makes it run twice.
        _endWatchers = (UnityAction) System.Delegate.Combine(_endWatchers, callback);
    }

    public void Add(IOnApplicationQuit watcher)
    {
        _endWatchers = (UnityAction) System.Delegate.Combine(_endWatchers, (UnityAction)watcher.OnApplicationQuit);
    }
}
