// Stand-in for Unity's physics, kept plain: colliders are boxes, raycasts hit the nearest box,
// triggers and collisions send their messages, non-kinematic bodies move by their velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);

        /** The world box around the collider's local box. */
        public Bounds bounds => WorldBox(transform, LocalBox);

        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            var m = t.localToWorldMatrix;
            var box = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            var e = local.extents;
            for (int i = 0; i < 8; i++)
                box.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return box;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one * (radius * 2));
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBox => sharedMesh == null ? base.LocalBox : sharedMesh.bounds;
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float mass = 1f;

        /// <summary>
        /// Velocity gains force / mass at once, with no step length, unlike Unity's default force
        /// mode, which spreads the force over one physics step: mass 2 and force (10,0,0) add 5
        /// here, but 0.1 in Unity at a 0.02 step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force / mass;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider otherCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /** Unity's built-in layers; any other name gets the next user layer from 8, the same each time. */
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer))
                layers[layerName] = layer = 8 + layers.Count - 5;
            return layer;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] Live() => Object.FindObjectsOfTypeAll(typeof(Collider)).Cast<Collider>()
            .Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// The all-ones mask includes layer 2, Ignore Raycast, which Unity's default raycast mask
        /// leaves out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, ~0);

        /** The nearest box the ray enters (one it starts inside doesn't count). */
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var box = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], lo = box.min[i], hi = box.max[i];
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (Math.Min(t1, t2) > near) near = Math.Min(t1, t2);
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near < 0 || near > maxDistance || near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }

        static bool Moving(Collider c) => c.attachedRigidbody != null && !c.attachedRigidbody.isKinematic;

        static void Send(Collider to, string message, object arg)
        {
            var targets = new[] { to.gameObject, to.attachedRigidbody?.gameObject }.Distinct().Where(g => g != null);
            foreach (var go in targets.ToArray())
                Engine.Send(go, message, arg);
        }

        static Collision CollisionFor(Collider self, Collider other) => new Collision
        {
            contacts = new[] { new ContactPoint
            {
                point = other.bounds.ClosestPoint(self.bounds.center),
                normal = (self.bounds.center - other.bounds.center).normalized,
                otherCollider = other
            } }
        };

        /** One fixed step: bodies move, then triggers and collisions that start, stay or end send their messages. */
        internal static void Simulate(float step)
        {
            // Velocity is the only motion here: no gravity, no angularVelocity and no collision
            // response, unlike Unity, so bodies pass through each other.
            foreach (Rigidbody body in Object.FindObjectsOfTypeAll(typeof(Rigidbody)))
                if (!body.isKinematic && body.gameObject.activeInHierarchy)
                    body.transform.position += body.velocity * step;

            var live = Live();
            var boxes = live.Select(c => c.bounds).ToArray();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowTouching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.isTrigger && b.isTrigger) continue;
                    var body = a.attachedRigidbody;
                    if (body != null && body == b.attachedRigidbody) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    if (b.isTrigger) (a, b) = (b, a);
                    // Trigger messages go out even when neither collider has a Rigidbody, while
                    // Unity needs one on at least one side.
                    if (a.isTrigger)
                        nowTriggers.Add((a, b));
                    else if (Moving(a) || Moving(b))
                        nowTouching.Add((a, b));
                }

            foreach (var (trigger, other) in nowTriggers)
            {
                var message = triggers.Contains((trigger, other)) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(trigger, message, other);
                Send(other, message, trigger);
            }
            foreach (var (trigger, other) in triggers.Where(p => !nowTriggers.Contains(p) && p.Item1 && p.Item2))
            {
                Send(trigger, "OnTriggerExit", other);
                Send(other, "OnTriggerExit", trigger);
            }
            // Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay and
            // OnCollisionExit.
            foreach (var (a, b) in nowTouching.Where(p => !touching.Contains(p)))
            {
                Send(a, "OnCollisionEnter", CollisionFor(a, b));
                Send(b, "OnCollisionEnter", CollisionFor(b, a));
            }
            triggers = nowTriggers;
            touching = nowTouching;
        }

        internal static void Clear()
        {
            triggers.Clear();
            touching.Clear();
        }
    }
}
