// Stand-in for UnityEngine.Physics: ray casts against the enabled colliders of live, active objects, filtered by layer mask.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Every layer but 2, "Ignore Raycast".
        internal const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in Cast(ray, distance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
                found = true;
            }
            return found;
        }

        // All hits, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray, distance, layerMask);
            // Unity's RaycastAll gives its hits in no set order; this stub sorts them nearest
            // first.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static List<RaycastHit> Cast(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.magnitude == 0f) return hits;
            foreach (Collider collider in Object.LiveComponents<Collider>())
            {
                if (!collider.enabled) continue;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (collider.Intersect(ray, distance, out hit)) hits.Add(hit);
            }
            return hits;
        }
    }
}
