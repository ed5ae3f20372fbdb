using UnityEngine;

namespace Garlarel.Utils
{
    public static class Vector2Utils
    {
        /// <summary>
        /// Projects value onto the line from a to b and returns the unclamped parameter: 0 at a and
        /// 1 at b. For a (0,0), b (2,0) and value (1,5) it returns 0.5; equal a and b give 0/0,
        /// which is NaN.
        /// </summary>
        public static float InverseLerp(Vector2 a, Vector2 b, Vector2 value)
        {
            Vector2 line = b - a;
            return Vector2.Dot(value - a, line) / Vector2.Dot(line, line);
        }
    }
}
