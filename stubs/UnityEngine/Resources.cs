// Stand-in for the Unity engine (UnityEngine): Resources.Load from the files under Resources.Root.
//
// Files by extension: .json a view (prefab: a GameObject asset, no life cycle until instantiated), .txt a
// TextAsset, .png a blank Texture2D of the file's size, .ttf a Font, .wav an AudioClip of the file's length;
// the asset is named after the file. Each file is loaded once and then shared.
//
// View format, one node per GameObject:
//   {"name": "Form", "tag": "Player", "layer": 8 or "NGUI", "active": false, "position": [x, y, z] (local),
//    "scale": [x, y, z], "components": [{"type": "UILabel", "text": "Play", ...}], "children": [ nodes ]}
// A component's "type" is a class name (global namespace, else UnityEngine). Every other key sets the field or
// settable property of that name (any visibility). Values: numbers, strings, booleans; enums by name or number;
// arrays (T[] or List<T>; numbers to Vector2/3/4 or Color when the field is one); objects for [Serializable]
// classes; "#A/B" the node at path A/B under the root ("#" the root), and "res:Path" Resources.Load(Path), each
// given as the field's type (GameObject, Transform or the node's component).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] extensions = { ".json", ".txt", ".png", ".ttf", ".wav" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path)
        {
            foreach (string ext in extensions)
            {
                string file = Path.GetFullPath(Path.Combine(Root, path + ext));
                if (File.Exists(file)) return cache.TryGetValue(file, out Object asset) ? asset : cache[file] = LoadFile(file, ext);
            }
            return null;
        }

        static Object LoadFile(string file, string ext)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (ext)
            {
                case ".json": return new ViewLoader().Load(file, name);
                case ".txt": asset = new TextAsset { text = File.ReadAllText(file) }; break;
                case ".png":
                    byte[] h = new byte[24];
                    using (FileStream s = File.OpenRead(file)) s.ReadExactly(h, 0, Math.Min(24, (int)s.Length));
                    asset = new Texture2D(BigEndian(h, 16), BigEndian(h, 20));
                    break;
                case ".wav": asset = new AudioClip { length = WavSeconds(File.ReadAllBytes(file)) }; break;
                default: asset = new Font(); break;
            }
            asset.name = name;
            return asset;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        // The RIFF chunks: bytes per second from "fmt ", then the size of "data".
        static float WavSeconds(byte[] w)
        {
            int rate = 0;
            for (int i = 12; i + 8 <= w.Length; i += 8 + BitConverter.ToInt32(w, i + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(w, i, 4);
                if (id == "fmt ") rate = BitConverter.ToInt32(w, i + 16);
                else if (id == "data") return rate > 0 ? (float)BitConverter.ToInt32(w, i + 4) / rate : 0;
            }
            return 0;
        }

        sealed class ViewLoader
        {
            string file;
            GameObject root;
            readonly List<(Component c, JsonElement json)> pending = new List<(Component, JsonElement)>();

            public GameObject Load(string file, string name)
            {
                this.file = file;
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                root = Node(doc.RootElement, null);
                if (!doc.RootElement.TryGetProperty("name", out _)) root.name = name;
                // Fields are set once every node exists, so "#path" can point anywhere in the view.
                foreach (var (c, json) in pending)
                    foreach (JsonProperty p in json.EnumerateObject())
                        if (p.Name != "type") Set(c, p.Name, p.Value);
                return root;
            }

            Exception Error(string what) => new InvalidDataException(file + ": " + what);

            GameObject Node(JsonElement n, Transform parent)
            {
                var go = new GameObject(n.TryGetProperty("name", out var v) ? v.GetString() : "GameObject", false);
                if (parent != null) go.transform.AttachTo(parent);
                if (n.TryGetProperty("tag", out v)) go.tag = v.GetString();
                if (n.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
                if (n.TryGetProperty("active", out v)) go.activeFlag = v.GetBoolean();
                if (n.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Value(v, typeof(Vector3));
                if (n.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Value(v, typeof(Vector3));
                if (n.TryGetProperty("components", out v))
                    foreach (JsonElement c in v.EnumerateArray())
                    {
                        string typeName = c.GetProperty("type").GetString();
                        Type t = FindType(typeName) ?? throw Error("no component type " + typeName);
                        pending.Add((t == typeof(Transform) ? go.transform : go.Add(t, true), c));
                    }
                if (n.TryGetProperty("children", out v))
                    foreach (JsonElement c in v.EnumerateArray()) Node(c, go.transform);
                return go;
            }

            static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

            static Type FindType(string name)
            {
                if (types.TryGetValue(name, out Type t)) return t;
                // Script assemblies are loaded lazily; bring in everything the loaded ones reference.
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (IOException) { }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if ((t = a.GetType(name) ?? a.GetType("UnityEngine." + name)) != null && typeof(Component).IsAssignableFrom(t)) break;
                    else t = null;
                return t == null ? null : types[name] = t;
            }

            void Set(object target, string member, JsonElement v)
            {
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    if (t.GetField(member, all) is FieldInfo f) { f.SetValue(target, Value(v, f.FieldType)); return; }
                    if (t.GetProperty(member, all) is PropertyInfo p && p.CanWrite) { p.SetValue(target, Value(v, p.PropertyType)); return; }
                }
                throw Error(target.GetType().Name + " has no field " + member);
            }

            object Value(JsonElement v, Type t)
            {
                switch (v.ValueKind)
                {
                    case JsonValueKind.Null: return null;
                    case JsonValueKind.True: case JsonValueKind.False: return v.GetBoolean();
                    case JsonValueKind.Number:
                        if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                        return Convert.ChangeType(v.GetDouble(), t == typeof(object) ? typeof(double) : t, CultureInfo.InvariantCulture);
                    case JsonValueKind.String:
                        string s = v.GetString();
                        if (s.StartsWith("#"))
                        {
                            Transform node = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
                            return As(node?.gameObject ?? throw Error("no node " + s), t);
                        }
                        if (s.StartsWith("res:")) return As(Resources.Load(s.Substring(4)) ?? throw Error("no resource " + s), t);
                        if (t.IsEnum) return Enum.Parse(t, s, true);
                        return t == typeof(string) || t == typeof(object) ? s : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                    case JsonValueKind.Array:
                        JsonElement[] items = v.EnumerateArray().ToArray();
                        float F(int i) => i < items.Length ? items[i].GetSingle() : 1f;
                        if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
                        if (t == typeof(Vector3)) return new Vector3(F(0), F(1), items.Length > 2 ? F(2) : 0);
                        if (t == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
                        if (t == typeof(Color)) return new Color(F(0), F(1), F(2), F(3));
                        Type e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : throw Error("an array for a " + t.Name);
                        IList list = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
                        for (int i = 0; i < items.Length; i++)
                            if (t.IsArray) list[i] = Value(items[i], e);
                            else list.Add(Value(items[i], e));
                        return list;
                    default:
                        object o = Activator.CreateInstance(t, true);
                        foreach (JsonProperty p in v.EnumerateObject()) Set(o, p.Name, p.Value);
                        return o;
                }
            }

            object As(Object o, Type t)
            {
                if (t.IsInstanceOfType(o)) return o;
                GameObject go = o as GameObject ?? (o as Component)?.gameObject;
                if (go != null && t == typeof(GameObject)) return go;
                if (go != null && go.GetComponent(t) is Component c) return c;
                throw Error(o.name + " is no " + t.Name);
            }
        }
    }
}
