// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI, GL and Graphics; draw calls are recorded in GUI.Recorded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12,
        ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16,
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // One line per drawing call (GUI, GL, Graphics). The engine calls ClearRecord at the start of each frame,
        // so after a frame it holds everything that frame drew; ClearRecord also resets the GUI matrix.
        public static readonly List<string> Recorded = new List<string>();
        public static void ClearRecord()
        {
            matrix = Matrix4x4.identity;
            Recorded.Clear();
        }

        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void Label(Rect r, string text) => Record("Label", r, text);
        /// <summary>
        /// This stub ignores the style and records the same line as the plain overload, unlike
        /// Unity, which draws the text with the style's font, size, alignment and colour.
        /// </summary>
        public static void Label(Rect r, string text, GUIStyle style) => Record("Label", r, text);
        public static void DrawTexture(Rect r, Texture t) => Record("DrawTexture", r, t == null ? "(none)" : t.name);

        static void Record(string what, Rect r, string text)
        {
            string line = what + " " + Num(r.x, r.y, r.width, r.height) + " " + text;
            if (!matrix.isIdentity)
                line += " rotated " + Num(MathF.Atan2(matrix[1, 0], matrix[0, 0]) * Mathf.Rad2Deg);
            Recorded.Add(line);
        }

        internal static string Num(params float[] v)
        {
            var s = Array.ConvertAll(v, f => f.ToString("0.##", CultureInfo.InvariantCulture));
            return v.Length == 1 ? s[0] : "(" + string.Join(", ", s) + ")";
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            Vector3 p = pivot;
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one)
                * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public static class GL
    {
        public const int LINES = 1;
        static int mode = -1, vertices;

        public static void Begin(int m) { mode = m; vertices = 0; }
        /// <summary>
        /// This stub has an empty body, so the colour is dropped and never recorded, unlike Unity,
        /// which sets the colour of the vertices that follow.
        /// </summary>
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) => vertices++;
        public static void End()
        {
            GUI.Recorded.Add("GL " + (mode == LINES ? "LINES" : mode.ToString()) + " " + vertices + " vertices");
            mode = -1;
        }
    }

    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 m)
        {
            Vector3 p = m.MultiplyPoint3x4(Vector3.zero);
            GUI.Recorded.Add("DrawMeshNow " + (mesh == null ? "(none)" : mesh.name) + " " + GUI.Num(p.x, p.y, p.z));
        }
    }
}
