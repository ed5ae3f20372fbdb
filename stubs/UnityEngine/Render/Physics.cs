// Stand-in for the Unity engine: colliders, Rigidbody and Physics queries (raycasts and overlaps against box, sphere, capsule and mesh colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal int m_Triangle;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }

    public class Collider : Component
    {
        private static readonly List<Collider> all = new List<Collider>();
        private bool _attached;
        public Collider() { lock (all) all.Add(this); }
        internal override void OnAttached()
        {
            lock (all) if (!all.Contains(this)) all.Add(this);
            if (!_attached) { _attached = true; OnFirstAttach(); }
        }
        internal virtual void OnFirstAttach() { }
        internal static List<Collider> Live()
        {
            lock (all)
            {
                all.RemoveAll(c => c == null);
                return all.FindAll(c => c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy);
            }
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Ray(Vector3 o, Vector3 d, float max, out float t, out Vector3 n, out int tri) { t = 0; n = default; tri = -1; return false; }
        internal virtual bool Closest(Vector3 p, out Vector3 q) { q = p; return false; }
        internal static Vector3 Axis(int i) => i == 0 ? new Vector3(1, 0, 0) : i == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1);
        internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0;
            var m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f) return false;
            float disc = b * b - cc;
            if (b > 0f || disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }
        internal static bool RayAabb(Vector3 o, Vector3 d, Bounds b, float max)
        {
            float tmin = 0f, tmax = max, eps = 1e-4f * (1f + MaxAbs(b.extents));
            Vector3 mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(mn, i) - eps, hi = Get(mx, i) + eps;
                if (Math.Abs(di) < 1e-12f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            return true;
        }
        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float l = Vector3.Dot(ab, ab);
            float s = l < 1e-12f ? 0f : Math.Clamp(Vector3.Dot(p - a, ab) / l, 0f, 1f);
            return a + ab * s;
        }
        internal static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a, ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return a;
            var bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
            var cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
            float den = 1f / (va + vb + vc);
            return a + ab * (vb * den) + ac * (vc * den);
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        internal override void OnFirstAttach()
        {
            var m = GetComponent<MeshFilter>()?.sharedMesh;
            if (m != null) { center = m.bounds.center; size = m.bounds.size; }
        }
        private void Obb(out Vector3 c, Vector3[] u, float[] e)
        {
            c = transform.TransformPoint(center);
            for (int i = 0; i < 3; i++)
            {
                var w = transform.TransformVector(Axis(i) * (Math.Abs(Get(size, i)) * 0.5f));
                e[i] = w.magnitude;
                u[i] = e[i] > 1e-12f ? w / e[i] : transform.TransformDirection(Axis(i)).normalized;
            }
        }
        public override Bounds bounds
        {
            get
            {
                var u = new Vector3[3]; var e = new float[3];
                Obb(out var c, u, e);
                return new Bounds(c, (RenderUtil.Abs(u[0]) * e[0] + RenderUtil.Abs(u[1]) * e[1] + RenderUtil.Abs(u[2]) * e[2]) * 2f);
            }
        }
        internal override bool Ray(Vector3 o, Vector3 d, float max, out float t, out Vector3 n, out int tri)
        {
            t = 0; n = default; tri = -1;
            var u = new Vector3[3]; var e = new float[3];
            Obb(out var c, u, e);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            var p = c - o;
            for (int i = 0; i < 3; i++)
            {
                float ei = Vector3.Dot(u[i], p), fi = Vector3.Dot(u[i], d);
                if (Math.Abs(fi) > 1e-12f)
                {
                    float t1 = (ei - e[i]) / fi, t2 = (ei + e[i]) / fi;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tmin) { tmin = t1; n = fi > 0 ? -u[i] : u[i]; }
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
                else if (-ei - e[i] > 0f || -ei + e[i] < 0f) return false;
            }
            if (tmin < 0f || tmin > max) return false;
            t = tmin;
            return true;
        }
        internal override bool Closest(Vector3 p, out Vector3 q)
        {
            var u = new Vector3[3]; var e = new float[3];
            Obb(out var c, u, e);
            q = c;
            for (int i = 0; i < 3; i++) q += u[i] * Math.Clamp(Vector3.Dot(p - c, u[i]), -e[i], e[i]);
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void OnFirstAttach()
        {
            var m = GetComponent<MeshFilter>()?.sharedMesh;
            if (m != null) { center = m.bounds.center; radius = MaxAbs(m.bounds.extents); }
        }
        private Vector3 C => transform.TransformPoint(center);
        private float R => Math.Abs(radius) * MaxAbs(transform.lossyScale);
        public override Bounds bounds => new Bounds(C, new Vector3(2, 2, 2) * R);
        internal override bool Ray(Vector3 o, Vector3 d, float max, out float t, out Vector3 n, out int tri)
        {
            tri = -1; n = default;
            Vector3 c = C; float r = R;
            if (!RaySphere(o, d, c, r, out t) || t > max) return false;
            n = (o + d * t - c).normalized;
            return true;
        }
        internal override bool Closest(Vector3 p, out Vector3 q)
        {
            Vector3 c = C, v = p - c;
            float r = R, l = v.magnitude;
            q = l <= r ? p : c + v * (r / l);
            return true;
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override void OnFirstAttach()
        {
            var m = GetComponent<MeshFilter>()?.sharedMesh;
            if (m != null) { center = m.bounds.center; height = m.bounds.size.y; radius = Math.Max(m.bounds.extents.x, m.bounds.extents.z); }
        }
        private void Seg(out Vector3 a, out Vector3 b, out float r)
        {
            var s = RenderUtil.Abs(transform.lossyScale);
            int k = Math.Clamp(direction, 0, 2);
            float rs = 0f;
            for (int i = 0; i < 3; i++) if (i != k) rs = Math.Max(rs, Get(s, i));
            r = Math.Abs(radius) * rs;
            float half = Math.Max(Math.Abs(height) * Get(s, k) * 0.5f - r, 0f);
            var c = transform.TransformPoint(center);
            var ax = transform.TransformDirection(Axis(k)).normalized;
            a = c - ax * half; b = c + ax * half;
        }
        public override Bounds bounds
        {
            get
            {
                Seg(out var a, out var b, out var r);
                var rv = new Vector3(r, r, r);
                var mn = RenderUtil.Min(a, b) - rv;
                var mx = RenderUtil.Max(a, b) + rv;
                return new Bounds((mn + mx) * 0.5f, mx - mn);
            }
        }
        internal override bool Ray(Vector3 o, Vector3 d, float max, out float t, out Vector3 n, out int tri)
        {
            tri = -1; n = default; t = float.PositiveInfinity;
            Seg(out var a, out var b, out var r);
            var oq = o - ClosestOnSegment(o, a, b);
            if (Vector3.Dot(oq, oq) <= r * r) return false;
            if (RaySphere(o, d, a, r, out var ta)) t = Math.Min(t, ta);
            if (RaySphere(o, d, b, r, out var tb)) t = Math.Min(t, tb);
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(d, oa) - baoa * bard, k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
            float h = k1 * k1 - k2 * k0;
            if (k2 > 1e-12f && h >= 0f)
            {
                float tc = (-k1 - (float)Math.Sqrt(h)) / k2, y = baoa + tc * bard;
                if (tc >= 0f && y > 0f && y < baba) t = Math.Min(t, tc);
            }
            if (float.IsPositiveInfinity(t) || t > max) return false;
            var p = o + d * t;
            n = (p - ClosestOnSegment(p, a, b)).normalized;
            return true;
        }
        internal override bool Closest(Vector3 p, out Vector3 q)
        {
            Seg(out var a, out var b, out var r);
            var s = ClosestOnSegment(p, a, b);
            var v = p - s;
            float l = v.magnitude;
            q = l <= r ? p : s + v * (r / l);
            return true;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override void OnFirstAttach()
        {
            if (sharedMesh == null) sharedMesh = GetComponent<MeshFilter>()?.sharedMesh;
        }
        public override Bounds bounds => sharedMesh == null ? new Bounds(transform.position, Vector3.zero) : RenderUtil.Transform(sharedMesh.bounds, transform.localToWorldMatrix);
        internal override bool Ray(Vector3 o, Vector3 d, float max, out float t, out Vector3 n, out int tri)
        {
            t = float.PositiveInfinity; n = default; tri = -1;
            var mesh = sharedMesh;
            if (mesh == null || !RayAabb(o, d, bounds, max)) return false;
            var w2l = transform.worldToLocalMatrix;
            Vector3 lo = RenderUtil.Point(w2l, o), ld = RenderUtil.Dir(w2l, d);
            var v = mesh.VerticesRef;
            int k = 0;
            foreach (var (a, b, c) in mesh.Tris())
            {
                Vector3 e1 = v[b] - v[a], e2 = v[c] - v[a], pv = Vector3.Cross(ld, e2);
                float det = Vector3.Dot(e1, pv);
                // Both faces of each triangle count as hits here, and the normal follows the
                // triangle's winding whichever side the ray comes from. In Unity,
                // queriesHitBackfaces defaults to false, so raycasts against a mesh collider skip
                // back faces.
                if (det != 0f)
                {
                    float inv = 1f / det;
                    var tv = lo - v[a];
                    float uu = Vector3.Dot(tv, pv) * inv;
                    if (uu >= 0f && uu <= 1f)
                    {
                        var qv = Vector3.Cross(tv, e1);
                        float vv = Vector3.Dot(ld, qv) * inv, tt = Vector3.Dot(e2, qv) * inv;
                        if (vv >= 0f && uu + vv <= 1f && tt >= 0f && tt <= max && tt < t) { t = tt; tri = k; }
                    }
                }
                k++;
            }
            if (tri < 0) return false;
            var l2w = transform.localToWorldMatrix;
            int i = 0;
            foreach (var (a, b, c) in mesh.Tris())
                if (i++ == tri)
                {
                    Vector3 w0 = RenderUtil.Point(l2w, v[a]), w1 = RenderUtil.Point(l2w, v[b]), w2 = RenderUtil.Point(l2w, v[c]);
                    n = Vector3.Cross(w1 - w0, w2 - w0).normalized;
                    break;
                }
            return true;
        }
        internal override bool Closest(Vector3 p, out Vector3 q)
        {
            q = p;
            var mesh = sharedMesh;
            if (mesh == null) return false;
            // A convex mesh counts any point inside its world bounding box as inside, so
            // OverlapSphere can report a sphere near a box corner that lies outside the hull.
            // Unity tests against the convex hull itself.
            if (convex && bounds.Contains(p)) return true;
            var l2w = transform.localToWorldMatrix;
            var v = mesh.VerticesRef;
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = RenderUtil.Point(l2w, v[i]);
            float best = float.PositiveInfinity;
            foreach (var (a, b, c) in mesh.Tris())
            {
                var cp = ClosestOnTriangle(p, w[a], w[b], w[c]);
                var dv = cp - p;
                float dd = Vector3.Dot(dv, dv);
                if (dd < best) { best = dd; q = cp; }
            }
            return !float.IsPositiveInfinity(best);
        }
    }

    public sealed class Rigidbody : Component
    {
        private static readonly List<Rigidbody> all = new List<Rigidbody>();
        public Rigidbody() { lock (all) all.Add(this); }
        internal override void OnAttached() { lock (all) if (!all.Contains(this)) all.Add(this); }
        internal static List<Rigidbody> Live()
        {
            lock (all)
            {
                all.RemoveAll(r => r == null);
                return all.FindAll(r => r.gameObject != null && r.gameObject.activeInHierarchy);
            }
        }
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        internal static readonly int[] ignoreMasks = new int[32];
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static bool queriesHitTriggers { get; set; } = true;

        internal static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignoreMasks[layer1] & (1 << layer2)) != 0;

        private static List<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Collider.Live().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-12f) return hits;
            var d = direction / len;
            foreach (var c in Candidates(layerMask, q))
                if (c.Ray(origin, d, maxDistance, out float t, out var n, out int tri))
                    hits.Add(new RaycastHit { m_Collider = c, m_Triangle = tri, point = origin + d * t, normal = n, distance = t });
            return hits;
        }
        private static bool Nearest(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = default;
            bool any = false;
            foreach (var h in hits)
                if (!any || h.distance < hit.distance) { hit = h; any = true; }
            return any;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Nearest(Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var r = new List<Collider>();
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
            {
                var b = c.bounds;
                var cp = RenderUtil.Max(b.min, RenderUtil.Min(b.max, position)) - position;
                if (Vector3.Dot(cp, cp) > radius * radius) continue;
                if (c.Closest(position, out var q) && Vector3.Dot(q - position, q - position) <= radius * radius) r.Add(c);
            }
            return r.ToArray();
        }

        internal static void ResetState()
        {
            Array.Clear(ignoreMasks);
            gravity = new Vector3(0f, -9.81f, 0f);
            autoSimulation = true;
            queriesHitTriggers = true;
        }

        /// <summary>
        /// This step only adds gravity to velocity, zeroes frozen position axes and moves the
        /// transform. Bodies pass through colliders and nothing else acts on them, unlike Unity's
        /// simulation, which resolves contacts between colliders.
        /// </summary>
        internal static void Integrate(float dt)
        {
            if (!autoSimulation || dt <= 0f) return;
            foreach (var rb in Rigidbody.Live())
            {
                if (rb.isKinematic) continue;
                var v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                var k = rb.constraints;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.velocity = v;
                if (Vector3.Dot(v, v) > 0f) rb.transform.position += v * dt;
            }
        }
    }
}
