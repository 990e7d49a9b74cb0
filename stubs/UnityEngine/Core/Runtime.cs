// Stand-in for the Unity engine (not Unity's code): Time, Screen, Application, Debug, PlayerPrefs, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 60f;
        internal static double _time, _unscaled, _real;
        public static float timeScale = 1f;
        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_real;
        public static float deltaTime { get; private set; } = Frame;
        public static float unscaledDeltaTime => Frame;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Every frame adds a fixed 1/60 s, scaled by timeScale for deltaTime and time.
        /// realtimeSinceStartup and the unscaled clock also step by 1/60 s. Unity instead measures
        /// the real time each frame took.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            deltaTime = Frame * timeScale;
            _time += deltaTime;
            _unscaled += Frame;
            _real += Frame;
        }

        // realtimeSinceStartup stays monotonic across resets (simulated "since the process started").
        internal static void Reset()
        {
            _time = _unscaled = 0;
            timeScale = 1f;
            deltaTime = Frame;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 by 1280, where Unity reports the actual screen.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
    // What Unity throws when a destroyed object is still used.
    public class MissingReferenceException : Exception { public MissingReferenceException(string name) : base("The object of type " + name + " has been destroyed but you are still trying to access it.") { } }

    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        // Raised only for logs made on the main thread (the one that reset the host), as in Unity.
        public static event LogCallback logMessageReceived;
        static int _mainThread;
        internal static void ResetLog() { logMessageReceived = null; _mainThread = Environment.CurrentManagedThreadId; }
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate = -1;
        internal static string DefaultPersistentDataPath => Path.Combine(Path.GetTempPath(), "candles-save");
        public static string persistentDataPath { get; internal set; } = DefaultPersistentDataPath;
        /// <summary>
        /// The URL is only written to the host output; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Host.Output("open url: " + url);

        internal static void Raise(string condition, string stack, LogType type)
        {
            if (logMessageReceived == null || Environment.CurrentManagedThreadId != _mainThread) return;
            foreach (LogCallback d in logMessageReceived.GetInvocationList())
                try { d(condition, stack, type); } catch { }
        }
    }

    public static class Debug
    {
        static void Emit(string prefix, string msg, string stack, LogType type)
        {
            Host.Output(prefix + msg);
            Application.Raise(msg, stack, type);
        }
        static string Str(object o) => o == null ? "Null" : o.ToString();

        public static void Log(object message) => Emit("log: ", Str(message), "", LogType.Log);
        public static void LogError(object message) => Emit("error: ", Str(message), "", LogType.Error);
        public static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string cond = e.GetType().Name + ": " + e.Message, stack = e.StackTrace ?? "";
            string first = stack.Split('\n')[0].Trim();
            Host.Output("exception: " + cond + (first.Length > 0 ? "\n  " + first : ""));
            Application.Raise(cond, stack, LogType.Exception);
        }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> _d;
        static Dictionary<string, object> D { get { if (_d == null) Load(); return _d; } }
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Load()
        {
            _d = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.String) _d[p.Name] = p.Value.GetString();
                    else if (p.Value.ValueKind == JsonValueKind.Number) _d[p.Name] = p.Value.GetInt32();
                }
            }
            catch (Exception e) { Debug.LogError("PlayerPrefs: can't read " + FilePath + ": " + e.Message); }
        }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var sorted = new SortedDictionary<string, object>(D, StringComparer.Ordinal);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(sorted, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>
        /// Every change rewrites the whole JSON file at once, whereas Unity keeps changes until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, object v) { D[key] = v; Write(); }
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) Write(); }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts import this namespace but call nothing in it; there is a single scene.
    public static class SceneManager { }
}
