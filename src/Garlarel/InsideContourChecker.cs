/*
 * Tests whether a point lies inside a Contour's outline in the XY plane, ignoring the point's Z.
 */
using UnityEngine;

namespace Garlarel
{
    public static class InsideContourChecker
    {
        /// <summary>
        /// Even-odd test of the point's X and Y against the contour's outline.
        /// </summary>
        public static bool Check(Vector3 point, Contour contour)
        {
            var inside = false;
            var vertices = contour.Vertices;
            // j trails i and starts at the last vertex, so the closing edge is tested too. An
            // empty contour gives false.
            for (int i = 0, j = vertices.Count - 1; i < vertices.Count; j = i++)
            {
                var a = vertices[i].Position;
                var b = vertices[j].Position;
                // The half-open y test rejects horizontal edges, so b.y - a.y is never zero here.
                if ((a.y > point.y) != (b.y > point.y) &&
                    point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
