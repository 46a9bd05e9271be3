// Stand-in for the Unity engine (UnityEngine): Input, KeyCode, Touch, TouchPhase; the state is set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    // Held, pressed-this-frame and released-this-frame sets for one kind of input.
    class Presses<T>
    {
        public readonly HashSet<T> Held = new HashSet<T>(), Down = new HashSet<T>(), Up = new HashSet<T>();
        public void Set(T k, bool pressed)
        {
            if (pressed && Held.Add(k)) Down.Add(k);
            else if (!pressed && Held.Remove(k)) Up.Add(k);
        }
        public void NextFrame() { Down.Clear(); Up.Clear(); }
        public void Reset() { Held.Clear(); NextFrame(); }
    }

    public static class Input
    {
        static readonly Presses<string> buttons = new Presses<string>();
        static readonly Presses<KeyCode> keys = new Presses<KeyCode>();
        static readonly Presses<int> mouse = new Presses<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }

        // Host side (not Unity API).
        public static void SetButton(string name, bool pressed) => buttons.Set(name, pressed);
        public static void SetKey(KeyCode key, bool pressed) => keys.Set(key, pressed);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetMouse(Vector3 position, int button, bool down) { mousePosition = position; mouse.Set(button, down); }
        // Touches last one frame: NextFrame clears them.
        public static void SetTouches(params Touch[] touches) => touchList = touches ?? new Touch[0];
        public static void NextFrame() { buttons.NextFrame(); keys.NextFrame(); mouse.NextFrame(); touchList = new Touch[0]; }
        public static void Reset()
        {
            buttons.Reset(); keys.Reset(); mouse.Reset(); axes.Clear();
            touchList = new Touch[0]; mousePosition = Vector3.zero; multiTouchEnabled = false;
        }

        /// <summary>
        /// An axis name that was never set reads as 0 here, whereas Unity throws an
        /// ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        /// <summary>
        /// This returns the same stored value as GetAxis, and neither one smooths it; in Unity,
        /// only GetAxis smooths keyboard and joystick input.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetButton(string name) => buttons.Held.Contains(name);
        public static bool GetButtonDown(string name) => buttons.Down.Contains(name);
        public static bool GetButtonUp(string name) => buttons.Up.Contains(name);
        public static bool GetKey(KeyCode k) => keys.Held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keys.Down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => keys.Up.Contains(k);
        public static bool GetMouseButton(int b) => mouse.Held.Contains(b);
        public static bool GetMouseButtonDown(int b) => mouse.Down.Contains(b);
        public static bool GetMouseButtonUp(int b) => mouse.Up.Contains(b);
        public static bool anyKey => buttons.Held.Count + keys.Held.Count + mouse.Held.Count > 0;
        public static bool anyKeyDown => buttons.Down.Count + keys.Down.Count + mouse.Down.Count > 0;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int i) => touchList[i];
    }
}
