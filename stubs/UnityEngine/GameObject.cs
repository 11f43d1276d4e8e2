// Stand-in for the Unity engine, which can't be had here: GameObject, Component, Behaviour and
// MonoBehaviour. A placeholder (a prefab or object that a scene would have set and nothing here
// builds) hands out any component asked of it, so the code that uses it runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal Scene m_scene;
        internal bool m_placeholder;
        /// <summary>A stand-in for a prefab asset: kept inactive, while its copies start active as the asset is.</summary>
        internal bool m_prefab;
        bool m_activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = EngineHost.SceneForNewObjects;
            // Every object gets a RectTransform here, while Unity gives objects outside a UI a
            // plain Transform, so casting transform to RectTransform always succeeds in this stub.
            Components.Add(new RectTransform { gameObject = this });
            EngineHost.Register(this);
            foreach (var type in components) AddComponent(type);
        }
        GameObject(bool bare) { }

        public Transform transform { get { return Components.Count > 0 ? (Transform)Components[0] : null; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return m_scene; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool isStatic { get; set; }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (!wasActive && activeInHierarchy) ActivateTree();
            else if (wasActive && !activeInHierarchy) DeactivateTree();
        }

        /// <summary>Awake and OnEnable for every behaviour now active in this tree that hasn't had them.</summary>
        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (var c in Components.ToArray())
                if (c is Behaviour b) b.Activate();
            foreach (var child in transform.Children.ToArray()) child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (var c in Components.ToArray())
                if (c is Behaviour b) b.Deactivate();
            foreach (var child in transform.Children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.DeactivateTree();
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(true) { name = name, tag = tag, layer = layer, m_activeSelf = m_activeSelf || m_prefab, m_placeholder = m_placeholder };
            copy.m_scene = parent != null ? parent.gameObject.m_scene : EngineHost.SceneForNewObjects;
            map[this] = copy;
            foreach (var c in Components)
            {
                var cc = c.CloneFor(copy);
                map[c] = cc;
                copy.Components.Add(cc);
            }
            EngineHost.Register(copy);
            copy.transform.SetParent(parent, false);
            foreach (var child in transform.Children)
                child.gameObject.CloneTree(map, copy.transform);
            return copy;
        }

        internal void MoveToScene(Scene s)
        {
            m_scene = s;
            foreach (var child in transform.Children) child.gameObject.MoveToScene(s);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            Components.Add(c);
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
                foreach (var r in required.Types)
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            // Unlike Unity, where a component added at runtime keeps its object references null,
            // here its empty serialized fields get fresh objects before Awake runs on the next
            // line.
            EngineHost.FillSceneFields(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public Component GetComponent(Type type)
        {
            var found = Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
            // On a placeholder, a missing concrete component is added and returned, where Unity
            // would return null.
            if (found == null && m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                found = AddComponent(type);
            return found;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return Components.FirstOrDefault(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() { return Components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            // A placeholder with no such component in its tree gets one added to itself, instead
            // of null as in Unity.
            return found == null && m_placeholder ? GetComponent<T>() : found;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(typeof(T), includeInactive, result);
            return result.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(type, includeInactive, result);
            return result.ToArray();
        }
        void Collect<T>(Type type, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(Components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).Cast<T>());
            foreach (var child in transform.Children) child.gameObject.Collect(type, includeInactive, result);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.Components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// options is ignored: nothing is logged when no method receives the message, while Unity
        /// reports an error for RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in Components.OfType<MonoBehaviour>().ToArray()) c.CallMessage(methodName, value);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, value, options);
            foreach (var child in transform.Children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                return EngineHost.AllObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
                    .Select(g => g.transform.Find(parts[1])).FirstOrDefault(t => t != null)?.gameObject;
            }
            return EngineHost.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return EngineHost.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
        /// <summary>
        /// This adds no collider, unlike Unity, whose primitives also carry one.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { var g = new GameObject(type.ToString()); g.AddComponent<MeshFilter>(); g.AddComponent<MeshRenderer>(); return g; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.OnCloned();
            return copy;
        }
        internal virtual void OnCloned() { }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        internal bool m_awoken, m_started, m_onEnabled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (value && gameObject.activeInHierarchy) Activate();
                else if (!value) Deactivate();
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }

        internal override void OnCloned() { m_awoken = m_started = m_onEnabled = false; }

        internal void Activate()
        {
            if (m_destroyed) return;
            if (!m_awoken) { m_awoken = true; CallMessage("Awake"); }
            if (m_enabled && !m_onEnabled && !m_destroyed && gameObject.activeInHierarchy) { m_onEnabled = true; CallMessage("OnEnable"); }
        }
        internal void Deactivate()
        {
            if (!m_onEnabled) return;
            m_onEnabled = false;
            (this as MonoBehaviour)?.StopAllCoroutines();
            CallMessage("OnDisable");
        }

        internal virtual void CallMessage(string message, object arg = null) { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal List<Coroutine> m_coroutines = new List<Coroutine>();

        internal override void OnCloned() { base.OnCloned(); m_coroutines = new List<Coroutine>(); }

        internal static MethodInfo FindMessage(Type type, string message)
        {
            lock (s_methods)
            {
                if (s_methods.TryGetValue((type, message), out var found)) return found;
                MethodInfo m = null;
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                return s_methods[(type, message)] = m;
            }
        }

        internal override void CallMessage(string message, object arg = null)
        {
            var m = FindMessage(GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // while Unity does this only for Start and a few event messages.
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal bool HasMessage(string message) { return FindMessage(GetType(), message) != null; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = FindMessage(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.Stop(); m_coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_coroutines.Where(c => c.Routine == routine).ToArray()) StopCoroutine(co);
        }
        public void StopAllCoroutines()
        {
            foreach (var co in m_coroutines.ToArray()) co.Stop();
            m_coroutines.Clear();
        }

        public void Invoke(string methodName, float time) { EngineHost.Delay(time, () => { if (this) CallMessage(methodName); }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.Delay(time, () => { if (this && !m_cancelled.Contains(methodName)) { CallMessage(methodName); InvokeRepeating(methodName, repeatRate, repeatRate); } });
        }
        readonly HashSet<string> m_cancelled = new HashSet<string>();
        /// <summary>
        /// This only stops InvokeRepeating calls in this stub; a pending Invoke of the same name
        /// still runs, while Unity cancels it too.
        /// </summary>
        public void CancelInvoke(string methodName) { m_cancelled.Add(methodName); }
        /// <summary>
        /// This does nothing in this stub, unlike Unity, which cancels every Invoke pending on this
        /// behaviour.
        /// </summary>
        public void CancelInvoke() { }

        public static void print(object message) { Debug.Log(message); }
    }
}
