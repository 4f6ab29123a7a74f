// Stand-in for Unity's physics queries and bodies (Physics, Ray, RaycastHit, Rigidbody):
// rays are cast against the enabled colliders of the active objects; bodies keep their values and
// forces change their velocity, and a body that is not kinematic moves by its velocity at each physics step
// (no gravity, no collisions); each physics step sends the trigger contacts of the colliders that belong to a
// body, from their overlapping bounds, for the layers that the layer collision matrix lets meet.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct Ray
    {
        Vector3 m_Direction;
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Every enabled collider on an active object, in the layers of the mask, that the ray enters
        // within maxDistance, triggers included (Unity's default); in the order the scene holds them.
        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindAll(typeof(Collider), false))
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.IntersectRay(ray, out float d, out Vector3 n) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
            }
            return hits;
        }

        static bool Nearest(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var h in Cast(ray, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(new Ray(origin, direction), out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(ray, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask).ToArray();
        }

        // ---- the layer collision matrix (the project's physics settings) ----
        static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

        /// <summary>Colliders of the two layers no longer meet: their trigger contacts are not sent.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            s_IgnoredLayers.Add(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));
        }

        static bool Meet(Collider a, Collider b)
        {
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            return s_IgnoredLayers.Count == 0 || !s_IgnoredLayers.Contains(la < lb ? (la, lb) : (lb, la));
        }

        // ---- trigger contacts ----
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        // The step's working sets, emptied and reused at each step.
        static HashSet<(Collider, Collider)> s_WasTouching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<Collider, Rigidbody> s_Bodies = new Dictionary<Collider, Rigidbody>();
        static readonly Dictionary<Collider, Bounds> s_Bounds = new Dictionary<Collider, Bounds>();

        internal static void ResetContacts() { s_Touching.Clear(); }

        // The physics step (Lifecycle.RunFrame): the bodies that are not kinematic move by their velocity; then each
        // enabled collider of a body (a Rigidbody on it or on a parent, kinematic too) against every other enabled collider not of the same body, one of the two a
        // trigger: bounds that start to overlap send OnTriggerEnter, bounds that stop (or a collider disabled
        // or destroyed) OnTriggerExit, left ones first. Only the pairs with a body are checked, and only of layers that meet.
        internal static void Step()
        {
            var bodies = s_Bodies;
            bodies.Clear();
            foreach (Rigidbody body in Object.FindAll(typeof(Rigidbody), false))
            {
                if (!body.isKinematic) body.transform.position += body.velocity * Time.fixedDeltaTime;
                foreach (var c in body.GetComponentsInChildren<Collider>())
                    if (c.enabled && c.GetComponentInParent<Rigidbody>() == body) bodies[c] = body;
            }
            var touching = s_WasTouching;
            touching.Clear();
            var bounds = s_Bounds;
            bounds.Clear();
            Bounds Of(Collider c) { if (!bounds.TryGetValue(c, out var b)) bounds[c] = b = c.bounds; return b; }
            if (bodies.Count > 0)
                foreach (Collider b in Object.FindAll(typeof(Collider), false))
                {
                    if (!b.enabled) continue;
                    bool bHasBody = bodies.TryGetValue(b, out var other);
                    foreach (var a in bodies)
                        if ((a.Key.isTrigger || b.isTrigger) && other != a.Value && (!bHasBody || a.Key.GetHashCode() < b.GetHashCode())
                            && Overlap(Of(a.Key), Of(b)) && Meet(a.Key, b)) touching.Add((a.Key, b));
                }
            var was = s_Touching;
            s_Touching = touching;
            foreach (var pair in was) if (!touching.Contains(pair)) Contact(pair, "OnTriggerExit");
            foreach (var pair in touching) if (!was.Contains(pair)) Contact(pair, "OnTriggerEnter");
            s_WasTouching = was;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            for (int i = 0; i < 3; i++) if (aMin[i] >= bMax[i] || bMin[i] >= aMax[i]) return false;
            return true;
        }

        // Each collider's scripts, and its body's when the body is on a parent, hear the other collider.
        static void Contact((Collider, Collider) pair, string message)
        {
            foreach (var (self, other) in new[] { pair, (pair.Item2, pair.Item1) })
            {
                if (!self.gameObject.activeInHierarchy) continue;
                Lifecycle.SendMessage(self.gameObject, message, other);
                var body = self.GetComponentInParent<Rigidbody>();
                if (body != null && body.gameObject != self.gameObject) Lifecycle.SendMessage(body.gameObject, message, other);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }

        // A force changes the velocity of the (unit-mass) body as over one physics step; an impulse
        // at once. A kinematic body ignores forces.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
        }

        // Pushes away from the centre, weaker with distance, with the upward lift Unity applies.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var from = explosionPosition - Vector3.up * upwardsModifier;
            var dir = transform.position - from;
            float dist = dir.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 0f ? dir / dist : Vector3.up) * explosionForce * falloff, mode);
        }
    }
}
