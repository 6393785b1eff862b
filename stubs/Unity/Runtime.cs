// Stand-in for Unity's runtime services (UnityEngine): time, input, logging, saved prefs, resources, coroutines, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        static int frames;
        static float delta;
        static float scale = 1f;

        public static float deltaTime { get { return delta; } }
        public static float time { get { return (float)now; } }
        public static int frameCount { get { return frames; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance()
        {
            frames++;
            // Each frame here lasts a fixed 1/60 s times timeScale, and
            // Application.targetFrameRate does not change that; Unity instead measures deltaTime
            // from the real length of each frame.
            delta = scale / 60f;
            now += delta;
        }

        internal static void Reset()
        {
            now = 0;
            frames = 0;
            delta = 0;
            scale = 1f;
        }
    }

    /// <summary>
    /// A host tap is the left mouse button, down for that one frame; there are no touches.
    /// </summary>
    public static class Input
    {
        internal static bool tapped;

        public static int touchCount { get { return 0; } }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && tapped;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && tapped;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // These write to standard output, the last two with a "Warning: " or "Error: " prefix;
            // Unity sends them to its console and log instead.
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// This stub only stores the value; in Unity, setting it changes the rate at which frames
        /// are rendered.
        /// </summary>
        public static int targetFrameRate { get; set; }
    }

    /// <summary>
    /// Kept in memory; written to and read from a file only when the host names one.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        /// <summary>
        /// Host-only: reads the prefs from this file, which every change then rewrites.
        /// </summary>
        public static void UseFile(string path)
        {
            file = path;
            if (!File.Exists(path)) return;

            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : parts[1] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture)
                    : (object)parts[2];
            }
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        static void Save()
        {
            if (file == null) return;

            var lines = new List<string>();
            foreach (var pair in values)
            {
                var type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(file, lines);
        }

        internal static void Reset()
        {
            values.Clear();
            file = null;
        }
    }

    public static class Resources
    {
        static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (var (assetPath, asset) in assets)
            {
                if (assetPath == path && asset is T t) found.Add(t);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Host-only: puts an asset in a Resources folder.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            assets.Add((path, asset));
        }

        internal static void Reset()
        {
            assets.Clear();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Resumes after the frame's Updates: at once after a WaitForSeconds of scaled time, else on
    /// the next frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int wakeFrame;
        internal double wakeTime;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string requested;

        /// <summary>
        /// The load happens at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            requested = sceneName;
        }

        /// <summary>
        /// Host-only: the code that builds a scene, run each time it loads.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        internal static bool LoadRequested()
        {
            if (requested == null) return false;

            var build = builders[requested];
            requested = null;
            Engine.Load(build);
            return true;
        }

        internal static void Reset()
        {
            requested = null;
        }
    }
}
