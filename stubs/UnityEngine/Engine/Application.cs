// Stand-in for Unity's Application, PlayerPrefs, Screen, Time, Debug and Resources (not Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        /// <summary>
        /// Always Android and never the editor here, whereas Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void Quit() { Engine.Log("application: quit"); }
        public static void OpenURL(string url) { Engine.Log("application: open url " + url); }
    }

    // Kept as JSON in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>(); }
        static Store store;
        static string storePath;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store S
        {
            get
            {
                if (store == null || storePath != FilePath)
                {
                    storePath = FilePath;
                    store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) : new Store();
                }
                return store;
            }
        }
        internal static void Reset() { store = null; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
        /// <summary>
        /// Writes the file on every SetInt; Unity keeps changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { S.ints[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480x800, unlike Unity, which reports the actual screen size.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
        public static bool showCursor { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/30 s per frame, with time = frameCount / 30; Unity measures real time.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time = frameCount / 30f; }
        internal static void Reset() { frameCount = 0; time = 0f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Log("error: " + message); }
        public static void LogException(Exception exception)
        {
            var st = exception.StackTrace;
            var at = st == null ? "" : " " + st.Split('\n')[0].Trim();
            Engine.Log("error: " + exception.GetType().Name + ": " + exception.Message + at);
        }
    }

    // Blank placeholders: a GameObject comes from the Engine's prefab list (a blank template when not registered), a
    // component type comes on a blank template object, other Object types are made blank; the same path gives the same asset.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static void Reset() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// Unity gives null for a path with no asset; this stub builds a placeholder for most types
        /// and returns the same one for the same path and type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1), key = path + "|" + systemTypeInstance.FullName;
            Object obj;
            if (loaded.TryGetValue(key, out obj)) return obj;
            var type = systemTypeInstance;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                obj = Engine.BuildPrefab(name);
                if (obj == null && type == typeof(GameObject)) obj = Template(name);
            }
            else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) obj = Template(name).AddComponent(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                obj = (Object)Activator.CreateInstance(type, true);
                obj.name = name;
            }
            if (obj != null) loaded[key] = obj;
            return obj;
        }

        static GameObject Template(string name)
        {
            bool was = Engine.buildingAsset; Engine.buildingAsset = true;
            try { return new GameObject(name); } finally { Engine.buildingAsset = was; }
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
