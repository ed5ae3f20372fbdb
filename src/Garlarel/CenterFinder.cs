using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Centre and size of the area a canvas must cover.
    /// </summary>
    public static class CenterFinder
    {
        /// <summary>
        /// Centre of the points' box; the size is its extent along world X and Z.
        /// </summary>
        public static void FindCenterFromPoints(List<Vector3> points, out Vector3 center, out Vector2 size)
        {
            var bounds = new Bounds(points[0], Vector3.zero);
            foreach (var point in points)
            {
                bounds.Encapsulate(point);
            }
            center = bounds.center;
            size = new Vector2(bounds.size.x, bounds.size.z);
        }

        /// <summary>
        /// World centre of the surface outline, its size in canvas units (0.01 world units each) and
        /// the rotation of the surface plane.
        /// </summary>
        public static void FindCenterFromSurface(Surface surface, out Vector3 center, out Vector2 size, out Quaternion rotation)
        {
            var bounds = surface.Polygon.CalculateLocalBounds();
            center = surface.CoordinateSystem.TransformPoint(bounds.center);
            size = new Vector2(bounds.size.x, bounds.size.y) * 100f;
            rotation = surface.CoordinateSystem.Rotation;
        }
    }
}
