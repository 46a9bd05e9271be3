// Stand-in for the Unity engine (UnityEngine): plain physics: rigidbodies move by their velocity, slowed by their drag (no
// gravity, no contact solver), colliders with bounds, OverlapSphere, trigger messages, and collisions the host delivers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, maxAngularVelocity = 7f, drag, angularDrag = 0.05f;
        public bool isKinematic;

        // A force acts for one fixed step: velocity changes by force / mass * fixedDeltaTime.
        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);

        // Off-centre forces also turn the body (inertia taken as mass times 1 m²); an impulse acts at once.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            float scale = (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime) / mass;
            velocity += force * scale;
            angularVelocity += Vector3.Cross(position - transform.position, force) * scale;
        }

        // Asleep while nearly still, as at Unity's default sleep velocities.
        public bool IsSleeping() => velocity.magnitude < 0.14f && angularVelocity.magnitude < 0.14f;

        internal void Step(float dt)
        {
            if (isKinematic) return;
            velocity *= Math.Max(0f, 1f - drag * dt);
            angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            transform.position += velocity * dt;
            float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
        }
    }

    public enum ForceMode { Force, Impulse }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;

        // The rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }

        // A unit box scaled with the object, for colliders without a shape of their own here.
        public virtual Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        public override Bounds bounds => new Bounds(transform.position, Vector3.one * (2 * WorldRadius));
    }

    // A unit box turned with the object.
    public class BoxCollider : Collider
    {
        public override Bounds bounds => transform.WorldBounds(new Bounds(Vector3.zero, Vector3.one));
    }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        // Moves without collisions.
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        internal GameObject other;
        public Vector3 relativeVelocity { get; internal set; }
        internal Collider collider;
        internal Rigidbody rigidbody;
        public ContactPoint[] contacts { get; internal set; }
        // The hit rigidbody's object if it has one, else the collider's.
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : other;
        public Transform transform => gameObject.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static List<T> Live<T>() where T : Component =>
            Engine.objects.Where(g => g.Live).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        static List<Collider> Colliders() => Live<Collider>().FindAll(c => c.enabled);

        static float SqrDistance(Bounds b, Vector3 p) => (p - Vector3.Max(b.min, Vector3.Min(b.max, p))).sqrMagnitude;

        // Colliders on the masked layers whose bounds come within the radius.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && SqrDistance(c.bounds, position) <= radius * radius).ToArray();

        static bool Overlap(Collider trigger, Collider other) => trigger is SphereCollider s
            ? SqrDistance(other.bounds, s.transform.position) <= s.WorldRadius * s.WorldRadius
            : trigger.bounds.Intersects(other.bounds);

        // One fixed step: rigidbodies move, then trigger messages (Enter on the first step, Stay on every step,
        // Exit) go to both sides.
        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Live<Rigidbody>()) r.Step(dt);
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in all.Where(c => c.isTrigger))
                foreach (Collider o in all)
                {
                    if (o == t || o.isTrigger && o.GetInstanceID() < t.GetInstanceID()) continue;
                    Rigidbody rt = t.attachedRigidbody, ro = o.attachedRigidbody;
                    if (rt == null && ro == null || rt != null && rt == ro) continue;
                    if (Overlap(t, o)) now.Add((t, o));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Tell(pair, "OnTriggerEnter");
            foreach (var pair in now) Tell(pair, "OnTriggerStay");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Tell(pair, "OnTriggerExit");
            touching = now;
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Send(pair.a, pair.b, message);
            Send(pair.b, pair.a, message);
        }

        // To the collider's object and, if elsewhere, its rigidbody's object.
        static void Send(Collider self, Collider other, string message)
        {
            if (Object.Dead(self) || Object.Dead(other)) return;
            self.gameObject.Deliver(message, other);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != self.gameObject) r.gameObject.Deliver(message, other);
        }

        internal static void Collide(GameObject a, GameObject b, Vector3 v)
        {
            a.Deliver("OnCollisionEnter", Hit(a, b, v));
            b.Deliver("OnCollisionEnter", Hit(b, a, -v));
        }

        static Collision Hit(GameObject self, GameObject other, Vector3 v)
        {
            Collider c = other.GetComponent<Collider>() ?? other.GetComponentInChildren<Collider>();
            Rigidbody r = c != null ? c.attachedRigidbody : other.GetComponent<Rigidbody>();
            Vector3 ps = self.transform.position, po = other.transform.position;
            return new Collision
            {
                other = other,
                collider = c,
                rigidbody = r,
                relativeVelocity = v,
                contacts = new[] { new ContactPoint { point = (ps + po) * 0.5f, normal = (ps - po).normalized } },
            };
        }
    }
}
