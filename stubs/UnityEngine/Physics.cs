// Stand-in for the Unity engine: plain physics. Colliders are axis-aligned boxes; bodies fall and
// take forces but nothing pushes them apart. Overlaps send the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Any collider other than a box is a single point at the object's position here, unlike
        /// Unity's spheres and capsules, which have volume.
        /// </summary>
        internal virtual (Vector3 min, Vector3 max) Bounds => (transform.position, transform.position);

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The half size follows scale but not rotation, so a box turned 90 degrees about y
                // keeps its x and z extents, unlike Unity's boxes, which turn with the object.
                Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
                Vector3 c = transform.TransformPoint(center);
                return (c - half, c + half);
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // Force mode changes the velocity at once, using the frame's deltaTime, unlike Unity,
            // which applies the force in the physics step over the fixed time step.
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.deltaTime;
            Freeze();
        }

        /// <summary>A frozen axis keeps no speed.</summary>
        void Freeze()
        {
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            Freeze();
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() => Host.Live().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToArray();

        static bool Overlap(Collider a, Collider b)
        {
            var (amin, amax) = a.Bounds;
            var (bmin, bmax) = b.Bounds;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        /// <summary>Moves the bodies, then sends Enter, Stay and Exit for pairs that one body takes part in.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Host.Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToArray())
                rb.Integrate(dt);
            Collider[] all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // A pair with only a kinematic body still gets OnCollision messages here,
                    // unlike Unity, which sends collision messages only where a non-kinematic body
                    // takes part and keeps trigger messages for the other cases.
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    string message = contacts.Contains((a, b)) ? "Stay" : "Enter";
                    Notify(a, b, trigger, message);
                }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToArray())
                Notify(a, b, a.isTrigger || b.isTrigger, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Notify(Collider a, Collider b, bool trigger, string message)
        {
            Deliver(a, b, trigger, message);
            Deliver(b, a, trigger, message);
        }

        static void Deliver(Collider to, Collider other, bool trigger, string message)
        {
            if (!to.gameObject) return;
            object arg = trigger ? other : new Collision { gameObject = other.gameObject };
            // The collider's object and the object of the body it belongs to both hear of it.
            GameObject body = to.attachedRigidbody?.gameObject;
            var scripts = to.gameObject.components.OfType<MonoBehaviour>();
            if (body && body != to.gameObject) scripts = scripts.Concat(body.components.OfType<MonoBehaviour>());
            foreach (MonoBehaviour m in scripts.ToArray())
                m.Send((trigger ? "OnTrigger" : "OnCollision") + message, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);

        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray.origin, ray.direction, maxDistance);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));

        /// <summary>The nearest box in front of the origin; a box the ray starts inside is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, null);

        /// <summary>As Raycast, passing over the colliders of the given object's hierarchy.</summary>
        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, Transform ignore)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if (ignore != null && c.transform.root == ignore.root) continue;
                var (min, max) = c.Bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    || !Slab(origin.z, d.z, min.z, max.z, ref near, ref far) || near < 0 || near > best) continue;
                best = near;
                found = true;
                hitInfo = new RaycastHit { collider = c, point = origin + d * near };
            }
            return found;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Built-in layers keep their numbers; other names take the next user layer.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added and given the next index here, unlike Unity, which returns
            // -1 for a layer name that is not defined.
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            names.Add(layerName);
            return names.Count - 1;
        }
    }
}
