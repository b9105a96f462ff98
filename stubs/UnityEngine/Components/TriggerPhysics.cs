// Stand-in for the engine's trigger physics (no Unity here): colliders as oriented boxes (sphere and
// capsule by their bounds); each physics step a pair that starts or stops overlapping, one of them a trigger
// and one of them with a Rigidbody (as in Unity), sends OnTriggerEnter/OnTriggerExit to both objects (and to
// their Rigidbody's objects); two solid colliders with a moving Rigidbody between them send OnCollisionEnter.
using System;
using System.Collections.Generic;
using NM = System.Numerics.Matrix4x4;
using NV = System.Numerics.Vector3;

namespace UnityEngine
{
    /// <summary>
    /// Each physics step gathers the enabled colliders on active objects, tests every pair as
    /// oriented boxes, and compares the set of touching pairs with the previous step's to send
    /// enter and exit messages. The previous step's set is cleared when EngineHost.OnReset fires.
    /// Unlike Unity, spheres and capsules are tested by their bounding boxes, not their exact
    /// shapes. Overlapping solid colliders are never pushed apart. This step sends no
    /// OnTriggerStay, OnCollisionStay or OnCollisionExit, which Unity sends.
    /// </summary>
    internal static class TriggerPhysics
    {
        private struct Box
        {
            public NV center;
            public NV[] axes;
            public NV half;
            public NV extent;
        }

        private static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

        static TriggerPhysics()
        {
            EngineHost.OnReset += delegate { touching.Clear(); };
        }

        // The physics step of each frame, after FixedUpdate (so after the Starts of new objects).
        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider && ((Collider)c).enabled && !c.isDestroyed)
                    {
                        colliders.Add((Collider)c);
                    }
                }
            }
            Box[] boxes = colliders.ConvertAll(BoxOf).ToArray();
            Rigidbody[] bodies = colliders.ConvertAll(c => AttachedBody(c.transform)).ToArray();
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool moving = (bodies[i] != null && !bodies[i].isKinematic) || (bodies[j] != null && !bodies[j].isKinematic);
                    if ((!trigger && !moving) || (bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]) || !Overlap(boxes[i], boxes[j]))
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    now[key] = new[] { a, b };
                    if (!touching.ContainsKey(key))
                    {
                        if (trigger)
                        {
                            Send(a, "OnTriggerEnter", b);
                            Send(b, "OnTriggerEnter", a);
                        }
                        else
                        {
                            Send(a, "OnCollisionEnter", new Collision { transform = Hit(b) });
                            Send(b, "OnCollisionEnter", new Collision { transform = Hit(a) });
                        }
                    }
                }
            }
            foreach (KeyValuePair<long, Collider[]> pair in touching)
            {
                Collider a = pair.Value[0], b = pair.Value[1];
                if (!now.ContainsKey(pair.Key) && (a.isTrigger || b.isTrigger) && a != null && b != null)
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            touching = now;
        }

        private static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) ^ (uint)y : (y << 32) ^ (uint)x;
        }

        private static Rigidbody AttachedBody(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        // The transform Collision.transform names: the other's Rigidbody's, else its collider's.
        private static Transform Hit(Collider other)
        {
            Rigidbody body = AttachedBody(other.transform);
            return body != null ? body.transform : other.transform;
        }

        private static void Send(Collider c, string message, object arg)
        {
            if (c == null)
            {
                return;
            }
            c.gameObject.SendMessage(message, arg);
            Rigidbody body = AttachedBody(c.transform);
            if (body != null && body.gameObject != c.gameObject)
            {
                body.gameObject.SendMessage(message, arg);
            }
        }

        private static Box BoxOf(Collider c)
        {
            NV center, size;
            if (c is BoxCollider)
            {
                center = Transform.ToN(((BoxCollider)c).center);
                size = Transform.ToN(((BoxCollider)c).size);
            }
            else if (c is SphereCollider)
            {
                center = Transform.ToN(((SphereCollider)c).center);
                // A sphere is tested as the cube around it. Near the cube's corners a pair can
                // count as touching where Unity's sphere would not.
                size = new NV(((SphereCollider)c).radius * 2);
            }
            else if (c is CapsuleCollider)
            {
                CapsuleCollider capsule = (CapsuleCollider)c;
                center = Transform.ToN(capsule.center);
                // A capsule is tested as the box around it, at least as tall as it is wide. Its
                // rounded ends therefore reach further than in Unity.
                size = new NV(capsule.radius * 2, Math.Max(capsule.height, capsule.radius * 2), capsule.radius * 2);
            }
            else
            {
                center = NV.Zero;
                size = NV.One;
            }
            NM m = c.transform.LocalToWorld;
            NV[] axes = { new NV(m.M11, m.M12, m.M13), new NV(m.M21, m.M22, m.M23), new NV(m.M31, m.M32, m.M33) };
            Box box = new Box { center = NV.Transform(center, m), axes = new NV[3] };
            float[] half = new float[3];
            for (int k = 0; k < 3; k++)
            {
                float scale = axes[k].Length();
                box.axes[k] = scale > 0 ? axes[k] / scale : NV.Zero;
                half[k] = Math.Abs((k == 0 ? size.X : k == 1 ? size.Y : size.Z) * scale) / 2;
            }
            box.half = new NV(half[0], half[1], half[2]);
            box.extent = NV.Abs(box.axes[0] * half[0]) + NV.Abs(box.axes[1] * half[1]) + NV.Abs(box.axes[2] * half[2]);
            return box;
        }

        // Separating-axis test of two oriented boxes, after a quick test of their world bounds.
        private static bool Overlap(Box a, Box b)
        {
            NV d = b.center - a.center;
            NV reach = a.extent + b.extent;
            if (Math.Abs(d.X) > reach.X || Math.Abs(d.Y) > reach.Y || Math.Abs(d.Z) > reach.Z)
            {
                return false;
            }
            List<NV> axes = new List<NV>(a.axes);
            axes.AddRange(b.axes);
            foreach (NV u in a.axes)
            {
                foreach (NV v in b.axes)
                {
                    NV cross = NV.Cross(u, v);
                    if (cross.LengthSquared() > 1e-8f)
                    {
                        axes.Add(NV.Normalize(cross));
                    }
                }
            }
            foreach (NV axis in axes)
            {
                if (Math.Abs(NV.Dot(d, axis)) > Project(a, axis) + Project(b, axis))
                {
                    return false;
                }
            }
            return true;
        }

        private static float Project(Box box, NV axis)
        {
            return box.half.X * Math.Abs(NV.Dot(box.axes[0], axis)) +
                box.half.Y * Math.Abs(NV.Dot(box.axes[1], axis)) +
                box.half.Z * Math.Abs(NV.Dot(box.axes[2], axis));
        }
    }
}
