// Stand-in for UnityEngine.Collider, BoxCollider and MeshCollider: the shapes that Physics.Raycast hits.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        // The nearest entry of the ray into this shape within maxDistance (world units).
        internal abstract bool Intersect(Ray ray, float maxDistance, out RaycastHit hit);

        internal static bool IsFinite(Vector3 v)
        {
            return float.IsFinite(v.x) && float.IsFinite(v.y) && float.IsFinite(v.z);
        }
    }

    // A box in the object's local space (so turned and scaled with it), from center - size/2 to center + size/2.
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            if (!IsFinite(o) || !IsFinite(d)) return false;

            // Slab test; with an affine map, the local ray parameter is the world distance.
            float[] po = { o.x, o.y, o.z }, pd = { d.x, d.y, d.z };
            float[] pc = { center.x, center.y, center.z };
            float[] ph = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = pc[i] - ph[i], hi = pc[i] + ph[i];
                if (Math.Abs(pd[i]) < 1e-12f)
                {
                    if (po[i] < lo || po[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - po[i]) / pd[i], t2 = (hi - po[i]) / pd[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            // A ray that starts inside the box does not hit it, as in Unity.
            if (axis < 0 || tMin < 0f || tMin > maxDistance) return false;

            // Face normal: across the world images of the face's two edge directions.
            Vector3 e1 = axis == 0 ? Vector3.up : Vector3.right;
            Vector3 e2 = axis == 2 ? Vector3.up : Vector3.forward;
            Vector3 p0 = t.TransformPoint(Vector3.zero);
            Vector3 n = Vector3.Cross(t.TransformPoint(e1) - p0, t.TransformPoint(e2) - p0).normalized;
            if (Vector3.Dot(n, ray.direction) > 0f) n = -n;

            hit.m_Distance = tMin;
            hit.m_Point = ray.origin + ray.direction * tMin;
            hit.m_Normal = n;
            hit.m_Collider = this;
            return true;
        }
    }

    // The triangles of sharedMesh in the object's local space; only faces turned towards the ray are hit, as in Unity.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (sharedMesh == null) return false;
            Vector3[] vertices = sharedMesh.vertices;
            int[] triangles = sharedMesh.triangles;
            if (vertices == null || triangles == null) return false;

            Transform t = transform;
            Vector3[] world = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++) world[i] = t.TransformPoint(vertices[i]);
            // A mirroring transform turns the winding round; the front stays the outside.
            Vector3 p0 = t.TransformPoint(Vector3.zero);
            bool mirrored = Vector3.Dot(Vector3.Cross(t.TransformPoint(Vector3.right) - p0, t.TransformPoint(Vector3.up) - p0),
                t.TransformPoint(Vector3.forward) - p0) < 0f;

            Vector3 o = ray.origin, dir = ray.direction;
            float best = float.PositiveInfinity;
            Vector3 bestNormal = Vector3.zero;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int i0 = triangles[i], i1 = triangles[i + 1], i2 = triangles[i + 2];
                if (i0 < 0 || i1 < 0 || i2 < 0 || i0 >= world.Length || i1 >= world.Length || i2 >= world.Length) continue;
                Vector3 a = world[i0];
                Vector3 e1 = world[i1] - a, e2 = world[i2] - a;
                // Unity's front face: clockwise seen from the front, normal Cross(e1, e2).
                Vector3 n = Vector3.Cross(e1, e2);
                if (mirrored) n = -n;
                if (Vector3.Dot(n, dir) >= 0f) continue;

                // Moller-Trumbore.
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(dir, q) * inv;
                if (v < 0f || u + v > 1f) continue;
                float dist = Vector3.Dot(e2, q) * inv;
                if (dist < 0f || dist > maxDistance || dist >= best) continue;
                best = dist;
                bestNormal = n.normalized;
            }
            if (float.IsPositiveInfinity(best)) return false;
            hit.m_Distance = best;
            hit.m_Point = o + dir * best;
            hit.m_Normal = bestNormal;
            hit.m_Collider = this;
            return true;
        }
    }
}
