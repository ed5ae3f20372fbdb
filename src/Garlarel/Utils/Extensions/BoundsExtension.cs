/*
 * Helpers on Unity's Bounds. They test whether one box contains another, copy a box with its
 * center or size replaced, and find the largest distance from a point to any of a box's eight
 * corners.
 */
using UnityEngine;

using JetBrains.Annotations;

namespace Garlarel.Utils.Extensions
{
    public static class BoundsExtension
    {
        /// <summary>
        /// Only x and y are compared and z extents are ignored, so a box counts as contained when
        /// its XY footprint lies inside this one. The comparisons are inclusive, so touching edges
        /// still count as contained.
        /// </summary>
        public static bool Contains(this Bounds bounds, Bounds another)
        {
            return bounds.min.x <= another.min.x
                   && bounds.min.y <= another.min.y
                   && bounds.max.x >= another.max.x
                   && bounds.max.y >= another.max.y;
        }
        
        /// <summary>
        /// Arguments left null keep the original value. For example, With(size: Vector3.one) keeps
        /// the center and sets the size to 1×1×1.
        /// </summary>
        public static Bounds With(this Bounds bounds, Vector3? center = null, Vector3? size = null)
        {
            return new Bounds
            {
                center = center ?? bounds.center,
                size = size ?? bounds.size
            };
        }
        
        public static float FarthestPointDistance(this Bounds bounds, Vector3 point)
        {
            var min = bounds.min;
            var max = bounds.max;
            var bottomLeftFront = new Vector3(min.x, min.y, min.z);
            var bottomRightFront = new Vector3(max.x, min.y, min.z);
            var bottomRightBack = new Vector3(max.x, min.y, max.z);
            var bottomLeftBack = new Vector3(min.x, min.y, max.z);
            var topLeftFront = new Vector3(min.x, max.y, min.z);
            var topRightFront = new Vector3(max.x, max.y, min.z);
            var topRightBack = new Vector3(max.x, max.y, max.z);
            var topLeftBack = new Vector3(min.x, max.y, max.z);
            
            // The point of a box farthest from any given point is always one of its corners, so
            // checking all eight is enough. For example, a unit box centered at the origin has
            // every corner about 0.866 (the square root of 0.75) from the origin.
            var points = new []
            {
                bottomLeftFront, bottomRightFront, bottomRightBack, bottomLeftBack,
                topLeftFront, topRightFront, topRightBack, topLeftBack
            };
            // Starting at zero is safe because distances are never negative.
            var distance = 0f;
            for (var i = 0; i < points.Length; i++)
            {
                distance = Mathf.Max(distance, Vector3.Distance(points[i], point));
            }
            return distance;
        }
    }
}
