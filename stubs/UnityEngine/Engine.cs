// Stand-in for the Unity engine (UnityEngine): the player loop (Engine, not Unity API: the host and tests drive it),
// Time, Application (levels, quit), AsyncOperation, coroutines and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public static class Engine
    {
        public static float FrameTime { get; set; } = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static readonly object NoArg = new object();
        internal static bool building, inFixed;
        internal static AsyncOperation loading;
        static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
        static int loadingIndex;
        static bool quitSent;
        static double fixedAccum;

        internal class Timer { public MonoBehaviour owner; public string method; public double due; }

        internal static void Register(GameObject go) { go.scene = true; objects.Add(go); }

        // Destroys every object (OnDestroy runs) and clears the engine state; PlayerPrefs.Folder stays.
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) go.DestroyNow();
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            levels.Clear();
            Physics.Reset();
            Resources.ClearCache();
            loading = null;
            building = inFixed = quitSent = false;
            fixedAccum = 0;
            FrameTime = 0.02f;
            Time.Reset();
            Application.quitRequested = false;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            Input.Reset();
            GUI.ClearRecord();
        }

        public static void AddLevel(string name, Action build) => levels.Add((name, build));

        // Turns an object built in code (while a level builds, before any Awake) and its children into a prefab
        // asset: out of the scene, no life cycle; Instantiate copies it.
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (Component t in go.InChildren(typeof(Transform), true).ToList())
            {
                t.gameObject.scene = false;
                objects.Remove(t.gameObject);
            }
            return go;
        }

        // Builds the first level; it gets no OnLevelWasLoaded.
        public static void Start(int level = 0)
        {
            Application.loadedLevel = level;
            Application.loadedLevelName = levels[level].name;
            Build(level);
        }

        // The builder's objects are all made before any Awake, as a scene is loaded in Unity.
        static void Build(int level)
        {
            building = true;
            try { levels[level].build(); }
            finally { building = false; }
            foreach (GameObject go in objects.ToList()) go.Awaken(false);
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            int index = levels.FindIndex(l => l.name == name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            loadingIndex = index;
            return loading = new AsyncOperation();
        }

        static void SwitchLevel()
        {
            AsyncOperation op = loading;
            loading = null;
            ProcessDestroys();
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) go.DestroyNow();
            Application.loadedLevel = loadingIndex;
            Application.loadedLevelName = levels[loadingIndex].name;
            op.progress = 1;
            op.isDone = true;
            Build(loadingIndex);
            foreach (GameObject go in objects.ToList()) go.Deliver("OnLevelWasLoaded", loadingIndex);
        }

        // One frame of FrameTime unscaled: FixedUpdate steps (physics, triggers), Update, coroutines and Invoke
        // timers, LateUpdate, OnRenderObject/OnPostRender, OnGUI, then the deferred destroys. The GUI record is
        // cleared first, so afterwards it holds all this frame drew (GL and Graphics too).
        public static void Frame()
        {
            GUI.ClearRecord();
            Time.frameCount++;
            if (loading != null)
            {
                loading.progress = Math.Min(1f, loading.progress + 0.25f);
                if (loading.progress >= 1) SwitchLevel();
            }
            float dt = FrameTime * Time.timeScale;
            Time.frameDelta = dt;
            Time.now += dt;
            Time.real += FrameTime;
            fixedAccum += dt;
            while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                inFixed = true;
                try
                {
                    RunStarts();
                    Broadcast("FixedUpdate", true);
                    Physics.Step(Time.fixedDeltaTime);
                }
                finally { inFixed = false; }
            }
            RunStarts();
            Broadcast("Update", true);
            RunCoroutines();
            RunStarts();
            Broadcast("LateUpdate", true);
            Broadcast("OnRenderObject", false);
            foreach (GameObject go in objects.ToList())
                if (go.Live && go.GetComponent<Camera>() is Camera cam && cam.enabled)
                {
                    // As in Unity, Camera.current is the camera whose OnPostRender runs.
                    Camera.current = cam;
                    try { Broadcast(go, "OnPostRender", false); }
                    finally { Camera.current = null; }
                }
            Broadcast("OnGUI", false);
            ProcessDestroys();
            if (Application.quitRequested && !quitSent)
            {
                quitSent = true;
                Broadcast("OnApplicationQuit", false);
            }
            Input.NextFrame();
        }

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6; t += FrameTime) Frame();
        }

        // OnCollisionEnter(Collision) on both objects; relativeVelocity is a's velocity relative to b.
        public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity) => Physics.Collide(a, b, relativeVelocity);

        static void RunStarts()
        {
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour b in go.Behaviours())
                    if (go.Live && b.awoken && b.enabled && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        b.Call("Start");
                    }
        }

        static void Broadcast(string message, bool startedOnly)
        {
            foreach (GameObject go in objects.ToList()) Broadcast(go, message, startedOnly);
        }

        static void Broadcast(GameObject go, string message, bool startedOnly)
        {
            foreach (MonoBehaviour b in go.Behaviours())
                if (go.Live && b.awoken && b.enabled && !b.destroyed && (b.started || !startedOnly)) b.Call(message);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in batch) if (!o.destroyed) o.DestroyNow();
            }
        }

        // Messages: methods found by name on the script's class and its bases, any visibility.
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 &&
                        !list.Any(k => k.GetParameters().Select(p => p.ParameterType).SequenceEqual(m.GetParameters().Select(p => p.ParameterType))))
                        list.Add(m);
            return methods[(type, name)] = list.ToArray();
        }

        internal static bool Call(MonoBehaviour b, string name, object arg) => Call(b, name, arg, out _);

        internal static object CallResult(MonoBehaviour b, string name) { Call(b, name, NoArg, out object r); return r; }

        // A method taking the argument if there is one, else one without parameters. Exceptions are logged, as Unity does.
        static bool Call(MonoBehaviour b, string name, object arg, out object result)
        {
            result = null;
            MethodInfo[] ms = Methods(b.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = arg == NoArg ? null : ms.FirstOrDefault(k => k.GetParameters().Length == 1 && Accepts(k.GetParameters()[0].ParameterType, arg));
            object[] args = m != null ? new[] { arg } : new object[0];
            m ??= ms.FirstOrDefault(k => k.GetParameters().Length == 0);
            if (m == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": wrong parameters.");
                return true;
            }
            try { result = m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        // The exception and the script frames of its stack, without the reflection frames of the call.
        static void LogException(Exception e) =>
            Debug.LogError(string.Join("\n", e.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_"))));

        static bool Accepts(Type t, object arg) => arg == null ? !t.IsValueType || Nullable.GetUnderlyingType(t) != null : t.IsInstanceOfType(arg);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
        }

        internal static void StopCoroutines(GameObject go, MonoBehaviour owner = null, string method = null)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner.go == go && (owner == null || c.owner == owner) && (method == null || c.method == method)) c.done = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.frame >= Time.frameCount) continue;
                if (Object.Dead(c.owner) || !c.owner.go.Live) { c.done = true; continue; }
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.now >= c.resumeAt - 1e-6,
                    Coroutine inner => inner.done,
                    AsyncOperation op => op.isDone,
                    _ => true
                };
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Timer t in invokes.ToList())
            {
                if (!invokes.Contains(t) || Time.now < t.due - 1e-6) continue;
                invokes.Remove(t);
                if (!Object.Dead(t.owner)) t.owner.Call(t.method);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal double resumeAt;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    /// <summary>
    /// This stub adds nothing to AsyncOperation, unlike Unity, whose AssetBundleRequest exposes the
    /// loaded asset through its asset property.
    /// </summary>
    public class AssetBundleRequest : AsyncOperation { }

    public static class Time
    {
        internal static double now, real;
        internal static float frameDelta;
        internal static int frameCount;

        // Inside FixedUpdate this is the fixed step, as in Unity.
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This stub returns the frame's game time even inside FixedUpdate, unlike Unity, which
        /// returns the fixed-step time (Time.fixedTime) there.
        /// </summary>
        public static float time => (float)now;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// In this stub this is the sum of unscaled FrameTime steps, so it advances only when Frame
        /// runs, unlike Unity, which reports real elapsed wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;

        internal static void Reset()
        {
            now = real = 0;
            frameDelta = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// In this stub this only sets a flag; OnApplicationQuit is broadcast at the end of a Frame
        /// and the process keeps running, unlike a Unity player, which exits.
        /// </summary>
        public static void Quit() => quitRequested = true;
        /// <summary>
        /// This stub always gives false, unlike Unity, which gives true when the game runs inside
        /// the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        // The folder that holds Resources/.
        public static string dataPath => Path.GetDirectoryName(Path.GetFullPath(Resources.Root).TrimEnd('/', '\\'));
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isLoadingLevel => Engine.loading != null;

        // progress rises by a quarter each frame; the level changes at the start of the frame it reaches 1.
        public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name);
    }
}
