// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (messages found by name,
// coroutines, Invoke) and Transform (hierarchy, local and world position, rotation and scale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public Rigidbody rigidbody => go.rigidbody;
        public Collider collider => go.collider;
        public Animation animation => go.animation;
        public Camera camera => go.GetComponent<Camera>();

        internal override void DestroyNow()
        {
            dying = true;
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour b && b.awoken && go.Live && !destroyed) b.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            awoken = true;
            Call("Awake");
            if (enabled && !destroyed && go.Live) Call("OnEnable");
        }

        internal bool Call(string message) => Engine.Call(this, message, Engine.NoArg);
        internal bool Call(string message, object arg) => Engine.Call(this, message, arg);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var routine = Engine.CallResult(this, methodName) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, routine, methodName);
        }
        // Stops only the coroutines started by this method name.
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(go, this, methodName);

        // Calls the method by name after `time` seconds of game time.
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Timer { owner = this, method = methodName, due = Time.now + time });

        internal override void DestroyNow()
        {
            if (destroyed || dying) return;
            dying = true;
            if (awoken && go.Live && enabled) Call("OnDisable");
            if (awoken) Call("OnDestroy");
            Engine.StopCoroutines(go, this);
            Engine.invokes.RemoveAll(t => t.owner == this);
            base.DestroyNow();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;
        Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => lp = p == null ? value : p.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        // Keeps the world position, rotation and scale, as Unity's parent setter does.
        public Transform parent
        {
            get => p;
            set
            {
                if (ReferenceEquals(value, p) || value is object && Dead(value)) return;
                for (Transform t = value; t != null; t = t.p)
                    if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make " + name + " a child of itself."); return; }
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                Detach();
                if (value != null) AttachTo(value);
                position = wp;
                rotation = wr;
                ls = p == null ? ws : Divide(ws, p.lossyScale);
            }
        }

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x != 0 ? a.x / b.x : a.x, b.y != 0 ? a.y / b.y : a.y, b.z != 0 ? a.z / b.z : a.z);

        internal void AttachTo(Transform parent) { p = parent; parent.children.Add(this); }

        internal void Detach()
        {
            p?.children.Remove(this);
            p = null;
        }

        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, unlike
        /// Unity, which throws its own UnityException for a transform child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        // Path of child names like "Labels/Title"; inactive children too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 w = lp + lr * Vector3.Scale(ls, point);
            return p == null ? w : p.TransformPoint(w);
        }

        // The world-space box around a box given in this transform's space.
        internal Bounds WorldBounds(Bounds local)
        {
            var b = new Bounds(TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
            return b;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 l = p == null ? point : p.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(lr) * (l - lp), ls);
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, Vector3.up);
        }
    }
}
