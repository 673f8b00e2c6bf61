// Stand-in for Unity's UnityEngine (engine not available here): Physics raycasts against the live 3D colliders' boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly List<Collider> colliders = new List<Collider>();

        internal static void Register(Collider c) { if (!colliders.Contains(c)) colliders.Add(c); }
        internal static void Unregister(Collider c) { colliders.Remove(c); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
            {
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            }
            return found;
        }

        // Hits of every active, enabled collider whose box the ray enters within maxDistance
        // (a ray starting inside a box does not hit it, as in Unity). Order: registration order.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            colliders.RemoveAll(c => c == null);
            foreach (Collider c in colliders.ToArray())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float dist;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out dist) || dist > maxDistance) continue;
                Vector3 p = ray.GetPoint(dist);
                hits.Add(new RaycastHit { point = p, distance = dist, collider = c });
            }
            return hits.ToArray();
        }
    }
}
