// Stand-in for Unity's Time, Screen, Input, Application, Debug, PlayerPrefs and Resources. Not Unity:
// time is simulated by Engine's frames, input is set by the host, PlayerPrefs live in a JSON file
// under persistentDataPath, Resources read src/Resources (copied to the output) and what the host
// registered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f, _fixedAccumulator;
        internal static bool inFixedStep;
        public static float timeScale { get { return _timeScale; } set { if (value < 0) throw new ArgumentException("timeScale"); _timeScale = value; } }
        /// <summary>
        /// Inside FixedUpdate this stays the frame's time here, while Unity returns fixedTime
        /// there.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : Engine.FrameTime * _timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            _timeScale = 1f; _fixedAccumulator = 0; time = 0; unscaledTime = 0; realtimeSinceStartup = 0; fixedTime = 0; frameCount = 0; fixedDeltaTime = 0.02f;
        }
        internal static void BeginFrame()
        {
            frameCount++;
            time += Engine.FrameTime * _timeScale;
            unscaledTime += Engine.FrameTime;
            realtimeSinceStartup += Engine.FrameTime;
            _fixedAccumulator += Engine.FrameTime * _timeScale;
        }
        internal static bool ConsumeFixedStep()
        {
            if (_fixedAccumulator < fixedDeltaTime) return false;
            _fixedAccumulator -= fixedDeltaTime;
            fixedTime += fixedDeltaTime;
            return true;
        }
    }

    public struct Resolution { public int width, height, refreshRate; }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed at a portrait phone unless the host sets them, while Unity reports
        /// the real display, and its width, height and dpi cannot be set.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode { A, E, R, S, X, Menu }

    /// <summary>Input as the host sets it: one finger (mirrored as the mouse, as on a phone) and keys pressed for a frame.</summary>
    public static class Input
    {
        private static Vector2? _finger, _lastFinger;
        private static bool _fingerDown, _fingerUp;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pressQueue = new HashSet<KeyCode>();
        private static Vector2? _pendingFinger;
        private static bool _pendingRelease;

        /// <summary>Host: puts the finger down, or moves it, at a screen pixel from the next frame on.</summary>
        public static void HostTouch(float x, float y) { _pendingFinger = new Vector2(x, y); _pendingRelease = false; }
        /// <summary>Host: lifts the finger on the next frame.</summary>
        public static void HostRelease() { _pendingRelease = true; }
        /// <summary>Host: presses a key for the next frame.</summary>
        public static void HostPressKey(KeyCode key) { _pressQueue.Add(key); }

        internal static void Reset()
        {
            _finger = _lastFinger = _pendingFinger = null; _fingerDown = _fingerUp = _pendingRelease = false;
            _keysDown.Clear(); _pressQueue.Clear();
        }
        internal static void BeginFrame()
        {
            _lastFinger = _finger;
            if (_pendingFinger.HasValue) { _fingerDown = _finger == null; _finger = _pendingFinger; _pendingFinger = null; }
            else if (_pendingRelease && _finger != null) { _fingerUp = true; _pendingRelease = false; }
            _keysDown.UnionWith(_pressQueue);
            _pressQueue.Clear();
        }
        internal static void EndFrame()
        {
            _fingerDown = false;
            if (_fingerUp) { _finger = null; _fingerUp = false; }
            _keysDown.Clear();
        }

        public static int touchCount { get { return _finger.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (!_finger.HasValue || index != 0) throw new ArgumentException("GetTouch: no finger " + index);
            var phase = _fingerDown ? TouchPhase.Began : _fingerUp ? TouchPhase.Ended : _lastFinger.HasValue && _lastFinger != _finger ? TouchPhase.Moved : TouchPhase.Stationary;
            // tapCount is always 1 here, while Unity counts quick successive taps of the same
            // finger.
            return new Touch { fingerId = 0, position = _finger.Value, deltaPosition = _lastFinger.HasValue ? _finger.Value - _lastFinger.Value : Vector2.zero, phase = phase, tapCount = 1 };
        }
        public static Vector3 mousePosition { get { return _finger ?? _lastFinger ?? Vector2.zero; } }
        public static bool GetMouseButton(int button) { return button == 0 && _finger.HasValue; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _fingerDown; }
        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
    }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Warning, Log, Exception }
    public enum StackTraceLogType { None, ScriptOnly }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian,
        Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, Unknown
    }

    /// <summary>This machine: a Linux player that is neither Android nor iOS.</summary>
    public static class Application
    {
        public static string persistentDataPath { get; set; } = "playerdata";
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string identifier { get; set; } = "com.studio.game";
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Setting it changes nothing here, since every frame is 1/60 s of simulated time, while in
        /// Unity it sets the frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Every URL the game opened, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Nothing is opened here, while Unity hands the URL to the system.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Ignored here, while Unity changes which log types carry a stack trace.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }
        public static event Action<string, string, LogType> logMessageReceived;
        /// <summary>
        /// The stack trace argument is always empty here, while Unity passes the trace of the
        /// logging call when one is recorded.
        /// </summary>
        internal static void RaiseLog(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("Log", Str(message)); Application.RaiseLog(Str(message), LogType.Log); }
        public static void LogWarning(object message) { Engine.Log("Warning", Str(message)); Application.RaiseLog(Str(message), LogType.Warning); }
        public static void LogError(object message) { Engine.Log("Error", Str(message)); Application.RaiseLog(Str(message), LogType.Error); }
        /// <summary>
        /// Listeners get only the exception's message here, while in Unity the message they get
        /// also starts with the exception type name, as the console line here does.
        /// </summary>
        public static void LogException(Exception ex) { Engine.Log("Exception", ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace); Application.RaiseLog(ex.Message, LogType.Exception); }
        private static string Str(object message) { return message == null ? "Null" : message.ToString(); }
    }

    /// <summary>Kept in persistentDataPath/playerprefs.json, written at the end of a frame after a change, on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        // Each value is kept with its kind, "int", "float" or "string", as Unity keeps them apart.
        private static Dictionary<string, string[]> _values = new Dictionary<string, string[]>();
        private static bool _dirty;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            _dirty = false;
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }
        internal static void FlushIfDirty() { if (_dirty) Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
            _dirty = false;
        }
        private static void Set(string key, string kind, string value) { _values[key] = new[] { kind, value }; _dirty = true; }
        private static string Get(string key, string kind) { return _values.TryGetValue(key, out var v) && v[0] == kind ? v[1] : null; }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { var v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { var v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (_values.Remove(key)) _dirty = true; }
        public static void DeleteAll() { _values.Clear(); _dirty = true; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (registry.TryGetValue(path, out var found))
                return type.IsInstanceOfType(found) ? found : (found as GameObject)?.GetComponent(type);
            return LoadFile(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string folder = path.TrimEnd('/') + "/";
            // Only paths in the registry are listed, so a file under Resources that was never
            // loaded as a ScriptableObject is not found, while Unity's LoadAll finds the assets in
            // the folder without any earlier Load.
            return registry.Keys.Where(k => folder == "/" || k.StartsWith(folder, StringComparison.Ordinal))
                .OrderBy(k => k, StringComparer.Ordinal).Select(k => Load(k, type)).Where(o => o != null).ToArray();
        }

        private static Object LoadFile(string path, Type type)
        {
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Root, path + ext);
                if (!File.Exists(file)) continue;
                string text = File.ReadAllText(file);
                if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
                {
                    var so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(text, so);
                    so.name = Path.GetFileName(path);
                    registry[path] = so;
                    return so;
                }
                // A new TextAsset is made on every Load here, while Unity returns the same asset
                // object each time; a ScriptableObject is kept in the registry above and so is
                // shared.
                if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(text) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class QualitySettings
    {
        public static int level { get; private set; } = 3;
        public static void DecreaseLevel() { if (level > 0) level--; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string here, while Unity gives an identifier of the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
    }
}
