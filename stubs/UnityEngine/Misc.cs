// Stand-in for the Unity engine (UnityEngine): Debug, PlayerPrefs, LayerMask, Screen, quality and render settings, attributes, small enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[warn] ", message);
        public static void LogError(object message) => Write("[error] ", message);
        static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
    }

    // Kept in <Folder>/PlayerPrefs.txt, one "key<TAB>type<TAB>value" line per key (tab, newline, backslash escaped).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, (char type, string value)> prefs = new Dictionary<string, (char, string)>();
        static string folder;

        public static string Folder
        {
            get => folder ??= Path.Combine(Directory.GetCurrentDirectory(), "prefs");
            set { folder = value; Load(); }
        }
        static string FilePath => Path.Combine(Folder, "PlayerPrefs.txt");

        static void Load()
        {
            prefs.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length == 3 && p[1].Length == 1) prefs[Unescape(p[0])] = (p[1][0], Unescape(p[2]));
            }
        }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in prefs) sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.type).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, sb.ToString());
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        static void EnsureLoaded() { if (folder == null) Folder = Folder; }
        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { EnsureLoaded(); prefs[key] = (type, value); Save(); }
        static bool TryGet(string key, char type, out string value)
        {
            EnsureLoaded();
            bool ok = prefs.TryGetValue(key, out var v) && v.type == type;
            value = v.value;
            return ok;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => TryGet(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => TryGet(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => TryGet(key, 's', out var v) ? v : defaultValue;
        public static bool HasKey(string key) { EnsureLoaded(); return prefs.ContainsKey(key); }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers;
        public int value;
        public static implicit operator int(LayerMask m) => m.value;

        // The project's layer settings: "Default" plus the "<name> <index>" lines of Layers.txt beside the program.
        static Dictionary<string, int> Layers()
        {
            if (layers != null) return layers;
            // Only Default is built in here. Unity's other built-in layers, such as Ignore Raycast
            // at 2 and Water at 4, resolve here only when Layers.txt lists them, and otherwise
            // give -1.
            var d = new Dictionary<string, int> { ["Default"] = 0 };
            string file = Path.Combine(AppContext.BaseDirectory, "Layers.txt");
            if (File.Exists(file))
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    int sp = line.LastIndexOf(' ');
                    if (sp > 0 && int.TryParse(line.Substring(sp + 1), out int n)) d[line.Substring(0, sp).Trim()] = n;
                }
            return layers = d;
        }
        public static int NameToLayer(string name) => Layers().TryGetValue(name, out int n) ? n : -1;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        // The desktop's resolution.
        public static Resolution currentResolution { get; } = new Resolution { width = 1920, height = 1080 };
        /// <summary>
        /// The fullscreen argument is ignored and width and height change at once, whereas Unity
        /// applies a resolution switch only after the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class QualitySettings
    {
        static int level;
        public static float lodBias { get; set; } = 1;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class RenderSettings
    {
        public static float fogDensity { get; set; } = 0.01f;
    }

    public static class SystemInfo
    {
        // Set by the host for a device that has one.
        public static bool supportsGyroscope { get; set; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, LinuxPlayer = 13, FlashPlayer = 15 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }

    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
