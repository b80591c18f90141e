// Stand-in for Unity's 3D physics (UnityEngine): box colliders as world boxes, rigidbodies moved by their
// velocity each fixed step and held up by solid boxes below them, ray and box casts, and the trigger
// messages OnTriggerEnter/OnTriggerExit when boxes start or stop overlapping.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        // The Rigidbody on this object or the nearest one up the parent chain.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal int Id => serial;

        // World box: centre and half extents along the axes of frame (identity: axis-aligned).
        internal abstract void WorldBox(Quaternion frame, out Vector3 centre, out Vector3 half);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void WorldBox(Quaternion frame, out Vector3 centre, out Vector3 half)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = Quaternion.Inverse(frame) * t.rotation;
            centre = t.position + t.rotation * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            // A box rotated in the frame is enclosed by the frame-aligned box of its corners.
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            half = new Vector3(
                Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic;

        // An impulse on a body of Unity's default mass, 1.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        internal Collider hitCollider;

        public Collider collider => hitCollider;

        // The attached Rigidbody's transform if there is one, else the collider's.
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                {
                    return null;
                }
                Rigidbody rb = hitCollider.attachedRigidbody;
                return rb != null ? rb.transform : hitCollider.transform;
            }
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);   // all but Ignore Raycast
        const float Gravity = -9.81f;

        // Trigger pairs overlapping after the last step, keyed by the two collider ids.
        static readonly Dictionary<long, (Collider, Collider)> overlaps = new Dictionary<long, (Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, Vector3.zero, direction, maxDistance, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, Vector3.zero, direction, maxDistance, layerMask, out _);
        }

        // The orientation of the cast box is ignored: it is swept along each hit box's own axes.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation, float maxDistance, int layerMask)
        {
            return Cast(center, halfExtents, direction, maxDistance, layerMask, out hitInfo);
        }

        internal static void ResetState()
        {
            overlaps.Clear();
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> list = Engine.FindAll<Collider>();
            list.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
            return list;
        }

        // Sweeps a box of the given half size (zero for a ray) and reports the nearest box it enters.
        // Boxes that already hold the start point are skipped; triggers are hit.
        static bool Cast(Vector3 origin, Vector3 half, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            float len = direction.magnitude;
            if (len < 1e-6f)
            {
                return false;
            }
            Vector3 dir = direction / len;
            float best = float.PositiveInfinity;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                // Each box is tested in its own rotated frame.
                Quaternion r = c.transform.rotation, inv = Quaternion.Inverse(r);
                c.WorldBox(r, out Vector3 bc, out Vector3 bh);
                Vector3 o = inv * (origin - bc), d = inv * dir;
                if (!Enter(o, d, (bh + half) * -1f, bh + half, out float t, out Vector3 normal)
                    || t > maxDistance || t >= best)
                {
                    continue;
                }
                best = t;
                Vector3 p = o + d * t;
                // Contact point: the nearest point of the hit box to the swept centre.
                p = bc + r * new Vector3(Math.Clamp(p.x, -bh.x, bh.x), Math.Clamp(p.y, -bh.y, bh.y), Math.Clamp(p.z, -bh.z, bh.z));
                hit = new RaycastHit { point = p, normal = r * normal, hitCollider = c };
            }
            return hit.hitCollider != null;
        }

        // Slab test: distance along dir at which the ray enters the box, and the face normal there.
        static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out Vector3 normal)
        {
            float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z }, Mn = { min.x, min.y, min.z }, Mx = { max.x, max.y, max.z };
            tEnter = float.NegativeInfinity;
            normal = Vector3.zero;
            float tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (D[i] == 0f)
                {
                    if (O[i] <= Mn[i] || O[i] >= Mx[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (Mn[i] - O[i]) / D[i], t2 = (Mx[i] - O[i]) / D[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                }
                tExit = Math.Min(tExit, t2);
            }
            // tEnter < 0: the start is inside the box, or the box lies behind.
            if (axis < 0 || tEnter < 0f || tEnter > tExit)
            {
                return false;
            }
            float[] n = new float[3];
            n[axis] = D[axis] > 0f ? -1f : 1f;
            normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }

        static bool Overlap(Vector3 ca, Vector3 ha, Vector3 cb, Vector3 hb)
        {
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y && Math.Abs(ca.z - cb.z) < ha.z + hb.z;
        }

        // One fixed step: move the bodies, land them on solid boxes, then work out trigger enters and exits.
        internal static void Step(float dt)
        {
            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            Rigidbody[] owner = new Rigidbody[n];
            Vector3[] centre = new Vector3[n], half = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                owner[i] = cols[i].attachedRigidbody;
                cols[i].WorldBox(Quaternion.identity, out centre[i], out half[i]);
            }

            foreach (Rigidbody rb in Engine.FindAll<Rigidbody>())
            {
                if (rb == null || rb.isKinematic)
                {
                    continue;
                }
                Vector3 v = rb.velocity;
                v.y += Gravity * dt;
                Vector3 move = v * dt;
                // A falling body whose box was above a solid box's top and now sinks into it is put back on top.
                float lift = 0f;
                for (int i = 0; i < n; i++)
                {
                    if (owner[i] != rb || cols[i].isTrigger || v.y > 0f)
                    {
                        continue;
                    }
                    Vector3 c = centre[i] + move;
                    for (int j = 0; j < n; j++)
                    {
                        if (owner[j] == rb || cols[j].isTrigger || !Overlap(c, half[i], centre[j], half[j]))
                        {
                            continue;
                        }
                        float top = centre[j].y + half[j].y;
                        if (centre[i].y > top)
                        {
                            lift = Math.Max(lift, top - (c.y - half[i].y));
                        }
                    }
                }
                if (lift > 0f)
                {
                    move.y += lift;
                    v.y = 0f;
                }
                rb.transform.position += move;
                rb.velocity = v;
                for (int i = 0; i < n; i++)
                {
                    if (owner[i] == rb)
                    {
                        centre[i] += move;
                    }
                }
            }

            var now = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!(a.isTrigger || b.isTrigger) || (owner[i] == null && owner[j] == null) || owner[i] == owner[j]
                        || !Overlap(centre[i], half[i], centre[j], half[j]))
                    {
                        continue;
                    }
                    if (a.Id > b.Id)
                    {
                        (a, b) = (b, a);
                    }
                    now[((long)a.Id << 32) | (uint)b.Id] = (a, b);
                }
            }

            // No exit is sent for a collider that was disabled, deactivated or destroyed while overlapping.
            var live = new HashSet<int>();
            cols.ForEach(c => live.Add(c.Id));
            var exits = new List<(Collider, Collider)>();
            foreach (var pair in overlaps)
            {
                if (!now.ContainsKey(pair.Key) && live.Contains(pair.Value.Item1.Id) && live.Contains(pair.Value.Item2.Id))
                {
                    exits.Add(pair.Value);
                }
            }
            var enters = new List<(Collider, Collider)>();
            foreach (var pair in now)
            {
                if (!overlaps.ContainsKey(pair.Key))
                {
                    enters.Add(pair.Value);
                }
            }
            overlaps.Clear();
            foreach (var pair in now)
            {
                overlaps.Add(pair.Key, pair.Value);
            }
            exits.ForEach(p => SendPair("OnTriggerExit", p.Item1, p.Item2));
            enters.ForEach(p => SendPair("OnTriggerEnter", p.Item1, p.Item2));
        }

        static void SendPair(string message, Collider a, Collider b)
        {
            Send(message, a, b);
            Send(message, b, a);
        }

        // To the collider's object and, if it differs, to its Rigidbody's object.
        static void Send(string message, Collider self, Collider other)
        {
            if (self == null || other == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go)
            {
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
