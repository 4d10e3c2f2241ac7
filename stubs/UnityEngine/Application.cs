// Stand-in for Unity's Application, PlayerPrefs and Screen (UnityEngine): paths and platform from Engine.Init,
// PlayerPrefs in a text file under persistentDataPath, a 960x540 screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static string persistentDataPath { get; internal set; } = "";
        public static string dataPath { get; internal set; } = "";
        /// <summary>
        /// A fixed identifier, where Unity returns the one set in the player settings.
        /// </summary>
        public static string bundleIdentifier => "com.game.shooter";
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always English, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>
        /// Only raises Engine.Quitting, where Unity closes the player and ignores the call in the
        /// editor.
        /// </summary>
        public static void Quit() => Engine.Quitting = true;
    }

    // one "type key value" line per key; value escaped on one line
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, (char t, string v)> prefs = new SortedDictionary<string, (char, string)>(StringComparer.Ordinal);
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        internal static void Load()
        {
            prefs.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length == 3) prefs[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
            }
        }
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in prefs) lines.Add(kv.Value.t + "\t" + Escape(kv.Key) + "\t" + Escape(kv.Value.v));
            File.WriteAllLines(FilePath, lines);
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => prefs[key] = ('i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => prefs[key] = ('s', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v.t == 'i' ? int.Parse(v.v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v.t == 's' ? v.v : defaultValue;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 540;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// The new size is recorded at once and fullscreen is ignored, where Unity applies the
        /// change when the frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height;
        }
    }
}
