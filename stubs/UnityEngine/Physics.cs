// Stand-in of the Unity engine: colliders, rigid bodies, physics queries (a ray hits the colliders' world boxes) and trigger messages (boxes that meet).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world box of the collider's local center and size.</summary>
        public Bounds bounds
        {
            get
            {
                // The box follows position and scale but is not turned with the transform's
                // rotation, unlike Unity, whose bounds enclose the rotated collider.
                Vector3 s = transform.lossyScale;
                Vector3 size = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(LocalCenter), size);
            }
        }

        internal virtual Vector3 LocalCenter
        {
            get { return Vector3.zero; }
        }

        internal virtual Vector3 LocalSize
        {
            get { return Vector3.zero; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f); } }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    /// <summary>Moves its transform by what it is told (nothing collides).</summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f); } }

        public CollisionFlags Move(Vector3 motion)
        {
            // Nothing blocks the motion, and the flags depend only on its y. Any motion with y <=
            // 0, even (1,0,0) in mid-air, reports Below, whereas Unity reports Below only on
            // actual contact.
            transform.position += motion;
            return motion.y <= 0f ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        /// <summary>Every rigid body made, for the trigger pass (destroyed ones are dropped there).</summary>
        internal static readonly List<Rigidbody> s_all = new List<Rigidbody>();

        public Rigidbody()
        {
            s_all.Add(this);
        }

        /// <summary>
        /// These settings are only kept: no gravity or force ever moves the body, unlike Unity's
        /// Rigidbody.
        /// </summary>
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public struct LayerMask
    {
        private int m_Mask;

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
            return new LayerMask { m_Mask = intVal };
        }
    }

    /// <summary>Physics queries: a ray hits the nearest world box (Collider.bounds) of an enabled, active collider on a layer of the mask.</summary>
    public sealed class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Object o in Scene.FindObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                float distance;
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0
                    && HitBox(ray, c.bounds, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    // The normal is simply the reversed ray direction, not the surface normal
                    // Unity gives. A ray starting inside a box hits it at distance 0, whereas
                    // Unity does not detect colliders that contain the ray's origin.
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = -ray.direction, distance = distance, collider = c };
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Collider pairs whose boxes met at the last trigger pass.</summary>
        private static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The trigger messages of a physics step: where the world boxes of a trigger and another collider
        /// meet and one of the two is on a rigid body, OnTriggerEnter goes to both objects once, and
        /// OnTriggerExit once they part or one is gone.
        /// </summary>
        internal static void RunTriggers()
        {
            Rigidbody.s_all.RemoveAll(r => r == null);
            if (Rigidbody.s_all.Count == 0 && s_touching.Count == 0)
            {
                return;
            }
            List<Collider> live = new List<Collider>();
            foreach (Object o in Scene.FindObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled)
                {
                    live.Add(c);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in live)
            {
                if (a.GetComponentInParent<Rigidbody>() == null)
                {
                    continue;
                }
                foreach (Collider b in live)
                {
                    if (b != a && (a.isTrigger || b.isTrigger) && !now.Contains((b, a)) && a.bounds.Intersects(b.bounds))
                    {
                        now.Add((a, b));
                    }
                }
            }
            // Only Enter and Exit are sent, so, unlike Unity, pairs that keep touching get no
            // OnTriggerStay.
            foreach ((Collider, Collider) pair in now)
            {
                if (!s_touching.Remove(pair) && !s_touching.Remove((pair.Item2, pair.Item1)))
                {
                    Send("OnTriggerEnter", pair.Item1, pair.Item2);
                }
            }
            foreach ((Collider, Collider) pair in s_touching)
            {
                Send("OnTriggerExit", pair.Item1, pair.Item2);
            }
            s_touching.Clear();
            s_touching.UnionWith(now);
        }

        private static void Send(string message, Collider a, Collider b)
        {
            if (a != null && a.gameObject.activeInHierarchy)
            {
                a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            }
            if (b != null && b.gameObject.activeInHierarchy)
            {
                b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Slab test: the distance along the ray at which it enters the box (0 from inside).</summary>
        private static bool HitBox(Ray ray, Bounds box, out float distance)
        {
            float enter = 0f, exit = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit;
        }
    }
}
