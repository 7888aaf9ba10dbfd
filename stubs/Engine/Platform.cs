// Stand-in for UnityEngine's platform services (Time, Input, Debug, Application, Screen, SystemInfo, PlayerPrefs, Resources, JsonUtility, WWW, attributes), not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float time => (float)timeD;
        /// <summary>
        /// deltaTime and unscaledDeltaTime are fixed at 0.02 s in this stub, and time grows by 0.02
        /// on each BeginFrame; in Unity both deltas follow the real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float unscaledDeltaTime => 0.02f;

        internal static void Reset() { timeD = 0; fixedDeltaTime = 0.02f; frameCount = 0; }
        internal static void BeginFrame()
        {
            frameCount++;
            timeD += 0.02;
        }
    }

    public enum KeyCode
    {
        Escape = 27, N = 110,
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // Stand-in: press or release a mouse button.
        public static void SetMouseButton(int button, bool isDown) => held[button] = isDown;

        // Stand-in: a key tap; GetKeyDown is true during the next Step.
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            pressed.Clear();
        }
        internal static void EndFrame()
        {
            keysDown.Clear();
        }
        internal static void Reset()
        {
            Array.Clear(held);
            keysDown.Clear(); pressed.Clear();
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, "[log] ", Str(message), null);
        public static void LogError(object message) => Write(LogType.Error, "[error] ", Str(message), null);
        public static void LogException(Exception exception) =>
            Write(LogType.Exception, "[exception] ", exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
        /// <summary>
        /// The context argument is ignored in this stub; Unity uses it to link the Console entry to
        /// that object.
        /// </summary>
        public static void LogException(Exception exception, Object context) => LogException(exception);

        static string Str(object m) => m is null ? "Null" : m.ToString();
        static void Write(LogType type, string prefix, string message, string stack)
        {
            Engine.Print(prefix + message);
            if (type == LogType.Exception && Engine.Echo) Console.Error.WriteLine(stack);
            var cb = Application.logCallback;
            if (cb is not null)
            {
                try { cb(message, stack ?? Environment.StackTrace, type); }
                catch (Exception e) { Engine.Print("[exception] " + e.GetType().FullName + ": " + e.Message); }
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static LogCallback logCallback;
        public static string persistentDataPath { get; internal set; } = "";
        public static string dataPath => Engine.DataRoot;
        public static string streamingAssetsPath => Path.Combine(Engine.DataRoot, "StreamingAssets");
        /// <summary>
        /// identifier, productName and version are fixed values here, where Unity reads them from
        /// the player settings.
        /// </summary>
        public static string identifier => "com.example.game";
        public static string productName => "Cannon Rings";
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;

        internal static void Reset() { logCallback = null; targetFrameRate = -1; }

        /// <summary>
        /// Only prints the URL in this stub; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("[url] " + url);
        public static void Quit() => Engine.Quit();
        public static void LoadLevel(string name) => Engine.RequestScene(name);
        public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            // Always reports the identifier as unsupported and returns false, where Unity returns
            // true on platforms that support advertising identifiers.
            delegateMethod?.Invoke("", false, "not supported");
            return false;
        }
    }

    public static class Screen
    {
        // Stand-in: settable by the host.
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("stand-in:" + Environment.MachineName))).ToLowerInvariant();
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static readonly object gate = new object();
        static Store store = new Store();
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Load()
        {
            lock (gate)
            {
                store = new Store();
                if (File.Exists(FilePath))
                {
                    try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store(); }
                    catch (JsonException) { store = new Store(); }
                }
            }
        }

        static void Write() => File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        static void Put<T>(Dictionary<string, T> into, string key, T value)
        {
            // As in Unity, PlayerPrefs can only be written from the main thread.
            if (Environment.CurrentManagedThreadId != Engine.mainThreadId)
                throw new InvalidOperationException("PlayerPrefs can only be written from the main thread.");
            lock (gate)
            {
                store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key);
                into[key] = value;
                // Every Set rewrites the whole file at once in this stub, where Unity keeps
                // changes in memory until Save or quit.
                Write();
            }
        }

        public static void SetInt(string key, int value) => Put(store.ints, key, value);
        public static void SetFloat(string key, float value) => Put(store.floats, key, value);
        public static void SetString(string key, string value) => Put(store.strings, key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return store.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { lock (gate) return store.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return store.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key)
        {
            lock (gate) return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
        }
        public static void Save() { lock (gate) Write(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // Stand-in: the host registers prefabs, sprites and other assets under their Resources path.
        public static void Register(string path, Object asset) => registered[path] = asset;
        internal static void Reset() => registered.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var asset) && asset && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            // Assets of any type other than TextAsset come only from Register here; Unity loads
            // any asset type from Resources folders.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var full = Path.Combine(Engine.DataRoot, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta"))
                    return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(full) };
            return null;
        }
    }

    public static class JsonUtility
    {
        // Public instance fields only (no properties, no [NonSerialized]), as Unity's JsonUtility.
        static readonly JsonSerializerOptions plain = Options();
        static JsonSerializerOptions Options()
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(ti =>
            {
                if (ti.Kind != JsonTypeInfoKind.Object) return;
                for (int i = ti.Properties.Count - 1; i >= 0; i--)
                    if (ti.Properties[i].AttributeProvider is not FieldInfo f || f.IsDefined(typeof(NonSerializedAttribute), false)) ti.Properties.RemoveAt(i);
            });
            return new JsonSerializerOptions
            {
                IncludeFields = true, TypeInfoResolver = resolver,
                NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString
                    | System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
            };
        }

        public static string ToJson(object obj) =>
            obj is null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), plain);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonSerializer.Deserialize(json, type, plain);
        }
    }

    public class WWW
    {
        readonly byte[] data = Array.Empty<byte>();
        public string url { get; }
        public string error { get; }
        public byte[] bytes => data;

        /// <summary>
        /// The file is read synchronously in the constructor, so data and error are final on
        /// return; Unity's WWW loads asynchronously.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            string path;
            int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:", StringComparison.Ordinal) && bang >= 0)
                path = Path.Combine(Application.streamingAssetsPath, url.Substring(bang + "!/assets/".Length));
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = new Uri(url).LocalPath;
            else if (url.Contains("://"))
            {
                error = "Cannot connect to destination host (no network in the stand-in): " + url;
                return;
            }
            else path = url;
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        /// <summary>
        /// Empty in this stub; Unity's Dispose aborts a running download and frees its data.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// No audio is decoded here: the clip is named after the URL's file name and its length is
        /// estimated as one second per 16000 bytes, at least one second.
        /// </summary>
        public AudioClip GetAudioClip() =>
            new AudioClip(Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(url)), Math.Max(1f, data.Length / 16000f));
    }

    // Inspector attributes: no effect here except RequireComponent (AddComponent adds what it names).
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
