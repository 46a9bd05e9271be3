// Stand-in for the Unity engine (UnityEngine): Object (null after Destroy, deferred Destroy, Instantiate
// deep copy with references re-pointed into the copy, DontDestroyOnLoad, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed, destroyPending, dying;

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        /// <summary>
        /// This compares plain references, so a destroyed object does not equal null here, while
        /// Unity's Equals, like its ==, treats a destroyed object as null.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        // Takes effect at the end of the frame (OnDestroy then, children too).
        public static void Destroy(Object obj)
        {
            // A Transform is skipped here without any message, whereas Unity logs an error saying
            // the Transform cannot be destroyed and the GameObject should be destroyed instead.
            if (Dead(obj) || obj.destroyPending || obj is Transform) return;
            obj.destroyPending = true;
            Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (Dead(obj) || obj is Transform) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() => dying = destroyed = true;

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.kept = true;
        }

        // Active scene objects only; the array's element type is exactly `type`.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.Live) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return arr as Object[] ?? found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object Instantiate(Object original) => Clone(original, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, (position, rotation));

        static Object Clone(Object original, (Vector3 pos, Quaternion rot)? place)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An asset (material, texture...): a copy of its fields.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.destroyPending = false;
                copy.name = original.name + "(Clone)";
                CopyFields(original, copy, typeof(Object), true, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            GameObject root = CloneTree(src, null, map, created);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = place?.pos ?? src.transform.position;
            root.transform.localRotation = place?.rot ?? src.transform.rotation;
            root.transform.localScale = src.transform.localScale;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, StopType(c), c.GetType().Assembly == typeof(Object).Assembly, map);
            foreach (GameObject go in created) Engine.Register(go);
            foreach (GameObject go in created) go.Awaken(false);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> created)
        {
            var go = new GameObject(src.name, false);
            created.Add(go);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeFlag = src.activeFlag;
            go.hideFlags = src.hideFlags;
            if (parent != null) go.transform.AttachTo(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.Add(c.GetType(), false);
                    if (c is Behaviour b) ((Behaviour)map[c]).enabledFlag = b.enabledFlag;
                }
            foreach (Transform child in src.transform.children.ToList())
                CloneTree(child.gameObject, go.transform, map, created);
            return go;
        }

        // Fields below this type are copied: for scripts, the engine's own base classes hold engine state.
        static Type StopType(Component c) => c is MonoBehaviour ? typeof(MonoBehaviour) : c is Behaviour ? typeof(Behaviour) : typeof(Component);

        static readonly Dictionary<(Type, Type), FieldInfo[]> fieldCache = new Dictionary<(Type, Type), FieldInfo[]>();

        // Instance fields declared between the object's type and `stop` (exclusive), private ones of base classes too.
        static FieldInfo[] Fields(Type t, Type stop)
        {
            if (fieldCache.TryGetValue((t, stop), out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type k = t; k != null && k != stop && k != typeof(object); k = k.BaseType)
                list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[(t, stop)] = list.ToArray();
        }

        // Unity serializes public fields and [SerializeField] private ones of serializable types.
        static bool Serialized(FieldInfo f) =>
            (f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            // Nested and multidimensional collections such as int[][], int[,] or List<int[]> pass
            // this test, and the value-type check below accepts any struct; Unity serializes none
            // of these collections and needs [Serializable] on a custom struct.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Type stop, bool all, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType(), stop))
                if (all || Serialized(f))
                    f.SetValue(dst, CopyValue(f.GetValue(src), all, map));
        }

        static object CopyValue(object v, bool all, Dictionary<object, object> map)
        {
            // A null field stays null in the copy here, whereas Unity's serialization fills a null
            // field of a [Serializable] custom class with a new instance.
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = arr;
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), all, map), i);
                return arr;
            }
            if (v is IList list && t.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (object e in list) l.Add(CopyValue(e, all, map));
                return l;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var d = (IDictionary)Activator.CreateInstance(t);
                map[v] = d;
                foreach (DictionaryEntry e in dict) d[CopyValue(e.Key, all, map)] = CopyValue(e.Value, all, map);
                return d;
            }
            bool engineType = t.Assembly == typeof(Object).Assembly;
            if (all && engineType || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                // Script classes start from their constructor, so fields Unity does not keep get their initial values.
                object copy = !engineType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, typeof(object), all || engineType, map);
                return copy;
            }
            return v;
        }
    }
}
