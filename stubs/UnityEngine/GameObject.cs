// Stand-in for the Unity engine (UnityEngine): GameObject (components, tag, layer, Unity 3 per-object `active`,
// Find, SendMessage, CreatePrimitive).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool scene, kept, activeFlag = true;
        readonly Transform tf;

        public GameObject(string name) : this(name, true) { }

        // Scene objects are registered at once; prefab assets and copies under construction are not.
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            tf = (Transform)Add(typeof(Transform), false);
            if (scene) Engine.Register(this);
        }

        public Transform transform => tf;
        /// <summary>
        /// This stub accepts any string as a tag, unlike Unity, which throws when a tag is set that
        /// is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub keeps any int, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }

        // Unity 3: the object's own flag; a child of an inactive parent keeps running.
        public bool active
        {
            get => activeFlag;
            set
            {
                if (activeFlag == value || destroyed) return;
                activeFlag = value;
                if (value) Awaken(true);
                else if (scene)
                {
                    foreach (MonoBehaviour b in Behaviours()) if (b.awoken && b.enabled) b.Call("OnDisable");
                    Engine.StopCoroutines(this, null);
                }
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in tf.children.ToList()) child.gameObject.SetActiveRecursively(state);
        }

        internal bool Live => scene && activeFlag && !destroyed;

        // Awake and OnEnable for scripts not yet awake (on activation, OnEnable for the others too); deferred while a
        // level builds.
        internal void Awaken(bool reenable)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!Live || Engine.building) return;
                if (!b.awoken) b.Wake();
                else if (reenable && b.enabled) b.Call("OnEnable");
            }
        }

        internal List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Add(type, true);

        internal Component Add(Type type, bool withRequired)
        {
            if (withRequired)
                foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (GetComponent(need.m_Type0) == null) Add(need.m_Type0, true);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b && Live && !Engine.building) b.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponentInChildren<T>() => (T)(object)InChildren(typeof(T), false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        // Depth first, this object first; components of inactive objects only when asked for.
        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeFlag)
                foreach (Component c in components.ToList())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (Transform child in tf.children.ToList())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Animation animation => GetComponent<Animation>();

        // A name, or a path "A/B" (a leading "/" starts at a root); active scene objects only.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects.ToList())
            {
                if (!go.Live || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.tf;
                int i = parts.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.Live && g.tag == tag);

        // A unit box (the game asks only for cubes).
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every PrimitiveType gets this eight-vertex mesh with no triangles and a BoxCollider
            // in this stub, unlike Unity, which builds each primitive's full mesh and a matching
            // collider, such as a SphereCollider for a sphere.
            var go = new GameObject(type.ToString());
            var corners = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)).ToArray();
            go.AddComponent<MeshFilter>().mesh = new Mesh { name = type.ToString(), vertices = corners };
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshRenderer>();
            return go;
        }

        public void SendMessage(string methodName) => Send(methodName, Engine.NoArg, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, Engine.NoArg, options);

        void Send(string name, object value, SendMessageOptions options)
        {
            if (!Deliver(name, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // To every script of an active object, enabled or not; true if one had the method.
        internal bool Deliver(string name, object value)
        {
            if (!activeFlag || destroyed) return false;
            bool any = false;
            foreach (MonoBehaviour b in Behaviours()) any |= b.Call(name, value);
            return any;
        }

        internal override void DestroyNow()
        {
            if (destroyed || dying) return;
            dying = true;
            foreach (Transform child in tf.children.ToList()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToList()) c.DestroyNow();
            destroyed = true;
            tf.Detach();
            Engine.objects.Remove(this);
        }
    }
}
