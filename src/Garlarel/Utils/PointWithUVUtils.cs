/*
 * Compares two points with UVs by Euclidean distance within a tolerance.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class PointWithUVUtils
    {
        public static bool EqualsWithCondition(IPointWithUV point1, IPointWithUV point2,
            float epsilon = 0.001f, bool ignoreUVs = false)
        {
            // Both checks are inclusive at epsilon. With 0.001, positions (0,0) and
            // (0.0006,0.0006) are about 0.00085 apart and count as equal.
            if (Vector2.Distance(point1.Position, point2.Position) > epsilon)
                return false;
            if (ignoreUVs)
                return true;
            return Vector2.Distance(point1.UV, point2.UV) <= epsilon;
        }
    }
}
