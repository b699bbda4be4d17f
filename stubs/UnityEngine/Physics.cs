// Stand-in for Unity's physics (UnityEngine: Collider and its kinds, Rigidbody, Collision, RaycastHit, LayerMask, Physics):
// colliders are world-aligned boxes; queries test them; after each frame's Update, overlapping pairs send trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider : Component
    {
        // A plain field (Collider is not a Behaviour in Unity).
        public bool enabled = true;
        public bool isTrigger;

        public Collider()
        {
            Physics.EnsureHooked();
        }

        // World axis-aligned box around the collider.
        public Bounds bounds
        {
            get
            {
                Vector3 center, extents;
                WorldBox(out center, out extents);
                return new Bounds(center, extents * 2f);
            }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // Local center and half-size (already scaled) of the shape's box; a plain Collider is a point.
        internal virtual void LocalBox(Vector3 scale, out Vector3 center, out Vector3 extents)
        {
            center = new Vector3(0f, 0f, 0f);
            extents = new Vector3(0f, 0f, 0f);
        }

        // The box in world space: the rotated local box, enclosed in a world-aligned one.
        internal void WorldBox(out Vector3 center, out Vector3 extents)
        {
            Transform t = transform;
            Vector3 local, e;
            LocalBox(Abs(t.lossyScale), out local, out e);
            center = t.TransformPoint(local);
            Quaternion r = t.rotation;
            Vector3 ax = Abs(r * new Vector3(e.x, 0f, 0f));
            Vector3 ay = Abs(r * new Vector3(0f, e.y, 0f));
            Vector3 az = Abs(r * new Vector3(0f, 0f, e.z));
            extents = ax + ay + az;
        }

        // Takes part in contacts and queries: enabled, and its body (if any) detects collisions.
        internal bool Detects
        {
            get
            {
                if (!enabled)
                {
                    return false;
                }
                Rigidbody rb = attachedRigidbody;
                return rb == null || rb.detectCollisions;
            }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void LocalBox(Vector3 scale, out Vector3 c, out Vector3 extents)
        {
            c = center;
            extents = Abs(new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public float radius = 0.5f;

        internal override void LocalBox(Vector3 scale, out Vector3 c, out Vector3 extents)
        {
            c = center;
            float r = Math.Abs(radius) * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            extents = new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public float radius = 0.5f;
        public float height = 2f;
        // 0 = X, 1 = Y, 2 = Z.
        public int direction = 1;

        internal override void LocalBox(Vector3 scale, out Vector3 c, out Vector3 extents)
        {
            c = center;
            // As in Unity: the radius scales by the larger of the two cross axes, the height by the axis.
            float[] s = { scale.x, scale.y, scale.z };
            int d = direction < 0 || direction > 2 ? 1 : direction;
            float r = Math.Abs(radius) * Math.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
            float h = Math.Max(Math.Abs(height) * s[d] * 0.5f, r);
            extents = new Vector3(d == 0 ? h : r, d == 1 ? h : r, d == 2 ? h : r);
        }
    }

    public class MeshCollider : Collider
    {
        // Stand-in member: there is no mesh, so the shape is a box of this local size (a unit box by default).
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void LocalBox(Vector3 scale, out Vector3 c, out Vector3 extents)
        {
            c = new Vector3(0f, 0f, 0f);
            extents = Abs(new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z)) * 0.5f;
        }
    }

    public class Rigidbody : Component
    {
        // Runtime state, not kept by Instantiate (as in Unity).
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool detectCollisions = true;
        // Forces and torques added since the last step (mass 1, ForceMode.Force).
        [NonSerialized] private Vector3 force;
        [NonSerialized] private Vector3 torque;

        public Rigidbody()
        {
            Physics.EnsureHooked();
        }

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        public void AddTorque(Vector3 torque)
        {
            this.torque += torque;
        }

        public void AddTorque(float x, float y, float z)
        {
            AddTorque(new Vector3(x, y, z));
        }

        // One step: a kinematic body ignores forces; others gain force and gravity, then move by velocity.
        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += force * dt;
                if (useGravity)
                {
                    velocity += Physics.gravity * dt;
                }
                // The angular velocity grows with torque but never turns the transform, unlike
                // Unity, where a body rotates by its angular velocity.
                angularVelocity += torque * dt;
                transform.position += velocity * dt;
            }
            force = new Vector3(0f, 0f, 0f);
            torque = new Vector3(0f, 0f, 0f);
        }
    }

    public class Collision
    {
        private readonly Collider other;

        internal Collision(Collider other)
        {
            this.other = other;
        }

        public Collider collider { get { return other; } }
        public GameObject gameObject { get { return other != null ? other.gameObject : null; } }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return hitCollider; } }
        public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
    }

    public struct LayerMask
    {
        // Named as Unity's own field so serialized data can set it.
        [SerializeField] private int m_Mask;

        // The fixed layer table (Unity's built-in layers, then the game's).
        private static readonly string[] names = BuildNames();

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            n[8] = "Ground";
            n[9] = "Grind";
            n[10] = "Wall";
            n[11] = "Player";
            n[12] = "Ragdoll";
            n[13] = "Bumpable";
            return n;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 for a name not in the table.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static bool hooked;
        private static readonly bool[,] ignored = new bool[32, 32];
        // Pairs overlapping at the last step, with whether the pair is a trigger pair.
        private static Dictionary<Pair, bool> pairs = new Dictionary<Pair, bool>();

        // Called by the Collider and Rigidbody constructors: subscribes the step to the player loop once.
        internal static void EnsureHooked()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            PlayerLoop.onAfterUpdate += Step;
            PlayerLoop.onReset += Reset;
        }

        private static void Reset()
        {
            pairs = new Dictionary<Pair, bool>();
            Array.Clear(ignored, 0, ignored.Length);
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>
        /// Can only turn ignoring on; Unity's version takes a third argument that turns it back
        /// off.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentException("Layer numbers must be between 0 and 31");
            }
            ignored[layer1, layer2] = true;
            ignored[layer2, layer1] = true;
        }

        // ---- Queries (triggers are hit too, as Unity's default) ----

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask))
            {
                if (SphereTouches(c, position, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // Colliders that queries see: enabled, on active objects, on a layer in the mask.
        private static List<Collider> Candidates(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                int layer = c.gameObject.layer;
                if (c.Detects && layer >= 0 && layer < 32 && ((1 << layer) & layerMask) != 0)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        private static bool SphereTouches(Collider c, Vector3 p, float radius)
        {
            Vector3 center, e;
            c.WorldBox(out center, out e);
            float dx = Math.Max(Math.Abs(p.x - center.x) - e.x, 0f);
            float dy = Math.Max(Math.Abs(p.y - center.y) - e.y, 0f);
            float dz = Math.Max(Math.Abs(p.z - center.z) - e.z, 0f);
            return dx * dx + dy * dy + dz * dz <= radius * radius;
        }

        private static bool Normalize(Vector3 v, out Vector3 n)
        {
            float len = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            n = len > 1e-6f ? v * (1f / len) : new Vector3(0f, 0f, 0f);
            return len > 1e-6f;
        }

        // Nearest hit of a ray (radius 0) or a sphere swept along it (the boxes grown by the radius).
        private static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir;
            if (!Normalize(direction, out dir))
            {
                return false;
            }
            bool any = false;
            foreach (Collider c in Candidates(layerMask))
            {
                RaycastHit hit;
                if (CastBox(c, origin, radius, dir, maxDistance, out hit) && (!any || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    any = true;
                }
            }
            return any;
        }

        // Slab test against the collider's box. As in Unity, a ray that starts inside a box does not hit it.
        private static bool CastBox(Collider c, Vector3 origin, float radius, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 center, e;
            c.WorldBox(out center, out e);
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { center.x - e.x - radius, center.y - e.y - radius, center.z - e.z - radius };
            float[] hi = { center.x + e.x + radius, center.y + e.y + radius, center.z + e.z + radius };
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                }
                tExit = Math.Min(tExit, t2);
            }
            if (axis < 0 || tEnter < 0f || tEnter > tExit || tEnter > maxDistance)
            {
                return false;
            }
            float[] n = { 0f, 0f, 0f };
            n[axis] = d[axis] > 0f ? -1f : 1f;
            Vector3 normal = new Vector3(n[0], n[1], n[2]);
            hit.hitCollider = c;
            hit.distance = tEnter;
            hit.normal = normal;
            // For a sphere, the contact is one radius behind its center, on the box.
            hit.point = origin + dir * tEnter - normal * radius;
            return true;
        }

        // ---- Contacts: run after each frame's Update ----

        private static void Step()
        {
            // One step per frame with that frame's delta time, run after Update; Unity steps on
            // the fixed timestep before Update, which can mean several steps or none in one frame.
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                rb.Step(dt);
            }

            List<Collider> live = new List<Collider>();
            List<Vector3> centers = new List<Vector3>();
            List<Vector3> extents = new List<Vector3>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.Detects)
                {
                    Vector3 center, e;
                    c.WorldBox(out center, out e);
                    live.Add(c);
                    centers.Add(center);
                    extents.Add(e);
                }
            }

            // Pairs that overlap now.
            Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
            List<Pair> order = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    int la = a.gameObject.layer;
                    int lb = b.gameObject.layer;
                    if (la >= 0 && la < 32 && lb >= 0 && lb < 32 && ignored[la, lb])
                    {
                        continue;
                    }
                    if (!Overlap(centers[i], extents[i], centers[j], extents[j]))
                    {
                        continue;
                    }
                    // Trigger pairs count here with no Rigidbody on either side; Unity sends
                    // trigger messages only when at least one of the two colliders has a
                    // Rigidbody.
                    bool trigger = a.isTrigger || b.isTrigger;
                    // As in Unity, a collision needs a moving (non-kinematic) body on one side.
                    if (!trigger && !Moving(a) && !Moving(b))
                    {
                        continue;
                    }
                    Pair p = new Pair(a, b);
                    now[p] = trigger;
                    order.Add(p);
                }
            }

            Dictionary<Pair, bool> before = pairs;
            pairs = now;

            // Trigger pairs that stopped overlapping (moved apart, disabled, destroyed or deactivated).
            foreach (KeyValuePair<Pair, bool> kv in before)
            {
                if (kv.Value && !now.ContainsKey(kv.Key))
                {
                    Send(kv.Key.a, "OnTriggerExit", kv.Key.b);
                    Send(kv.Key.b, "OnTriggerExit", kv.Key.a);
                }
            }

            foreach (Pair p in order)
            {
                bool was = before.ContainsKey(p);
                if (now[p])
                {
                    string message = was ? "OnTriggerStay" : "OnTriggerEnter";
                    Send(p.a, message, p.b);
                    Send(p.b, message, p.a);
                }
                else if (!was)
                {
                    // Only OnCollisionEnter is sent, and the bodies are not pushed apart; Unity
                    // also sends OnCollisionStay and OnCollisionExit and resolves the contact.
                    Send(p.a, "OnCollisionEnter", new Collision(p.b));
                    Send(p.b, "OnCollisionEnter", new Collision(p.a));
                }
            }
        }

        private static bool Overlap(Vector3 ca, Vector3 ea, Vector3 cb, Vector3 eb)
        {
            return Math.Abs(ca.x - cb.x) <= ea.x + eb.x
                && Math.Abs(ca.y - cb.y) <= ea.y + eb.y
                && Math.Abs(ca.z - cb.z) <= ea.z + eb.z;
        }

        private static bool Moving(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb != null && !rb.isKinematic;
        }

        // To the collider's object and, when its body is on another object, to that one too; never to a
        // destroyed or inactive object.
        private static void Send(Collider target, string message, object arg)
        {
            if (target == null || target.gameObject == null || !target.gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject go = target.gameObject;
            Rigidbody rb = target.attachedRigidbody;
            go.SendMessage(message, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
            {
                rb.gameObject.SendMessage(message, arg);
            }
        }

        // An unordered pair of colliders, compared by reference.
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider a;
            public readonly Collider b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
