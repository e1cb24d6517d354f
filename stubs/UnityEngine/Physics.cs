// Engine stand-in: plain physics. Bodies move by velocity and MovePosition, gravity lands them on
// static colliders, queries test world bounds, and new overlaps send OnTriggerEnter/OnCollisionEnter.
// No collision response, joints or rotation physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also names Force as 0. Here that value has no name, but a 0 cast to ForceMode falls to
    /// the default branch of Change, which divides by mass and scales by fixedDeltaTime as Force
    /// does.
    /// </summary>
    public enum ForceMode { Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        internal bool hasMove;
        internal Vector3 moveTarget;

        public void MovePosition(Vector3 position) { hasMove = true; moveTarget = position; }
        /// <summary>
        /// Velocity changes at once here. Unity applies added forces in the next physics step, so
        /// velocity read right after this call shows the change here but not in Unity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += Change(force, mode);
        }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode);
        }
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return f / mass;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f / mass * Time.fixedDeltaTime;
            }
        }
    }

    public sealed class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(LocalCenter), WorldSize()); } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        Vector3 WorldSize()
        {
            Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            return new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// Each axis is scaled on its own here, so a non-uniform scale stretches the box. Unity
        /// scales a sphere's radius by the largest absolute axis of lossyScale.
        /// </summary>
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                float d = radius * 2, h = Mathf.Max(height, d);
                return direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
            }
        }
    }

    public sealed class WheelCollider : Collider { }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<long> touching = new HashSet<long>();

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Runtime.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider col && !col.destroyed && col.enabled) list.Add(col);
            }
            return list;
        }

        /// <summary>
        /// Only each collider's world-aligned box is tested, not sphere or capsule shapes. A ray
        /// starting inside a box hits it at distance 0, whereas Unity ignores colliders that
        /// contain the ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                Vector3 n;
                if (RayBox(ray, c.bounds, out d, out n) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n };
                }
            }
            return found;
        }

        static bool RayBox(Ray ray, Bounds b, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            float tmin = 0, tmax = float.MaxValue;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                Vector3 axis = Vector3.zero;
                axis[i] = -Mathf.Sign(d);
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; normal = axis; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }

        /// <summary>
        /// Tests the sphere against each collider's box rather than its real shape, so box corners
        /// around a sphere or capsule can count as overlapping, unlike Unity.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) hits.Add(c);
            }
            return hits.ToArray();
        }

        internal static void Simulate(float dt)
        {
            List<Collider> all = Colliders();
            foreach (GameObject go in Runtime.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null) continue;
                if (rb.hasMove) { rb.hasMove = false; rb.transform.position = rb.moveTarget; }
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                ConstantForce cf = go.GetComponent<ConstantForce>();
                if (cf != null && cf.enabled) rb.velocity += cf.force / rb.mass * dt;
                rb.transform.position += rb.velocity * dt;
                if (rb.useGravity) Land(rb, all);
            }
            Contacts(all);
        }

        // A falling body rests on the highest static collider under it, within a step's height.
        static void Land(Rigidbody rb, List<Collider> all)
        {
            float bottom = float.MaxValue;
            foreach (Collider own in rb.GetComponentsInChildren<Collider>())
                if (own.enabled && !own.isTrigger) bottom = Math.Min(bottom, own.bounds.min.y);
            if (bottom == float.MaxValue) bottom = rb.transform.position.y;
            Vector3 p = rb.transform.position;
            float support = float.MinValue;
            foreach (Collider c in all)
            {
                if (c.isTrigger || c.attachedRigidbody != null) continue;
                Bounds b = c.bounds;
                if (p.x < b.min.x || p.x > b.max.x || p.z < b.min.z || p.z > b.max.z) continue;
                if (b.max.y <= bottom + 0.5f && b.max.y > support) support = b.max.y;
            }
            if (support > float.MinValue && bottom < support)
            {
                rb.transform.position += new Vector3(0, support - bottom, 0);
                if (rb.velocity.y < 0) rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
            }
        }

        /// <summary>
        /// Only Enter messages are sent here, never the Stay or Exit messages Unity also sends. A
        /// pair counts once either side has a rigidbody, kinematic or not, whereas Unity sends no
        /// collision messages unless one body is non-kinematic.
        /// </summary>
        static void Contacts(List<Collider> all)
        {
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> started = new List<KeyValuePair<Collider, Collider>>();
            Bounds[] bounds = new Bounds[all.Count];
            Rigidbody[] bodies = new Rigidbody[all.Count];
            for (int i = 0; i < all.Count; i++) { bounds[i] = all[i].bounds; bodies[i] = all[i].attachedRigidbody; }
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
                    Bounds a = bounds[i], b = bounds[j];
                    a.extents += Vector3.one * 0.01f;
                    if (!a.Intersects(b)) continue;
                    long key = Key(all[i], all[j]);
                    now.Add(key);
                    if (!touching.Contains(key)) started.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (KeyValuePair<Collider, Collider> p in started)
            {
                if (!p.Key || !p.Value || !p.Key.enabled || !p.Value.enabled) continue;
                if (p.Key.isTrigger || p.Value.isTrigger)
                {
                    Send(p.Key, "OnTriggerEnter", p.Value);
                    Send(p.Value, "OnTriggerEnter", p.Key);
                }
                else
                {
                    Vector3 point = (p.Key.bounds.ClosestPoint(p.Value.bounds.center) + p.Value.bounds.ClosestPoint(p.Key.bounds.center)) * 0.5f;
                    Send(p.Key, "OnCollisionEnter", Hit(p.Value, p.Key, point));
                    Send(p.Value, "OnCollisionEnter", Hit(p.Key, p.Value, point));
                }
            }
        }

        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)x << 32) | (uint)y;
        }

        static Collision Hit(Collider other, Collider self, Vector3 point)
        {
            Rigidbody a = self.attachedRigidbody, b = other.attachedRigidbody;
            Vector3 va = a != null ? a.velocity : Vector3.zero, vb = b != null ? b.velocity : Vector3.zero;
            return new Collision
            {
                collider = other,
                relativeVelocity = vb - va,
                contacts = new[] { new ContactPoint { point = point, normal = (self.bounds.center - other.bounds.center).normalized, thisCollider = self, otherCollider = other } }
            };
        }

        static void Send(Collider c, string message, object arg)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            Runtime.SendMessage(c.gameObject, message, arg);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject && rb.gameObject.activeInHierarchy) Runtime.SendMessage(rb.gameObject, message, arg);
        }
    }
}
