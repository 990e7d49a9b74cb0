// Stand-in for the Unity engine (not Unity's code): colliders, rigidbodies, and ray / sphere casts against sphere and box colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        // Hit distance along the unit direction d from o (sphere cast when r > 0), or false.
        internal virtual bool Cast(Vector3 o, Vector3 d, float r, float max, out RaycastHit hit) { hit = default; return false; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Cast(Vector3 o, Vector3 d, float r, float max, out RaycastHit hit)
        {
            hit = default;
            var t = transform;
            Vector3 c = t.TransformPoint(center), s = t.lossyScale;
            float R = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))), rr = R + r;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - rr * rr;
            if (cc <= 0f)
            {
                if (r <= 0f) return false;
                // The sweep starts already overlapping, so the distance is 0 and point is the cast
                // origin. Unity gives distance 0 here but returns the zero vector as the point.
                hit = new RaycastHit { collider = this, point = o, distance = 0f };
                return true;
            }
            float disc = b * b - cc;
            if (b > 0f || disc < 0f) return false;
            float dist = -b - Mathf.Sqrt(disc);
            if (dist > max) return false;
            var n = (o + d * dist - c).normalized;
            hit = new RaycastHit { collider = this, point = c + n * R, distance = dist };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Cast(Vector3 o, Vector3 d, float r, float max, out RaycastHit hit)
        {
            hit = default;
            Matrix4x4 w2l = transform.worldToLocalMatrix, l2w = transform.localToWorldMatrix;
            Vector3 lo = w2l.MultiplyPoint3x4(o), ld = w2l.MultiplyVector(d);
            float[] po = { lo.x, lo.y, lo.z }, pd = { ld.x, ld.y, ld.z }, lo0 = new float[3], hi0 = new float[3], lo1 = new float[3], hi1 = new float[3];
            float[] cen = { center.x, center.y, center.z }, half = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
            for (int i = 0; i < 3; i++)
            {
                var col = l2w.MultiplyVector(i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
                float grow = r > 0f && col.magnitude > 0f ? r / col.magnitude : 0f;
                lo0[i] = cen[i] - Mathf.Abs(half[i]); hi0[i] = cen[i] + Mathf.Abs(half[i]);
                // Each axis is widened by the cast radius scaled into local units, so a sphere
                // cast tests an enlarged box with square corners. Unity sweeps the true sphere,
                // which can miss near the box's edges and corners where this counts a hit.
                lo1[i] = lo0[i] - grow; hi1[i] = hi0[i] + grow;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(pd[i]) < 1e-9f)
                {
                    if (po[i] < lo1[i] || po[i] > hi1[i]) return false;
                    continue;
                }
                float t1 = (lo1[i] - po[i]) / pd[i], t2 = (hi1[i] - po[i]) / pd[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            if (tmin <= 0f || axis < 0)
            {
                if (r <= 0f) return false;
                hit = new RaycastHit { collider = this, point = o, distance = 0f };
                return true;
            }
            if (tmin > max) return false;
            var p = new float[3];
            for (int i = 0; i < 3; i++) p[i] = Mathf.Clamp(po[i] + pd[i] * tmin, lo0[i], hi0[i]);
            hit = new RaycastHit { collider = this, point = l2w.MultiplyPoint3x4(new Vector3(p[0], p[1], p[2])), distance = tmin };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5) =>
            Cast(origin, 0f, direction, maxDistance, layerMask);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5) =>
            Cast(origin, Mathf.Max(radius, 0f), direction, maxDistance, layerMask);

        static RaycastHit[] Cast(Vector3 o, float r, Vector3 dir, float max, int mask)
        {
            var hits = new List<RaycastHit>();
            if (dir.sqrMagnitude == 0f) return hits.ToArray();
            var d = dir.normalized;
            foreach (var c in Engine.Colliders)
            {
                if (c._destroyed || !c.enabled || !c._go.activeInHierarchy || (mask & (1 << c._go.layer)) == 0) continue;
                if (c.Cast(o, d, r, max, out var h)) hits.Add(h);
            }
            // Hits are sorted nearest first. Unity's RaycastAll and SphereCastAll return hits in
            // no defined order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
