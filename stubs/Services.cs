// Stand-in for Unity's services: logging, PlayerPrefs kept in a file, the application and screen,
// the fixed frame clock, touch and key input fed by the start program or a test, Resources, WWW and GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged, for the screen print and tests.</summary>
        public static readonly List<string> logs = new List<string>();

        public static void Log(object message)
        {
            logs.Add(Convert.ToString(message, CultureInfo.InvariantCulture));
            Console.WriteLine("log: " + message);
        }

        public static void LogError(object message) { Log("error: " + message); }

        public static void LogException(Exception e) { Log("exception: " + e); }
    }

    /// <summary>Settings kept as "key=value" lines in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                    }
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values().TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(GetString(key), CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? float.Parse(GetString(key), CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>GAME_PLATFORM names the platform (Android, IPhonePlayer, ...); by default it is not Android.</summary>
        public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;

        /// <summary>GAME_DATA_PATH names the folder; by default "saves" in the working folder.</summary>
        public static string persistentDataPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "saves"); }
        }

        public static int targetFrameRate;

        public static void Quit() { Player.quit = true; }

        public static void OpenURL(string url) { Debug.Log("open url: " + url); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen;
    }

    public static class Time
    {
        /// <summary>A fixed step of 1/60 s, so every run is repeatable.</summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)Player.time; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Fed by the start program or a test: the fingers on the screen this frame and the keys held.</summary>
    public static class Input
    {
        public static bool touchSupported = true;
        public static bool multiTouchEnabled;
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> lastFrameKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static int touchCount { get { return touches.Length; } }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastFrameKeys.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        internal static void Reset()
        {
            touches = new Touch[0];
            keys.Clear();
            lastFrameKeys.Clear();
            touchSupported = true;
        }

        internal static void EndFrame()
        {
            lastFrameKeys.Clear();
            lastFrameKeys.UnionWith(keys);
        }
    }

    public static class Resources
    {
        /// <summary>The game ships no art here; a missing asset loads as null, as in Unity.</summary>
        public static T Load<T>(string path) where T : Object { return null; }
    }

    /// <summary>Reads a file:// address at once.</summary>
    public class WWW
    {
        public readonly bool isDone = true;
        public readonly string error;
        public readonly byte[] bytes;

        WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = "cannot read " + url;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public void Dispose() { }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
