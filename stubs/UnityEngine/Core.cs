// Stand-in for the Unity engine (UnityEngine): Debug, PlayerPrefs (kept in a JSON file), Time,
// Application, Screen, Input, Resources and the value types, with only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates core engine classes: Debug writes to Output and raises the log event, PlayerPrefs
    /// lives in a JSON file, Time and Input are set from outside each frame, and Resources makes
    /// placeholder assets or asks Provider.
    /// </summary>
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; public LogType filterLogType { get; set; } = LogType.Log; }
        public static ILogger logger { get; } = new Logger();
        public static ILogger unityLogger => logger;
        /// <summary>Where log lines go (the player stand-in points it at standard error).</summary>
        public static TextWriter Output = Console.Error;

        static void Write(LogType type, string text, string stack = "")
        {
            if (!logger.logEnabled || (type != LogType.Exception && type > logger.filterLogType)) return;
            lock (Output) Output.WriteLine(stack.Length == 0 ? $"[{type}] {text}" : $"[{type}] {text}\n{stack}");
            Application.RaiseLog(text, stack, type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception?.GetType().Name}: {exception?.Message}", exception?.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message?.ToString()); }
    }

    /// <summary>Kept in a JSON file: UNITY_PLAYERPREFS names it, else playerprefs.json in the working folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;
        static string PathName => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.json";
        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues == null)
                    sValues = File.Exists(PathName) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PathName)) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
                return sValues;
            }
        }
        /// <summary>Drops what was read, so the file is read again (a new run).</summary>
        public static void Reload() { lock (typeof(PlayerPrefs)) sValues = null; }
        public static void Save() { lock (typeof(PlayerPrefs)) File.WriteAllText(PathName, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
        /// <summary>
        /// Every set writes the whole file at once; Unity keeps changes in memory until Save or a
        /// normal quit.
        /// </summary>
        static void Set(string key, object value) { lock (typeof(PlayerPrefs)) { Values[key] = value; Save(); } }
        static object Get(string key) { lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) ? v : null; }
        public static bool HasKey(string key) => Get(key) != null;
        public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) { Values.Remove(key); Save(); } }
        public static void DeleteAll() { lock (typeof(PlayerPrefs)) { Values.Clear(); Save(); } }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v is long || v is int || v is double ? Convert.ToInt32(v) : v is string s && int.TryParse(s, out var i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key); return v is long || v is int || v is double ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { var v = Get(key); return v == null ? defaultValue : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch sClock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Always equals deltaTime, so timeScale never separates them; in Unity deltaTime is scaled
        /// and this one is not, so it stays nonzero at timeScale 0.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)sClock.Elapsed.TotalSeconds;
        /// <summary>
        /// Never resets on scene load, unlike Unity, where this counts from the last level load.
        /// </summary>
        public static float timeSinceLevelLoad => time;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
        /// <summary>The stand-in's platform: a desktop player, or the one the setting UNITY_PLATFORM names (Android: the phone's shell in Android.cs).</summary>
        public static RuntimePlatform platform => Enum.TryParse<RuntimePlatform>(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out var p) ? p : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        /// <summary>
        /// Stays false even when UNITY_PLATFORM names Android or IPhonePlayer, while Unity gives
        /// true on those platforms.
        /// </summary>
        public static bool isMobilePlatform => false;
        public static bool isFocused { get; internal set; } = true;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static string identifier => "game";
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        static string Dir(string name) { var d = Path.Combine(Path.GetTempPath(), "unityplayer", name); Directory.CreateDirectory(d); return d; }
        public static string persistentDataPath => Environment.GetEnvironmentVariable("UNITY_DATA") ?? Dir("data");
        public static string temporaryCachePath => Dir("cache");
        public static string dataPath => Dir("data");
        public static string streamingAssetsPath => Dir("streaming");
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        /// <summary>Raised by Quit; the player stand-in ends on it.</summary>
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        /// <summary>URLs opened (the player stand-in prints them).</summary>
        public static event Action<string> urlOpened;
        public static void OpenURL(string url) { Debug.Log($"OpenURL {url}"); urlOpened?.Invoke(url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }
    public enum KeyCode { None = 0, Escape = 27, Menu = 319, Home = 278 }

    /// <summary>Input: a desktop with no touch; keys are pressed for one frame by the player stand-in.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        static int sFrame = -1;
        /// <summary>Presses a key for the coming frame.</summary>
        public static void PressKey(KeyCode key) { sDown.Add(key); sFrame = Time.frameCount + 1; }
        public static bool GetKeyDown(KeyCode key) { if (Time.frameCount > sFrame) sDown.Clear(); return sDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) => false;
        /// <summary>
        /// True only in the frame a key is pressed, because keys are held for one frame; in Unity
        /// GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Handheld
    {
        public static int VibrateCount { get; private set; }
        public static void Vibrate() => VibrateCount++;
    }

    public static class GUIUtility { public static string systemCopyBuffer { get; set; } = ""; }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? Environment.MachineName;
        public static string deviceModel => "Desktop";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>Loads assets by path: art and sound are blank placeholders, prefabs come from the provider that the stand-in's prefab builder sets.</summary>
    public static class Resources
    {
        /// <summary>Builds the prefab or asset at a path, or returns null when there is none.</summary>
        public static Func<string, Type, Object> Provider;
        static readonly Dictionary<(string, Type), Object> sCache = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// Asks for a GameObject, while Unity's one-argument Load accepts any asset type.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (sCache.TryGetValue((path, type), out var o) && o != null) return o;
            // Sprites, textures and audio clips come back as blank objects for any path, even one
            // with no asset, where Unity returns null; text assets are always null.
            if (type == typeof(Sprite)) o = new Sprite { name = Path.GetFileName(path) };
            else if (type == typeof(Texture2D)) o = new Texture2D(1, 1) { name = Path.GetFileName(path) };
            else if (type == typeof(AudioClip)) o = new AudioClip { name = Path.GetFileName(path) };
            else if (type == typeof(TextAsset)) o = null;
            else o = Provider?.Invoke(path, type);
            if (o is GameObject go && go.transform.parent == null) { EngineLoop.Roots.Remove(go); go.mKeep = true; }
            if (o != null) sCache[(path, type)] = o;
            return o;
        }
        /// <summary>
        /// Always empty, whatever lies under the path.
        /// </summary>
        public static Object[] LoadAll(string path, Type type) => new Object[0];
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Done(); return op; }
        public static void UnloadAsset(Object o) { }
    }

    public class TextAsset : Object { public string text { get; set; } = ""; }
}
