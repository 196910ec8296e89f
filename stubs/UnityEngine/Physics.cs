// Stand-in for the game engine (UnityEngine API, 4.x style): box colliders, trigger messages, line casts. No renderer, no device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public bool isTrigger { get; set; }

        /// <summary>The world-space box; a plain collider is a point at its position.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal override void CopyFrom(Component original)
        {
            Collider c = (Collider)original;
            isEnabled = c.isEnabled;
            isTrigger = c.isTrigger;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>position + center, size scaled by localScale; rotation is ignored.</summary>
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.localScale;
                Vector3 s = size;
                return new Bounds(t.position + center,
                    new Vector3(Math.Abs(s.x * scale.x), Math.Abs(s.y * scale.y), Math.Abs(s.z * scale.z)));
            }
        }

        internal override void CopyFrom(Component original)
        {
            base.CopyFrom(original);
            BoxCollider b = (BoxCollider)original;
            center = b.center;
            size = b.size;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        private sealed class Contact
        {
            internal Collider trigger;
            internal Collider other;
        }

        private static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        public static bool Linecast(Vector3 start, Vector3 end)
        {
            return Linecast(start, end, out RaycastHit _);
        }

        /// <summary>
        /// The first enabled non-trigger collider the segment crosses (slab test on its world box).
        /// A collider whose box holds the start point is not reported.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 direction = end - start;
            float bestT = float.MaxValue;
            Collider best = null;
            foreach (Collider c in LiveColliders())
            {
                if (c.isTrigger)
                {
                    continue;
                }
                Bounds b = c.bounds;
                if (b.Contains(start))
                {
                    continue;
                }
                if (SegmentEntry(start, direction, b, out float t) && t < bestT)
                {
                    bestT = t;
                    best = c;
                }
            }
            if (best == null)
            {
                return false;
            }
            hitInfo.collider = best;
            hitInfo.transform = best.transform;
            hitInfo.point = start + direction * bestT;
            hitInfo.distance = direction.magnitude * bestT;
            return true;
        }

        private static bool SegmentEntry(Vector3 start, Vector3 direction, Bounds b, out float entry)
        {
            float tMin = 0f;
            float tMax = 1f;
            Vector3 lo = b.min;
            Vector3 hi = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float s = axis == 0 ? start.x : (axis == 1 ? start.y : start.z);
                float d = axis == 0 ? direction.x : (axis == 1 ? direction.y : direction.z);
                float min = axis == 0 ? lo.x : (axis == 1 ? lo.y : lo.z);
                float max = axis == 0 ? hi.x : (axis == 1 ? hi.y : hi.z);
                if (Math.Abs(d) < 1E-12f)
                {
                    if (s < min || s > max)
                    {
                        entry = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min - s) / d;
                float t2 = (max - s) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    entry = 0f;
                    return false;
                }
            }
            entry = tMin;
            return true;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Host.sceneObjects)
            {
                if (go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider collider && !collider.destroyed && collider.enabled)
                    {
                        found.Add(collider);
                    }
                }
            }
            return found;
        }

        internal static void ClearTriggers()
        {
            contacts.Clear();
        }

        /// <summary>Sends OnTriggerEnter for new overlaps of a trigger with another collider, OnTriggerExit for ended ones.</summary>
        internal static void CheckTriggers()
        {
            List<Collider> live = LiveColliders();
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            List<Contact> entered = new List<Contact>();
            foreach (Collider trigger in live)
            {
                if (!trigger.isTrigger)
                {
                    continue;
                }
                Bounds tb = trigger.bounds;
                foreach (Collider other in live)
                {
                    // Any overlapping pair counts here, with no Rigidbody check. Unity sends
                    // trigger messages only when one of the two objects has a Rigidbody.
                    if (ReferenceEquals(other.owner, trigger.owner) || !tb.Intersects(other.bounds))
                    {
                        continue;
                    }
                    long key = PairKey(trigger, other);
                    if (now.ContainsKey(key))
                    {
                        continue;
                    }
                    Contact contact = contacts.TryGetValue(key, out Contact old) ? old : new Contact { trigger = trigger, other = other };
                    now[key] = contact;
                    if (old == null)
                    {
                        entered.Add(contact);
                    }
                }
            }
            List<Contact> exited = new List<Contact>();
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    exited.Add(pair.Value);
                }
            }
            contacts = now;

            // Only enter and exit messages exist. Unity also sends OnTriggerStay to both sides on
            // every physics step while a pair keeps overlapping.
            foreach (Contact c in entered)
            {
                SendEnter(c.trigger.owner, c.other);
                SendEnter(c.other.owner, c.trigger);
            }
            foreach (Contact c in exited)
            {
                SendExit(c.trigger.owner, c.other);
                SendExit(c.other.owner, c.trigger);
            }
        }

        private static long PairKey(Collider a, Collider b)
        {
            int lo = Math.Min(a.instanceId, b.instanceId);
            int hi = Math.Max(a.instanceId, b.instanceId);
            return ((long)lo << 32) | (uint)hi;
        }

        private static readonly Type[] ColliderParameter = { typeof(Collider) };

        private static void SendEnter(GameObject receiver, Collider other)
        {
            if (ReferenceEquals(receiver, null) || receiver.destroyed)
            {
                return;
            }
            object[] args = { other };
            foreach (Component c in receiver.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (!Host.Call(b, "OnTriggerEnter", ColliderParameter, args))
                    {
                        Host.Call(b, "OnTriggerEnter", Type.EmptyTypes, null);
                    }
                }
            }
        }

        private static void SendExit(GameObject receiver, Collider other)
        {
            if (ReferenceEquals(receiver, null) || receiver.destroyed)
            {
                return;
            }
            object[] args = { other };
            foreach (Component c in receiver.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Host.Call(b, "OnTriggerExit", ColliderParameter, args);
                }
            }
        }
    }
}
