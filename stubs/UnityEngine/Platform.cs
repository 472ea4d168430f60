// Stand-in for UnityEngine (the engine): the platform side — Debug (console), Application, PlayerPrefs
// (a key file under persistentDataPath) and Resources (registered assets, else PNGs under src/Resources).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        /// <summary>
        /// Errors go to standard output with an "Error: " prefix, unlike Unity, which logs them as
        /// errors in its console and player log.
        /// </summary>
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    public enum SystemLanguage
    {
        English, French, Spanish, Italian, Portuguese, Russian, German, Chinese, ChineseSimplified, ChineseTraditional, Japanese
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        static string dataPath;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// A fixed "1.0" here, unlike Unity, which returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static bool isEditor { get { return false; } }
        // Android unless a test plays as another build (e.g. IPhonePlayer for the store's restore).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string bundleIdentifier { get { return "com.example.game"; } }
        /// <summary>
        /// Only stored here, unlike Unity, where the player uses it to cap the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string p = dataPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-data");
                Directory.CreateDirectory(p);
                return p;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    // Values live in a cache loaded lazily from <persistentDataPath>/PlayerPrefs.txt (one "kind key value"
    // line each, tab-separated and escaped) and written back on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Drop() { values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (!File.Exists(file)) return values;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3) continue;
                    string key = Unescape(f[1]), v = Unescape(f[2]);
                    if (f[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (f[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else values[key] = v;
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else b.Append(c);
            }
            return b.ToString();
        }

        public static void Save()
        {
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float fl ? fl.ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                b.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, b.ToString());
        }

        /// <summary>
        /// Each set writes the whole file at once, whereas Unity writes preferences to disk on Save
        /// or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T fallback)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T t ? t : fallback;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string name, Object asset) { assets[name] = asset; }

        public static Object Load(string name)
        {
            Object found;
            if (assets.TryGetValue(name, out found)) return found;
            string dir = Host.ResourcesPath;
            if (dir == null) return null;
            string file = Path.Combine(dir, name + ".png");
            if (!File.Exists(file)) return null;
            Texture2D tex = Texture2D.FromPng(File.ReadAllBytes(file));
            tex.name = Path.GetFileName(name);
            assets[name] = tex;
            return tex;
        }

        public static T Load<T>(string name) where T : Object { return Load(name) as T; }
    }
}
