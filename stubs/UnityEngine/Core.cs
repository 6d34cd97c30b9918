// Stand-in for the engine's static services: Time (a virtual clock), Debug (to stdout), PlayerPrefs
// (one JSON file in the data folder), Application, Screen, yield instructions and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        static float frameDelta;
        internal static bool inFixed;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void ResetClock()
        {
            time = unscaledTime = frameDelta = unscaledDeltaTime = fixedTime = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; inFixed = false;
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Fixed at true here, whereas Unity gives false in a release build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Write("log", message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Write("error", e.GetType().Name + ": " + e.Message + FirstFrame(e)); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }

        static string FirstFrame(Exception e)
        {
            var line = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
            return string.IsNullOrEmpty(line) ? "" : " (" + line + ")";
        }

        static void Write(string kind, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Engine.Out.WriteLine(kind + ": " + text);
            // Exceptions are raised as Error with an empty stack trace, whereas Unity passes
            // LogType.Exception and the trace.
            Application.RaiseLog(text, kind == "log" ? LogType.Log : kind == "warning" ? LogType.Warning : LogType.Error);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static bool loaded;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Values { get { if (!loaded) Load(); return values; } }

        /// <summary>The file keeps each kind apart: {"ints": {...}, "floats": {...}, "strings": {...}}.</summary>
        internal static void Load()
        {
            loaded = true;
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                foreach (var kind in doc.RootElement.EnumerateObject())
                    foreach (var p in kind.Value.EnumerateObject())
                        values[p.Name] = kind.Name == "ints" ? p.Value.GetInt32() : kind.Name == "floats" ? (object)(float)p.Value.GetDouble() : p.Value.GetString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            Func<Type, Dictionary<string, object>> kind = t => Values.Where(k => k.Value.GetType() == t).OrderBy(k => k.Key, StringComparer.Ordinal)
                .ToDictionary(k => k.Key, k => k.Value is float f ? (object)(double)f : k.Value);
            var file = new Dictionary<string, object> { { "ints", kind(typeof(int)) }, { "floats", kind(typeof(float)) }, { "strings", kind(typeof(string)) } };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static IEnumerable<KeyValuePair<string, object>> All { get { return Values.OrderBy(k => k.Key, StringComparer.Ordinal).ToArray(); } }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        /// <summary>The data folder: the environment variable GAMES_DATA_DIR, or .data/ under the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAMES_DATA_DIR");
                return Path.GetFullPath(string.IsNullOrEmpty(d) ? ".data" : d);
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// The platform and the editor flag are fixed here, while Unity reports the real ones.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = 60;

        /// <summary>URLs that the code asked to open (the host prints them).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Records and prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Engine.Out.WriteLine("open: " + url); }
        /// <summary>
        /// Only sets a flag for the host, while Unity closes the player.
        /// </summary>
        public static void Quit() { HostInput.QuitRequested = true; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at fixed values, while in Unity they are
        /// read-only and report the real window size.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        /// <summary>A device with no setting rotates freely; the engine starts each run there.</summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("GAMES_DEVICE_ID") ?? "device-0001"; } }
        /// <summary>
        /// A fixed value, not the device's memory.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class Handheld
    {
        /// <summary>
        /// Empty, so nothing vibrates.
        /// </summary>
        public static void Vibrate() { }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) { this.order = order; }
        public int order { get; private set; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The text is dropped, unlike Unity's attribute, which keeps it in its tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type a, Type b) { types = new[] { a, b }; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
}
