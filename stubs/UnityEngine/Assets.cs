// Stand-in for the Unity engine (UnityEngine): assets (textures with real pixels, materials, shaders, meshes, fonts, audio clips, text).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Textures keep real CPU-side pixels and can encode them to PNG, while shaders, materials and
    /// meshes only hold the values the game sets.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge, whatever wrapMode says; Unity
        /// repeats them when the mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub has no GPU copy, so it does
        /// nothing.
        /// </summary>
        public void Apply() { }

        // Copies the screen area into the texture. Nothing is drawn, so the screen holds what the rendering
        // camera cleared it to (its background colour), or black outside a camera render.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Camera cam = Camera.current;
            Color c = cam != null && cam.clearFlags == CameraClearFlags.Color ? cam.backgroundColor : Color.black;
            if (format == TextureFormat.RGB24) c.a = 1;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, c);
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        z.WriteByte(Byte(c.r)); z.WriteByte(Byte(c.g)); z.WriteByte(Byte(c.b));
                        if (alpha) z.WriteByte(Byte(c.a));
                    }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var head = new byte[13];
            BE(head, 0, width); BE(head, 4, height);
            head[8] = 8; head[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BE(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BE(b, 8 + data.Length, (int)~crc);
            s.Write(b);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with that name; Unity returns null for an unknown shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }
        // Shader source text: the shader takes the name given after `Shader "`.
        public Material(string shaderSource)
        {
            string[] parts = shaderSource.Split('"');
            shader = new Shader { name = parts.Length > 1 ? parts[1] : "" };
        }

        T Get<T>(string prop) => props.TryGetValue(prop, out var v) && v is T t ? t : default;
        public Texture mainTexture { get => Get<Texture>("_MainTex"); set => props["_MainTex"] = value; }
        public void SetFloat(string prop, float f) => props[prop] = f;
        public float GetFloat(string prop) => Get<float>(prop);
        public void SetVector(string prop, Vector4 v) => props[prop] = v;
        // Shaders here are single-pass.
        public int passCount => 1;
        public bool SetPass(int pass) => pass == 0;
    }

    public class Mesh : Object
    {
        // Arrays are copied in and out, as Unity does.
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])value.Clone(); Recalculate(); } }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        /// <summary>
        /// These three return the stored array itself; Unity returns copies.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv1 { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; private set; }
        void Recalculate()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class TextAsset : Object
    {
        public string text { get; set; }
    }
}
