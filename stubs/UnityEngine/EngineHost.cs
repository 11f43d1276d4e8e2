// Stand-in for the Unity engine, which can't be had here: the player loop. It keeps the live
// objects, runs Start/Update/LateUpdate, coroutines, timers and deferred destruction once a frame
// on a fixed 1/60 s clock, loads scenes by name through builders that the host registers (engine
// scenes are not written), and fills the fields that a scene would have set with fresh objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<(float due, Action action)> s_timers = new List<(float, Action)>();
        static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        static int s_fillDepth;

        internal static bool Cloning;
        internal static Scene SceneForNewObjects = default(Scene);

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Names the code that builds a scene's objects, as the scene file would in Unity.</summary>
        public static void RegisterScene(string name, Action build) { s_sceneBuilders[name] = build; }

        static readonly Dictionary<string, Action<GameObject>> s_prefabBuilders = new Dictionary<string, Action<GameObject>>();
        /// <summary>What a prefab asset, which is not written, holds: built on its placeholder when it loads.</summary>
        public static void RegisterPrefab(string name, Action<GameObject> build) { s_prefabBuilders[name] = build; }
        internal static void BuildPrefab(GameObject prefab)
        {
            if (s_prefabBuilders.TryGetValue(prefab.name, out var build)) build(prefab);
        }

        /// <summary>Opens the first scene, as the player does at launch.</summary>
        public static void LoadFirstScene(string name)
        {
            SceneManager.LoadScene(name, LoadSceneMode.Single);
            LoadPendingScenes();
        }

        internal static bool HasScene(string name) { return s_sceneBuilders.ContainsKey(name); }

        internal static void BuildScene(Scene scene)
        {
            var previous = SceneForNewObjects;
            SceneForNewObjects = scene;
            try { s_sceneBuilders[scene.name](); }
            finally { SceneForNewObjects = previous; }
        }

        internal static void Register(GameObject g) { s_objects.Add(g); }
        internal static List<GameObject> AllObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }

        internal static void Delay(float seconds, Action action) { s_timers.Add((Time.time + seconds, action)); }
        internal static void QueueDestroy(Object obj) { if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.Children.ToArray()) DestroyNow(child.gameObject);
                var t = g.transform;
                foreach (var c in g.Components.ToArray()) if (c != t) DestroyComponent(c);
                if (t.parent != null) t.parent.Children.Remove(t);
                g.m_destroyed = true;
                s_objects.Remove(g);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is Behaviour b)
            {
                b.Deactivate();
                if (b.m_awoken) b.CallMessage("OnDestroy");
            }
            c.m_destroyed = true;
            c.gameObject.Components.Remove(c);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToArray()).ToList();
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance();
            LoadPendingScenes();
            foreach (var b in Behaviours())
                if (!b.m_started && b.m_awoken && b.isActiveAndEnabled && b) { b.m_started = true; b.CallMessage("Start"); }
            foreach (var b in Behaviours())
                if (b.m_started && b.isActiveAndEnabled && b) b.CallMessage("Update");
            foreach (var b in Behaviours())
                foreach (var co in b.m_coroutines.ToArray())
                    if (!co.Step()) b.m_coroutines.Remove(co);
            foreach (var b in Behaviours())
                if (b.m_started && b.isActiveAndEnabled && b) b.CallMessage("LateUpdate");
            GUI.Labels.Clear();
            foreach (var b in Behaviours())
                if (b.m_started && b.isActiveAndEnabled && b) b.CallMessage("OnGUI");
            foreach (var timer in s_timers.Where(t => t.due <= Time.time).ToList())
            {
                s_timers.Remove(timer);
                timer.action();
            }
            foreach (var obj in s_destroyQueue.ToArray()) DestroyNow(obj);
            s_destroyQueue.Clear();
            Input.EndFrame();
        }

        static void LoadPendingScenes()
        {
            foreach (var scene in SceneManager.Pending())
            {
                BuildScene(scene);
                scene.Loaded();
            }
        }

        /// <summary>Runs frames until the program quits or the given count has run.</summary>
        public static void Run(int maxFrames = int.MaxValue)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++) Frame();
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            foreach (var b in Behaviours()) b.CallMessage("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Destroys every object and scene, as a fresh launch of the player would find it.</summary>
        public static void Reset()
        {
            foreach (var g in AllObjects().Where(g => g.transform.parent == null)) DestroyNow(g);
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_timers.Clear();
            SceneManager.Clear();
            PlayerPrefs.Reload();
            QuitRequested = false;
        }

        /// <summary>
        /// Gives each field that a scene would have set, and that is still empty, a fresh object:
        /// a child object holding the component asked for, a placeholder object, or a blank asset.
        /// Serialized arrays, lists, strings and plain classes are never null in a loaded scene.
        /// </summary>
        internal static void FillSceneFields(Component c)
        {
            if (!(c is MonoBehaviour) || s_fillDepth > 3 || Cloning) return;
            s_fillDepth++;
            try
            {
                FillFields(c, c.gameObject);
            }
            finally { s_fillDepth--; }
        }

        static void FillFields(object target, GameObject owner)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(target) == null)
                        f.SetValue(target, SceneValue(f, owner));
        }

        static object SceneValue(FieldInfo f, GameObject owner)
        {
            Type type = f.FieldType;
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
            {
                var g = new GameObject(f.Name) { m_placeholder = true };
                g.transform.SetParent(owner.transform, false);
                if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) { g.m_prefab = true; g.SetActive(false); BuildPrefab(g); }
                return g;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || IsSingleton(type)) return null;
                // A reference back to an object that holds this one, such as its scene controller.
                for (var up = owner.transform.parent; up != null; up = up.parent)
                {
                    var holder = up.gameObject.Components.FirstOrDefault(type.IsInstanceOfType);
                    if (holder != null) return holder;
                }
                var g = new GameObject(f.Name) { m_placeholder = true };
                g.transform.SetParent(owner.transform, false);
                // A scene keeps its modal dialogs hidden until they are shown.
                if (f.Name.IndexOf("modal", StringComparison.OrdinalIgnoreCase) >= 0) g.SetActive(false);
                return type == typeof(Transform) || type == typeof(RectTransform) ? g.transform : g.AddComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute)))
            {
                if (type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null || typeof(Delegate).IsAssignableFrom(type)) return null;
                var value = Activator.CreateInstance(type);
                // A serialized plain class holds scene references of its own.
                if (!typeof(Object).IsAssignableFrom(type) && (type.Namespace == null || !type.Namespace.StartsWith("UnityEngine"))) FillFields(value, owner);
                return value;
            }
            return null;
        }

        static bool IsSingleton(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name.StartsWith("SingletonBehavior")) return true;
            return false;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
        public static float unscaledDeltaTime { get { return 1f / 60f; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }
    }
}
