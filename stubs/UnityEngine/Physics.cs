// Stand-in for Unity's physics: sphere triggers, a ground plane for ray casts and ray casts against both;
// no collision response. Not Unity's code; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The nearest Rigidbody on this object or a parent.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal bool IsLive => !destroyed && enabled && gameObject.activeInHierarchy;

        internal virtual bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        /// <summary>The transform's position plus its rotation applied to center.</summary>
        internal Vector3 WorldCenter => transform.position + transform.rotation * center;

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 offset = ray.origin - WorldCenter;
            float b = Vector3.Dot(offset, ray.direction);
            // The radius ignores the transform's scale here, whereas Unity scales a sphere
            // collider by its largest absolute scale axis.
            float c = Vector3.Dot(offset, offset) - radius * radius;
            float discriminant = b * b - c;
            distance = -b - (float)Math.Sqrt(Math.Max(discriminant, 0));
            // A ray that starts inside the sphere counts as a hit at distance 0 here, whereas
            // Unity skips colliders that contain the ray's origin.
            if (distance < 0) distance = 0;
            return discriminant >= 0 && -b + Math.Sqrt(discriminant) >= 0;
        }
    }

    /// <summary>The ground: a horizontal plane at its object's height.</summary>
    public class TerrainCollider : Collider
    {
        internal override bool Raycast(Ray ray, out float distance)
        {
            // The ground is an unbounded plane here, unlike Unity's terrain collider, which
            // follows its heightmap.
            distance = (transform.position.y - ray.origin.y) / ray.direction.y;
            return ray.direction.y != 0 && distance >= 0;
        }
    }

    public class Rigidbody : Component
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float nearest = maxDistance;
            foreach (Collider collider in Engine.components.OfType<Collider>().ToArray())
            {
                if (collider.IsLive && (layerMask & (1 << collider.gameObject.layer)) != 0 &&
                    collider.Raycast(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }

        // Each overlapping pair of enabled spheres, at least one a trigger and not both of one Rigidbody, sends
        // OnTriggerEnter on its first frame and OnTriggerStay after, to both colliders' objects and their Rigidbodies'.
        internal static void Step()
        {
            var spheres = Engine.components.OfType<SphereCollider>().Where(c => c.IsLive)
                .Select(c => (collider: c, center: c.WorldCenter, body: c.attachedRigidbody)).ToArray();
            var current = new HashSet<(Collider, Collider)>();
            var events = new List<(Collider, Collider, string)>();
            for (int i = 0; i < spheres.Length; i++)
            {
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    var a = spheres[i];
                    var b = spheres[j];
                    if (!a.collider.isTrigger && !b.collider.isTrigger) continue;
                    if (a.body != null && a.body == b.body) continue;
                    if (Vector3.Distance(a.center, b.center) >= a.collider.radius + b.collider.radius) continue;
                    current.Add((a.collider, b.collider));
                    events.Add((a.collider, b.collider, overlaps.Contains((a.collider, b.collider)) ? "OnTriggerStay" : "OnTriggerEnter"));
                }
            }
            // Pairs that stop overlapping just drop out with no OnTriggerExit, and no Rigidbody is
            // required for trigger messages; Unity requires one and sends OnTriggerExit.
            overlaps = current;
            foreach (var (a, b, message) in events)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        private static void Send(Collider receiver, Collider other, string message)
        {
            if (!receiver || !other) return;
            GameObject body = receiver.attachedRigidbody?.gameObject;
            foreach (Component component in receiver.gameObject.components.ToArray()) Engine.Send(component, message, other);
            if (body != null && body != receiver.gameObject)
            {
                foreach (Component component in body.components.ToArray()) Engine.Send(component, message, other);
            }
        }
    }
}
