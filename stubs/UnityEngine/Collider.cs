// Stand-in for Unity's colliders: they keep their shape and answer ray tests and world bounds from
// their transform, which is all the physics queries need; a trigger's contacts are sent from bounds (Physics.Step).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        // The host's part, as the inspector sets it: a trigger's overlaps are sent as contacts.
        public bool isTrigger { get; set; }

        // World-space axis-aligned box around the shape, carried again only when the shape or the transform's world
        // values changed.
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var local = LocalBounds();
                t.UpdateWorld();
                if (m_BoundsFrom != t.m_WorldId || !BoundsUtil.Same(local, m_LocalBounds))
                {
                    m_Bounds = BoundsUtil.ToWorld(t, local);
                    m_LocalBounds = local;
                    m_BoundsFrom = t.m_WorldId;
                }
                return m_Bounds;
            }
        }
        [NonSerialized] int m_BoundsFrom; // the transform's world values (Transform.m_WorldId) m_Bounds was carried through
        [NonSerialized] Bounds m_LocalBounds, m_Bounds;

        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        // Ray against the world box: distance to the entry point and the face normal there.
        // A ray that starts inside the shape does not hit it, as with Unity's queries.
        internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            var b = bounds;
            Vector3 min = b.min, max = b.max;
            distance = 0f; normal = Vector3.zero;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;
            distance = tMin;
            var n = Vector3.zero;
            n[axis] = ray.direction[axis] > 0f ? -1f : 1f;
            normal = n;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 c = WorldCenter, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            if (q <= 0f) return false; // starts inside
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1; // 0 x, 1 y, 2 z

        internal override Bounds LocalBounds()
        {
            var size = Vector3.one * radius * 2f;
            size[direction] = Math.Max(height, radius * 2f);
            return new Bounds(center, size);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds(); }
    }
}
