// Stand-in for the Unity engine (not Unity's code): clock, input, camera, screen, logging, saved settings,
// JSON and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Counted by the frame loop, 1/60 s a frame, so a run is the same every time.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Counted from frames, not the wall clock, so it equals unscaledTime and does not move
        /// within a frame; in Unity it is real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = 0;
            timeScale = 1;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Only these keys exist here, numbered from 0 in this order, so Space is 1 and A is 3; Unity
    /// numbers them by character code, Space 32 and A 97, which matters wherever a key is cast to
    /// int or stored.
    /// </summary>
    public enum KeyCode { None, Space, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    /// <summary>The mouse, keys and accelerometer, as the host sets them for the next frame.</summary>
    public static class Input
    {
        static bool held, wasHeld, pendingHeld;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read as up, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>Host side: where the finger is and whether it touches, from the next frame on.</summary>
        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            mousePosition = screenPosition;
            pendingHeld = pressed;
        }

        /// <summary>Host side: a key pressed in the next frame.</summary>
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = pendingHeld;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            held = wasHeld = pendingHeld = false;
            keys.Clear();
            pendingKeys.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    /// <summary>A portrait phone screen.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>A plain perspective camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main =>
            Engine.Objects.Where(o => o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfHeight(float depth) => depth * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            float depth = p.z - c.z, h = HalfHeight(depth), w = h * Screen.width / Screen.height;
            return new Vector3((p.x - c.x) / w * Screen.width / 2 + Screen.width / 2f, (p.y - c.y) / h * Screen.height / 2 + Screen.height / 2f, depth);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            float h = HalfHeight(s.z), w = h * Screen.width / Screen.height;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / (Screen.width / 2f) * w, c.y + (s.y - Screen.height / 2f) / (Screen.height / 2f) * h, c.z + s.z);
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host may point it elsewhere.</summary>
        public static TextWriter Writer = Console.Out;

        public static void Log(object message) => Writer.WriteLine(message);
        public static void LogError(object message) => Writer.WriteLine("Error: " + message);

        public static void LogException(Exception e)
        {
            // Besides writing it out, the exception is kept in Engine.Exceptions for the host to
            // read; Unity only logs it.
            Engine.Exceptions.Add(e);
            Writer.WriteLine("Exception: " + e);
        }
    }

    /// <summary>Saved settings, kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Values =>
            values ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        internal static void Unload() => values = null;

        static string Get(string key, char type) => Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;

        static void Set(string key, char type, string value)
        {
            Values[key] = type + ":" + value;
            // Every set rewrites the whole file at once; Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>JSON of an object's public fields, as Unity's.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes only public fields, so a private field marked
        /// SerializeField is left out, unlike Unity's JsonUtility, which includes it.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        foreach (var p in info.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToList()) info.Properties.Remove(p);
                    }
                }
            }
        };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Where the game keeps its data; the host can point it at another folder.</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "EyeDefender");

        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        /// <summary>
        /// Records the text and draws nothing; Unity draws the label on screen.
        /// </summary>
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    /// <summary>Editor drawing: does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The argument given to this attribute and to the ones around it is dropped; Unity's versions
    /// keep it in public fields such as header, height, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    /// <summary>Sign-in is not rebuilt: nobody is ever signed in.</summary>
    internal class LocalUser : ILocalUser
    {
        public bool authenticated => false;
        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "sign-in is not available here");
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition) Debug.LogError("Assertion failed" + (message == null ? "" : ": " + message));
        }
    }
}
