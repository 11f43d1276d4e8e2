// Stand-in for the Unity engine, which can't be had here: scenes, loaded by name through the
// builders that the host registers with EngineHost. An additive load finishes on the next frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData Data;
        internal Scene(SceneData data) { Data = data; }

        public string name { get { return Data?.Name; } }
        public bool isLoaded { get { return Data != null && Data.IsLoaded; } }
        /// <summary>
        /// buildIndex here is the scene's position among the currently loaded scenes, unlike Unity,
        /// where it is the scene's index in the build settings. An invalid scene gives -1 in both.
        /// </summary>
        public int buildIndex { get { return Data == null ? -1 : SceneManager.s_scenes.IndexOf(Data); } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects()
        {
            var data = Data;
            return EngineHost.AllObjects().Where(g => g.transform.parent == null && g.m_scene.Data == data).ToArray();
        }
        /// <summary>
        /// This stub always raises sceneLoaded with Additive, even for a Single load. Unity passes
        /// the mode the load actually used.
        /// </summary>
        internal void Loaded() { Data.IsLoaded = true; Data.Operation.isDone = true; SceneManager.sceneLoaded?.Invoke(this, LoadSceneMode.Additive); }
        public static bool operator ==(Scene a, Scene b) { return a.Data == b.Data; }
        public static bool operator !=(Scene a, Scene b) { return a.Data != b.Data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return Data == null ? 0 : Data.GetHashCode(); }
    }

    internal class SceneData
    {
        public string Name;
        public bool IsLoaded;
        public readonly AsyncOperation Operation = new AsyncOperation();
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        static SceneData s_active;
        internal static readonly Scene DontDestroyScene = new Scene(new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true });

        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return s_scenes.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(s_scenes[index]); }
        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static bool SetActiveScene(Scene scene) { s_active = scene.Data; EngineHost.SceneForNewObjects = scene; return true; }
        public static Scene GetSceneByName(string name) { return new Scene(s_scenes.FirstOrDefault(s => s.Name == name)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!EngineHost.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not in the build.");
                return null;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_scenes.ToArray()) UnloadScene(s.Name);
            var data = new SceneData { Name = sceneName };
            s_scenes.Add(data);
            if (s_active == null) SetActiveScene(new Scene(data));
            return data.Operation;
        }

        internal static List<Scene> Pending() { return s_scenes.Where(s => !s.IsLoaded).Select(s => new Scene(s)).ToList(); }

        public static bool UnloadScene(string sceneName)
        {
            var data = s_scenes.FirstOrDefault(s => s.Name == sceneName);
            if (data == null) return false;
            foreach (var root in new Scene(data).GetRootGameObjects()) EngineHost.DestroyNow(root);
            s_scenes.Remove(data);
            if (s_active == data) SetActiveScene(new Scene(s_scenes.FirstOrDefault()));
            return true;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            UnloadScene(sceneName);
            // In this stub the scene is removed at once and the returned operation is already
            // done. Unity's UnloadSceneAsync finishes over later frames and will not unload the
            // last loaded scene.
            return new AsyncOperation { isDone = true };
        }

        internal static void Clear() { s_scenes.Clear(); s_active = null; EngineHost.SceneForNewObjects = default(Scene); }
    }
}
