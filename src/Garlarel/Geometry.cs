using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Crossings of lines and segments lying in one plane (the floor plane or a surface plane).
    /// </summary>
    public static class Geometry
    {
        private const float PlaneTolerance = 0.001f;
        private const float EndTolerance = 0.0001f;

        /// <summary>
        /// False only for parallel lines; otherwise the crossing (for skew lines, the nearest point
        /// on the first line).
        /// </summary>
        public static bool CheckIntersectionOfTwoLines(Vector3 firstStart, Vector3 firstEnd, Vector3 secondStart, Vector3 secondEnd, out Vector3 intersection)
        {
            return Intersect(firstStart, firstEnd, secondStart, secondEnd, out intersection, out _, out _, out _);
        }

        /// <summary>
        /// True when the segments cross inside both of them; touching at an end does not count, so
        /// walls that only share a corner are not crossing.
        /// </summary>
        public static bool CheckIntersectionOfTwoSegments(Vector3 firstStart, Vector3 firstEnd, Vector3 secondStart, Vector3 secondEnd, out Vector3 intersection)
        {
            if (!Intersect(firstStart, firstEnd, secondStart, secondEnd, out intersection, out var t, out var s, out var distance))
            {
                return false;
            }
            return distance < PlaneTolerance && t > EndTolerance && t < 1 - EndTolerance && s > EndTolerance && s < 1 - EndTolerance;
        }

        private static bool Intersect(Vector3 a, Vector3 aEnd, Vector3 b, Vector3 bEnd, out Vector3 intersection, out float t, out float s, out float distance)
        {
            var da = aEnd - a;
            var db = bEnd - b;
            var r = b - a;
            var normal = Vector3.Cross(da, db);
            var sqrNormal = Vector3.Dot(normal, normal);
            if (sqrNormal <= 1e-12f * Vector3.Dot(da, da) * Vector3.Dot(db, db) || sqrNormal == 0)
            {
                intersection = Vector3.zero;
                t = s = distance = 0;
                return false;
            }
            t = Vector3.Dot(Vector3.Cross(r, db), normal) / sqrNormal;
            s = Vector3.Dot(Vector3.Cross(r, da), normal) / sqrNormal;
            distance = Mathf.Abs(Vector3.Dot(r, normal)) / Mathf.Sqrt(sqrNormal);
            intersection = a + da * t;
            return true;
        }
    }
}
