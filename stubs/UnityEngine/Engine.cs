// Stand-in for the Unity engine's rendering, audio, animation, camera, particle, input and device
// classes. Nothing is drawn, played or read from hardware: each is a plain object that keeps what
// is set on it, so the project's code runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioReverbPreset { Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar, CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum KeyCode { None = 0, Escape = 27, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        readonly bool m_alpha;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; m_pixels = new Color[width * height]; m_alpha = format != TextureFormat.RGB24; }
        /// <summary>
        /// ReadPixels copies nothing in this stub, so the texture keeps its own pixels; Unity reads
        /// the given rectangle of the active render target into them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public Color GetPixel(int x, int y) => m_pixels[y * width + x];
        public void SetPixel(int x, int y, Color c) { m_pixels[y * width + x] = c; }
        /// <summary>Keeps the bytes; no image is decoded.</summary>
        public bool LoadImage(byte[] data) { m_encoded = data; return data != null && data.Length > 0; }
        /// <summary>The loaded bytes, or else a PNG of the pixels (written by BigGustave), whose first row is the bottom one.</summary>
        public byte[] EncodeToPNG()
        {
            if (m_encoded != null) return m_encoded;
            var png = BigGustave.PngBuilder.Create(width, height, m_alpha);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = GetPixel(x, y);
                    png.SetPixel(new BigGustave.Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
                }
            return png.Save();
        }
        /// <summary>
        /// This returns the same bytes as EncodeToPNG, so the result is PNG data, not the JPEG that
        /// Unity writes.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
        byte[] m_encoded;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { if (source != null) { color = source.color; mainTexture = source.mainTexture; name = source.name; } }
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader = new Shader();
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        public void SetColor(string n, Color c) { m_values[n] = c; }
        public Color GetColor(string n) => m_values.TryGetValue(n, out var v) ? (Color)v : Color.white;
        public void SetFloat(string n, float f) { m_values[n] = f; }
        public float GetFloat(string n) => m_values.TryGetValue(n, out var v) ? (float)v : 0f;
        public void SetTexture(string n, Texture t) { m_values[n] = t; }
        public Texture GetTexture(string n) => m_values.TryGetValue(n, out var v) ? (Texture)v : null;
        /// <summary>
        /// This stub answers true for any name; Unity answers false for a property that the
        /// material's shader lacks.
        /// </summary>
        public bool HasProperty(string n) => true;
    }

    public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; }

    public class Renderer : Component
    {
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        public bool enabled = true;
        Material[] m_materials = { new Material() };
        public Material material { get => m_materials[0]; set => m_materials[0] = value; }
        /// <summary>
        /// Here sharedMaterial and material are the same object; Unity's material getter clones the
        /// shared material for this renderer on first use.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => m_materials; set => m_materials = value ?? new Material[0]; }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh = new Mesh(); public Transform rootBone; public Transform[] bones = new Transform[0]; }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get => mesh; set => mesh = value; } }

    public class Light : Behaviour { public Color color = Color.white; public float intensity = 1; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        public int cullingMask = -1;
        public float depth;
        /// <summary>The scene's camera; a scene stand-in that has none gets one, as every scene has.</summary>
        public static Camera main => Object.FindObjectOfType<Camera>() ?? new GameObject("Main Camera") { m_placeholder = true }.AddComponent<Camera>();
        public void Render() { }
        /// <summary>
        /// The screen point is ignored: the ray always starts at the camera and runs along its
        /// forward axis, whereas Unity casts through that screen position.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        /// <summary>
        /// In this stub, this and the three conversions below return the point unchanged; Unity
        /// projects it through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToViewportPoint(Vector3 p) => p;
        public Vector3 ViewportToWorldPoint(Vector3 p) => p;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
    public struct RaycastHit { public Vector3 point; public Transform transform; public float distance; public Collider collider; }
    public class Collider : Component { }
    /// <summary>No physics runs, so a ray hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
    }

    public class ParticleSystem : Component
    {
        bool m_playing;
        public bool isPlaying => m_playing;
        public bool isStopped => !m_playing;
        public bool loop;
        public void Play() { m_playing = true; }
        public void Play(bool withChildren) { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Stop(bool withChildren) { m_playing = false; }
        public void Clear() { }
        /// <summary>
        /// Emit adds no particles in this stub, and particleCount stays 0, unlike Unity.
        /// </summary>
        public void Emit(int count) { }
        public void Simulate(float t) { }
        public float duration = 1f;
        public float startLifetime = 1f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public int particleCount => 0;
    }

    public class AnimationClip : Object { public float length = 1f; public float frameRate = 30f; }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public AnimationClip this[string clipName]
        {
            get => m_overrides.TryGetValue(clipName, out var c) ? c : null;
            set => m_overrides[clipName] = value;
        }
        public AnimationClip this[AnimationClip clip] { get => this[clip.name]; set => this[clip.name] = value; }
        public AnimationClipPair[] clips => (runtimeAnimatorController?.animationClips ?? new AnimationClip[0])
            .Select(c => new AnimationClipPair { originalClip = c, overrideClip = this[c] }).ToArray();
    }

    public class AnimationClipPair { public AnimationClip originalClip, overrideClip; }
    public struct AnimatorClipInfo { public AnimationClip clip; public float weight; }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public class AnimatorControllerParameter { public string name; public AnimatorControllerParameterType type; public int nameHash => Animator.StringToHash(name); }
    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public struct AnimatorStateInfo
    {
        internal int m_hash; internal float m_time;
        /// <summary>
        /// This counts seconds since the state was played, because length is fixed at 1 here; Unity
        /// gives the fraction of the state's real length.
        /// </summary>
        public float normalizedTime => m_time;
        public int shortNameHash => m_hash;
        public int fullPathHash => m_hash;
        public float length => 1f;
        public bool IsName(string name) => Animator.StringToHash(name) == m_hash;
    }

    /// <summary>Keeps parameters and the state last played; no animation is evaluated.</summary>
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        int m_state; float m_stateStart;
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public int layerCount = 1;
        readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
        public string GetLayerName(int layer) => layer == 0 ? "Base Layer" : null;
        public void SetLayerWeight(int layer, float weight) { m_layerWeights[layer] = weight; }
        public void Stop() { speed = 0f; }
        public bool applyRootMotion;
        /// <summary>
        /// This uses the runtime's string hash, so the values differ from those that Unity's
        /// StringToHash gives.
        /// </summary>
        public static int StringToHash(string name) => name == null ? 0 : name.GetHashCode();
        public void SetTrigger(string n) { m_params[StringToHash(n)] = true; }
        public void SetTrigger(int id) { m_params[id] = true; }
        public void ResetTrigger(string n) { m_params.Remove(StringToHash(n)); }
        public void ResetTrigger(int id) { m_params.Remove(id); }
        public void SetBool(string n, bool v) { m_params[StringToHash(n)] = v; }
        public void SetBool(int id, bool v) { m_params[id] = v; }
        public bool GetBool(string n) => m_params.TryGetValue(StringToHash(n), out var v) && (bool)v;
        public bool GetBool(int id) => m_params.TryGetValue(id, out var v) && (bool)v;
        public void SetFloat(string n, float v) { m_params[StringToHash(n)] = v; }
        public void SetFloat(int id, float v) { m_params[id] = v; }
        public float GetFloat(string n) => m_params.TryGetValue(StringToHash(n), out var v) ? (float)v : 0f;
        public void SetInteger(string n, int v) { m_params[StringToHash(n)] = v; }
        public void SetInteger(int id, int v) { m_params[id] = v; }
        public int GetInteger(string n) => m_params.TryGetValue(StringToHash(n), out var v) ? (int)v : 0;
        public void Play(string state) { Play(StringToHash(state)); }
        public void Play(string state, int layer, float normalizedTime = 0f) { Play(StringToHash(state)); }
        /// <summary>
        /// The layer and normalizedTime are ignored and the state starts at time zero; Unity starts
        /// it at the given normalized time.
        /// </summary>
        public void Play(int hash, int layer = -1, float normalizedTime = 0f) { m_state = hash; m_stateStart = Time.time; }
        /// <summary>
        /// CrossFade switches state at once in this stub, with no blend over the duration as in
        /// Unity.
        /// </summary>
        public void CrossFade(string state, float duration) { Play(state); }
        public void CrossFade(int hash, float duration) { Play(hash); }
        public void Rebind() { }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { m_hash = m_state, m_time = Time.time - m_stateStart };
        public bool isInitialized => true;
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public void SetTime(double time) { m_stateStart = Time.time - (float)time; }
        /// <summary>The clip of the state last played, named as the state, when one was played.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
        {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == m_state);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
        public bool hasBoundPlayables => runtimeAnimatorController != null;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying;
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between its keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        /// <summary>
        /// In this stub this is the same straight line as Linear; Unity's EaseInOut has flat
        /// tangents at both ends, so it eases in and out.
        /// </summary>
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => Linear(t0, v0, t1, v1);
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time)) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public int samples = 44100, channels = 1, frequency = 44100;
        public bool LoadAudioData() => true;
    }

    /// <summary>Plays nothing: a clip counts as playing for its length, in game time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop, mute, playOnAwake, ignoreListenerPause;
        public float spatialBlend;
        float m_started = -1f;
        public bool isPlaying => m_started >= 0 && clip != null && (loop || Time.time - m_started < clip.length / Math.Max(Math.Abs(pitch), 0.01f));
        public void Play() { m_started = Time.time; }
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// The delay is ignored, so playback counts from now; Unity starts it after the delay.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { m_started = -1f; }
        /// <summary>
        /// Pause forgets the start time, so UnPause plays from the beginning; Unity resumes where
        /// it paused.
        /// </summary>
        public void Pause() { m_started = -1f; }
        public void UnPause() { Play(); }
    }
    public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }
    public class AudioReverbFilter : Behaviour { public AudioReverbPreset reverbPreset; public float decayTime = 1f, reverbDelay = 0.04f; }
    public class AudioDistortionFilter : Behaviour { public float distortionLevel; }
    public class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000f, lowpassResonanceQ = 1f; }
    public class AudioHighPassFilter : Behaviour { public float cutoffFrequency = 5000f, highpassResonanceQ = 1f; }
    public class AudioChorusFilter : Behaviour { public float delay = 40f, rate = 0.8f, depth = 0.03f; }
    public class AudioEchoFilter : Behaviour { public float delay = 500f, decayRatio = 0.5f, dryMix = 1f, wetMix = 1f; }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>No device: touches and keys are what a host or test sets here.</summary>
    public static class Input
    {
        public static readonly List<Touch> Touches = new List<Touch>();
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool[] MouseDown = new bool[3], MouseUp = new bool[3];
        public static Vector3 mousePosition;
        public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
        public static int touchCount => Touches.Count;
        public static Touch GetTouch(int i) => Touches[i];
        public static bool GetKey(KeyCode k) => KeysHeld.Contains(k);
        public static bool GetKeyDown(KeyCode k) => KeysDown.Contains(k);
        public static bool GetMouseButtonDown(int b) => MouseDown[b];
        public static bool GetMouseButtonUp(int b) => MouseUp[b];
        /// <summary>
        /// This is always false in this stub, even while MouseDown is set; Unity reports a button
        /// that is held down.
        /// </summary>
        public static bool GetMouseButton(int b) => false;
        /// <summary>Called after each frame: presses last one frame.</summary>
        internal static void EndFrame() { KeysDown.Clear(); MouseDown = new bool[3]; MouseUp = new bool[3]; }
    }

    /// <summary>Immediate-mode GUI draws nothing here; it keeps the labels of the last OnGUI pass, in order.</summary>
    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();
        public static void Label(Rect position, string text) { Labels.Add(text); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static float dpi = 320f;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string deviceModel => "host";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
