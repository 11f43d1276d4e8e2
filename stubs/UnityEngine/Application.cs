// Stand-in for the Unity engine, which can't be had here: Application (its folders lie under the
// GAME_HOME setting, the current folder's "gamehome" if unset), Debug (to standard error),
// PlayerPrefs (kept in a file), Resources (files under the project's Resources folder) and
// JsonUtility (handed on to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform { WebGLPlayer = 17, OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        static string Home
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("GAME_HOME");
                return Path.GetFullPath(string.IsNullOrEmpty(home) ? "gamehome" : home);
            }
        }
        static string Folder(string name) { string p = Path.Combine(Home, name); Directory.CreateDirectory(p); return p; }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Always LinuxPlayer, whatever the host, whereas Unity reports the platform actually
        /// running, so platform checks in callers take their Linux path.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        // No device asks the user here: nothing is authorised.
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "stand-in"; } }
        public static string productName { get { return "Game"; } }
        public static string bundleIdentifier { get { return "game.host"; } }
        /// <summary>The language of the machine's locale (LANG), as the device's language setting.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = System.Globalization.CultureInfo.CurrentUICulture;
                if (!culture.IsNeutralCulture && culture.Parent != null) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
        /// <summary>
        /// Always reachable over a local network, even with no connection, whereas Unity reports
        /// NotReachable when the device is offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Starts at 60 here, whereas Unity's default is -1, which leaves the platform's own frame
        /// rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }

        public static void Quit() { EngineHost.Quit(); }
        /// <summary>
        /// Only logs the URL, whereas Unity hands it to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas Unity gives false in a release build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Log("Exception: " + exception); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                    s_values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return s_values;
            }
        }
        internal static void Reload() { s_values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { if (s_values != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_values)); }
        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }

    public class TextAsset : Object
    {
        internal string m_path;
        public TextAsset() { }
        public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) || Path.GetFileName(f) == Path.GetFileName(path));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>Text from a file; any art asked for is a blank placeholder, since none ships.</summary>
        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null && (type == typeof(TextAsset) || type == typeof(Object)))
                return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
            // A missing text file gives null, as in Unity. Any other type gets a placeholder from
            // Blank even when no file exists at the path, whereas Unity gives null.
            if (type == typeof(TextAsset)) return null;
            return Blank(path, type);
        }

        /// <summary>A placeholder prefab, or a blank asset of the type asked for; null for components.</summary>
        internal static Object Blank(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return Prefab(path);
            if (type.GetConstructor(Type.EmptyTypes) == null || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        internal static GameObject Prefab(string name)
        {
            var previous = EngineHost.SceneForNewObjects;
            EngineHost.SceneForNewObjects = SceneManagement.SceneManager.DontDestroyScene;
            var g = new GameObject(Path.GetFileName(name)) { m_placeholder = true, m_prefab = true };
            g.SetActive(false);
            EngineHost.BuildPrefab(g);
            EngineHost.SceneForNewObjects = previous;
            return g;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// Finished at once and unloads nothing, whereas Unity's operation frees assets over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static void UnloadAsset(Object asset) { }
    }

    public static class JsonUtility
    {
        /// <summary>Like the engine's serializer: public and [SerializeField] fields, no properties.</summary>
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))).Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_settings); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, s_settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, s_settings); }
    }
}
