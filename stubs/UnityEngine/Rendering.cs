// Stand-in for the Unity engine (UnityEngine): cameras (real projection maths), renderers, audio and animation components; they keep state and draw or play nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's camera, renderer, audio and animation components: cameras map points
    /// between world and screen space through a perspective or orthographic view, and the others
    /// keep their settings and play state against the game and real-time clocks, while nothing is
    /// drawn or heard.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        float fixedAspect;

        public float far { get => farClipPlane; set => farClipPlane = value; }
        public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float pixelWidth => pixelRect.width;
        public float pixelHeight => pixelRect.height;
        public float aspect { get => fixedAspect > 0 ? fixedAspect : pixelHeight > 0 ? pixelWidth / pixelHeight : 1; set => fixedAspect = value; }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera mainCamera => main;
        // The camera rendering now (inside Render, or the frame's OnPostRender for that camera).
        public static Camera current { get; internal set; }

        // Half extents of the view at camera depth z, in camera space.
        Vector2 HalfView(float z)
        {
            float h = orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        /// <summary>
        /// Private in this stub, unlike Unity, where WorldToViewportPoint is public.
        /// </summary>
        Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (p - t.position);
            Vector2 half = HalfView(local.z);
            return new Vector3((local.x / half.x + 1) * 0.5f, (local.y / half.y + 1) * 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Rect r = pixelRect;
            Vector2 half = HalfView(s.z);
            var local = new Vector3(((s.x - r.x) / r.width * 2 - 1) * half.x, ((s.y - r.y) / r.height * 2 - 1) * half.y, s.z);
            return transform.position + transform.rotation * local;
        }

        // Renders now: nothing is drawn, but the scripts on the camera get OnPostRender.
        public void Render()
        {
            Camera previous = current;
            current = this;
            try { foreach (MonoBehaviour mb in gameObject.Behaviours()) mb.Call("OnPostRender"); }
            finally { current = previous; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// A plain stored value in this stub, unlike Unity, where reading material gives the
        /// renderer its own copy of the shared material.
        /// </summary>
        public Material material { get; set; }

        // World-space box around the mesh of the object's MeshFilter, or a point at the object's position.
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.mesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return transform.WorldBounds(mesh.bounds);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class AudioListener : Behaviour { }

    // Plays nothing; a clip counts as playing until its length has passed (unscaled time) unless it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Any value is kept here, unlike Unity, which clamps volume to the range 0 to 1.
        /// </summary>
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        bool playing;
        float startedAt;

        public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
        public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
        public void Stop() => playing = false;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    // Time runs from the game clock (Time.time) while the state is enabled.
    public class AnimationState
    {
        readonly Animation owner;
        readonly AnimationClip clip;
        float baseTime, stamp, speedValue = 1;
        bool on;
        internal AnimationState(Animation owner, AnimationClip clip, string name) { this.owner = owner; this.clip = clip; this.name = name; }
        public string name { get; }
        public int layer { get; set; }
        public float weight { get; set; }
        public float length => clip.length;
        WrapMode Mode => owner.wrapMode;
        float Raw => on ? baseTime + (Time.time - stamp) * speedValue : baseTime;
        void Rebase(float t) { baseTime = t; stamp = Time.time; }
        public float time { get => Raw; set => Rebase(value); }
        public float speed { get => speedValue; set { Rebase(Raw); speedValue = value; } }
        // A clip that plays once stops (and rewinds) by itself at its end.
        public bool enabled
        {
            get
            {
                if (on && Mode != WrapMode.Loop && Mode != WrapMode.PingPong && Mode != WrapMode.ClampForever && Raw >= length) { on = false; Rebase(0); }
                return on;
            }
            set { Rebase(Raw); on = value; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => states.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(this, clip, newName));
        }

        public bool IsPlaying(string name) => this[name]?.enabled ?? false;

        // Stops the other states of its layer; an already playing state goes on without rewinding.
        public bool Play(string name)
        {
            AnimationState st = this[name];
            if (st == null) return false;
            foreach (AnimationState s in states)
                if (s != st && s.layer == st.layer) Stop(s);
            if (!st.enabled) { st.time = 0; st.enabled = true; }
            st.weight = 1;
            return true;
        }
        public void Blend(string name) => Blend(name, 1);
        public void Blend(string name, float targetWeight)
        {
            AnimationState st = this[name];
            if (st == null) return;
            if (!st.enabled && targetWeight > 0) { st.time = 0; st.enabled = true; }
            st.weight = targetWeight;
        }
        public void Stop() { foreach (AnimationState s in states) Stop(s); }
        static void Stop(AnimationState s) { s.enabled = false; s.time = 0; s.weight = 0; }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which applies the current state of every
        /// enabled animation to the object at once.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }
    }
}
