// Stand-in for Debug, Application, PlayerPrefs, SystemInfo and Resources. The data folder is CARWASH_DATA
// (default ./carwash-data); PlayerPrefs live in its playerprefs.json, the device id in its device-id.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object Lock = new object();
        static void Print(string kind, object message)
        {
            lock (Lock) { Console.Out.WriteLine("[" + kind + "] " + (message ?? "Null")); Console.Out.Flush(); }
        }
        public static void Log(object message) => Print("log", message);
        public static void LogWarning(object message) => Print("warning", message);
        public static void LogError(object message) => Print("error", message);
        /// <summary>As Unity's console: "Type: message" and the stack trace.</summary>
        public static void LogException(Exception e)
        {
            // The stack trace without the reflection frames of the stand-in's own calls.
            var lines = (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.Engine.Call("));
            Print("error", e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", lines));
        }
    }

    public static class Application
    {
        static string _dataFolder;
        /// <summary>CARWASH_DATA (default ./carwash-data) as an absolute path, created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataFolder == null)
                {
                    var env = Environment.GetEnvironmentVariable("CARWASH_DATA");
                    _dataFolder = Path.GetFullPath(string.IsNullOrEmpty(env) ? "carwash-data" : env);
                }
                Directory.CreateDirectory(_dataFolder);
                return _dataFolder;
            }
        }
        public static string version
        {
            // Comes from CARWASH_VERSION, or 1.0 when that is unset, rather than from the version
            // set in the player settings as in Unity.
            get { var v = Environment.GetEnvironmentVariable("CARWASH_VERSION"); return string.IsNullOrEmpty(v) ? "1.0" : v; }
        }
        /// <summary>Sets Engine.QuitRequested; the example ends the run.</summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static Store _store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store S
        {
            get
            {
                if (_store == null)
                {
                    try { _store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
                    _store ??= new Store();
                }
                return _store;
            }
        }
        static void Remove(string key) { S.Ints.Remove(key); S.Floats.Remove(key); S.Strings.Remove(key); }

        public static bool HasKey(string key) => S.Ints.ContainsKey(key) || S.Floats.ContainsKey(key) || S.Strings.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each set rewrites the whole file at once. Unity keeps changes in memory until Save or a
        /// normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); S.Ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); S.Strings[key] = value ?? ""; Save(); }
        public static void Save()
        {
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }
    }

    public static class SystemInfo
    {
        static string _id;
        /// <summary>A GUID made the first time for a data folder and kept there (device-id.txt).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_id != null) return _id;
                var path = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(path)) _id = File.ReadAllText(path).Trim();
                if (string.IsNullOrEmpty(_id)) { _id = Guid.NewGuid().ToString("N"); File.WriteAllText(path, _id); }
                return _id;
            }
        }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from the first file named &lt;path&gt;.* under &lt;AppContext.BaseDirectory&gt;/Resources; null when missing.</summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            // Only TextAsset loads are served; every other type gives null, unlike Unity, which
            // loads any asset type found under Resources.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
        }
    }
}
