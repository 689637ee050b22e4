// Stand-in for Unity's physics: box colliders, raycasts and trigger messages, with the members the
// mod calls, worked out on the colliders in the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        Vector3 Center => transform.position + transform.rotation * center;

        Vector3[] Corners() => Enumerable.Range(0, 8).Select(i => transform.position + transform.rotation *
            (center + new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2 & 1) - 0.5f) * size.z))).ToArray();

        // Distance along the ray to where it enters the box; infinity on a miss or where the box holds the origin.
        internal float Cast(Vector3 origin, Vector3 direction)
        {
            Quaternion back = Quaternion.Inverse(transform.rotation);
            Vector3 from = back * (origin - transform.position) - center, along = back * direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Slab(from.x, along.x, size.x / 2, ref near, ref far);
            Slab(from.y, along.y, size.y / 2, ref near, ref far);
            Slab(from.z, along.z, size.z / 2, ref near, ref far);
            return near <= far && near > 0 ? near : float.PositiveInfinity;
        }

        static void Slab(float from, float along, float half, ref float near, ref float far)
        {
            // A ray parallel to the slab is in it for its whole length, or misses the box; one on
            // the slab's face would divide zero by zero.
            if (along == 0)
            {
                far = Math.Abs(from) > half ? float.NegativeInfinity : far;
                return;
            }
            float a = (-half - from) / along, b = (half - from) / along;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
        }

        // Separating axis test of the two boxes as they stand in the world.
        internal bool Overlaps(BoxCollider other)
        {
            if (Vector3.Distance(Center, other.Center) > (size.magnitude + other.size.magnitude) / 2)
            {
                return false;
            }
            Vector3[] mine = Corners(), theirs = other.Corners();
            List<Vector3> axes = new[] { transform.rotation, other.transform.rotation }
                .SelectMany(r => new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }).ToList();
            axes.AddRange(axes.Take(3).SelectMany(a => axes.Skip(3).Take(3).Select(b => Vector3.Cross(a, b))).ToList());
            return !axes.Any(axis => mine.Max(p => Vector3.Dot(p, axis)) < theirs.Min(p => Vector3.Dot(p, axis))
                || theirs.Max(p => Vector3.Dot(p, axis)) < mine.Min(p => Vector3.Dot(p, axis)));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // The nearest collider hit within the distance, triggers included.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 along = direction * (1 / direction.magnitude);
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float distance = box.Cast(origin, along);
                if (distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        // Sends OnTriggerEnter / OnTriggerExit to both objects when a trigger starts / stops overlapping a collider.
        internal static void Step()
        {
            BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in now.Except(touching))
            {
                Message(a, b, "OnTriggerEnter");
            }
            foreach ((BoxCollider a, BoxCollider b) in touching.Except(now).Where(p => p.Item1 != null && p.Item2 != null))
            {
                Message(a, b, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Message(Collider a, Collider b, string message)
        {
            a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Engine.Send(behaviour, message, b));
            b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Engine.Send(behaviour, message, a));
        }
    }
}
