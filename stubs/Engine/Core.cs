// Stand-in for the Unity engine: Time, Debug, PlayerPrefs, Application, Screen and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Time // game time, advanced by Host.Step
    {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output instead of the Unity console and log file.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    // Kept in prefs.txt under Application.persistentDataPath, one "key<TAB>type:value" a line (\ \t \n \r
    // escaped), written on every change; read again when persistentDataPath changes.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> d;
        static string at;

        static Dictionary<string, string> D
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (d != null && at == f) return d;
                at = f;
                d = new Dictionary<string, string>();
                if (File.Exists(f))
                    foreach (string[] kv in File.ReadAllLines(f).Select(l => l.Split('\t')).Where(kv => kv.Length == 2))
                        d[Regex.Unescape(kv[0])] = Regex.Unescape(kv[1]);
                return d;
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static void Set(string key, string v)
        {
            if (v == null) D.Remove(key); else D[key] = v;
            // Every change rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or a normal quit.
            File.WriteAllLines(at, d.Select(kv => Esc(kv.Key) + "\t" + Esc(kv.Value)));
        }

        static string Get(string key, char type) => D.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, 'i'), out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value);
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static void DeleteKey(string key) => Set(key, null);
        public static void DeleteAll() { D.Clear(); Set("", null); }
    }

    public static class Application
    {
        static string data;

        // GAME_DATA_PATH, else <LocalApplicationData>/game; created when read. Settable by the host / tests.
        public static string persistentDataPath
        {
            get
            {
                data ??= Environment.GetEnvironmentVariable("GAME_DATA_PATH") is { Length: > 0 } e ? e
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
                Directory.CreateDirectory(data);
                return data;
            }
            set => data = value;
        }

        public static readonly List<string> openedURLs = new List<string>(); // host-visible record
        public static string loadedLevel;                                     // last scene asked for

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); openedURLs.Add(url); }

        // Scenes are not built: the name asked for is printed and recorded.
        public static void LoadLevelAsync(string name)
        {
            Console.WriteLine("LoadLevel: " + name);
            loadedLevel = name;
        }

        /// <summary>
        /// These are fixed values: the platform is always Android and the language always English,
        /// whatever the machine runs.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; }
        /// <summary>
        /// Setting the frame rate is ignored.
        /// </summary>
        public static int targetFrameRate { set { } }

        static Application() => Defaults();

        internal static void Defaults() // also on Host.Reset
        {
            openedURLs.Clear();
            loadedLevel = null;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 rather than read from the display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { OSXEditor = 0, Android = 11 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
