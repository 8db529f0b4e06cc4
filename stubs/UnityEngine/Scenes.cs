// Stand-in for Unity's scene loading (SceneManager, Scene, AsyncOperation) and PlayerPrefs. A scene is whatever
// builder the host registered under its name (EngineHost.RegisterScene); PlayerPrefs live in playerprefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string file;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                file = Path.Combine(Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? Directory.GetCurrentDirectory(), "playerprefs.txt");
                if (!File.Exists(file)) return data;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string value = Unescape(p[2]);
                    data[Unescape(p[1])] = p[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        // Host entry points (not Unity API): the keys, and one entry as text, for the example's `prefs`.
        public static IEnumerable<string> Keys() { return new List<string>(Data.Keys); }
        public static string Describe(string key) { return Data.TryGetValue(key, out object v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : null; }

        static void Set(string key, object value) { Data[key] = value; Save(); }

        // One line per key: type, key, value, tab separated, with backslash, tab and line breaks escaped.
        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Data)
            {
                string type = kv.Value is int ? "int" : "string";
                string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        // The next use reads the file again (from PLAYERPREFS_DIR as it is then), as a restarted game would.
        internal static void Reset() { data = null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";
        static string pending;
        static readonly List<(string name, AsyncOperation op)> loading = new List<(string, AsyncOperation)>();

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        // Loads at the start of the next frame.
        public static void LoadScene(string sceneName) { pending = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            loading.Add((sceneName, op));
            return op;
        }

        // A plain load wins and drops the async loads still waiting; otherwise the first async load allowed to activate.
        internal static void Process()
        {
            string name = pending;
            AsyncOperation op = null;
            if (name != null) loading.Clear();
            else
            {
                int i = loading.FindIndex(l => l.op.allowSceneActivation);
                if (i < 0) return;
                (name, op) = loading[i];
                loading.RemoveAt(i);
            }
            pending = null;
            active = name;
            EngineHost.LoadScene(name);
            if (op != null) op.isDone = true;
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
            loading.Clear();
        }
    }
}
