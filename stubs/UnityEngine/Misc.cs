// Stand-in for the Unity engine (UnityEngine): Time, Input, PlayerPrefs, Debug, Application, Screen, settings, Resources, Android and other plain services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

public static class Time {
    internal static double t, ut;
    public static float time => (float)t;
    public static float unscaledTime => (float)ut;
    /// <summary>
    /// This is a frame clock here: it grows by one sixtieth of a second per tick, while Unity's
    /// counts real seconds since start-up.
    /// </summary>
    public static float realtimeSinceStartup => (float)ut;
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float timeScale { get; set; } = 1;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static int frameCount { get; private set; }
    /// <summary>
    /// Every tick is exactly one sixtieth of a second, whatever real time passed; Unity measures
    /// each frame's real duration.
    /// </summary>
    internal static void tick() { frameCount++; unscaledDeltaTime = 1f / 60; deltaTime = unscaledDeltaTime * timeScale; t += deltaTime; ut += 1.0 / 60; }
    internal static void reset() { t = ut = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; }
}

public enum KeyCode { None = 0, Escape = 27, Space = 32, C = 99 }

public static class Input {
    public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0;
    public static Vector3 acceleration => Host.tilt;
}

public static class PlayerPrefs { // values kept as type letter + text, written through to Host.PrefsFile
    static Dictionary<string, string> d = new Dictionary<string, string>();
    static string from;
    static Dictionary<string, string> D {
        get {
            if (Host.PrefsFile != from) { from = Host.PrefsFile; d = File.Exists(from) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(from)) : new Dictionary<string, string>(); }
            return d;
        }
    }
    internal static void reset() { d = new Dictionary<string, string>(); from = null; }
    static string get(string key, char type) => D.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;
    /// <summary>
    /// Every Set writes the whole store to the file at once; Unity writes to disk on Save or when
    /// the application quits.
    /// </summary>
    static void set(string key, string v) { D[key] = v; Save(); }
    public static void SetInt(string key, int value) => set(key, "i" + value);
    public static int GetInt(string key, int defaultValue = 0) => get(key, 'i') is string v ? int.Parse(v) : defaultValue;
    public static void SetFloat(string key, float value) => set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));
    public static float GetFloat(string key, float defaultValue = 0) => get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static void SetString(string key, string value) => set(key, "s" + value);
    public static string GetString(string key, string defaultValue = "") => get(key, 's') ?? defaultValue;
    public static bool HasKey(string key) => D.ContainsKey(key);
    public static void Save() { if (D != null && from != null) File.WriteAllText(from, JsonSerializer.Serialize(d)); }
}

public static class Debug {
    static void line(string prefix, object message) => Console.WriteLine(prefix + (message + "").Replace("\r", "").Replace("\n", " | "));
    public static void Log(object message) => line("", message);
    public static void Log(object message, Object context) => line("", message);
    public static void LogError(object message) => line("[error] ", message);
    public static void LogError(object message, Object context) => line("[error] ", message);
}

public static class Application {
    public static void LoadLevel(string name) => Host.pendingLevel = name;
    public static string loadedLevelName => Host.scene;
    /// <summary>
    /// This only prints the URL; Unity opens it.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    public static int targetFrameRate { get; set; } = -1;
}

public static class Screen {
    /// <summary>
    /// The size is fixed at 1920 by 1080 here; Unity reports the real screen size.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
    public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
}
public sealed class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

public static class QualitySettings {
    static int level = 1;
    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    public static int GetQualityLevel() => level;
}

public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
public static class RenderSettings {
    public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    public static Color fogColor { get; set; }
    public static float fogDensity { get; set; }
    public static Color ambientLight { get; set; }
}

public static class Resources {
    public static Object Load(string path) => Host.resources.TryGetValue(path, out Object o) ? o : null;
}

public class AssetBundle : Object { // no bundles here: nothing loads
    public Object LoadAsset(string name) => null;
    public void Unload(bool unloadAllLoadedObjects) { }
}

public class WWW { }

public class TouchScreenKeyboard { }

public delegate void AndroidJavaRunnable();
public class AndroidJavaObject : IDisposable { // calls are printed; a runnable argument is run
    string cls;
    public AndroidJavaObject(string className, params object[] args) { cls = className; }
    public void Call(string methodName, params object[] args) {
        Console.WriteLine("[android] " + cls + "." + methodName + " " + string.Join(", ", args));
        foreach (object a in args) (a as AndroidJavaRunnable)?.Invoke();
    }
    public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
    public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(cls + "." + fieldName) : default(T);
    public void Dispose() { }
}
public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.SceneManagement {
public static class SceneManager { }
}

namespace UnityEngine.iOS {
public enum DeviceGeneration { Unknown = 0 }
}
