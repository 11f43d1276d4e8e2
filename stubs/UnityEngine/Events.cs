// Stand-in for the Unity engine's UnityEngine.Events: delegates and events whose Invoke calls
// every listener added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// This always returns 0 in this stub, since nothing is set in an inspector; Unity counts
        /// the listeners serialized with the event.
        /// </summary>
        public int GetPersistentEventCount() => 0;
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }
        public void RemoveAllListeners() { m_listeners.Clear(); }
        public void Invoke() { foreach (var l in m_listeners.ToArray()) l(); }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_listeners.Remove(call); }
        public void RemoveAllListeners() { m_listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (var l in m_listeners.ToArray()) l(arg0); }
    }

    [System.Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> m_listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_listeners.Remove(call); }
        public void RemoveAllListeners() { m_listeners.Clear(); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in m_listeners.ToArray()) l(arg0, arg1); }
    }
}
