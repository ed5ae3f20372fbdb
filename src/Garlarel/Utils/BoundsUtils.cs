/*
 * Builds axis-aligned Unity bounds, either by merging a set of bounds or by enclosing points after
 * a matrix transform, and lists the eight corners of a box. Both merge methods seed the result
 * from the first item and grow it with Encapsulate. An empty input returns the given default, or a
 * zero-sized Bounds when no default is passed.
 */
using Garlarel.Utils.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.Utils
{
    public static class BoundsUtils
    {
        /// <summary>
        /// Each step copies the nullable's value, encapsulates into the copy and stores it back,
        /// because Bounds is a struct. For example, (0,0,0) size 2 merged with centre (3,0,0) size
        /// 2 gives min (-1,-1,-1) and max (4,1,1).
        /// </summary>
        public static Bounds CalculateBounds(IEnumerable<Bounds> bounds, Bounds? defaultBounds = default)
        {
            Bounds? result = null;
            foreach (var subBounds in bounds)
            {
                if (!result.HasValue)
                    result = subBounds;
                else
                {
                    var extended = result.Value;
                    extended.Encapsulate(subBounds);
                    result = extended;
                }
            }
            if (result.HasValue)
                return result.Value;

            if (defaultBounds.HasValue)
                return defaultBounds.Value;
            return new Bounds();
        }

        public static Bounds CalculateBounds(IEnumerable<Vector3> positions, Matrix4x4 transform, Bounds? defaultBounds = default)
        {
            Bounds? result = null;
            foreach (var position in positions)
            {
                // Extending the point with w = 1 lets the matrix's translation apply; only xyz of
                // the result feeds the bounds.
                Vector4 transformed = transform * position.ToVector4(1);
                if (!result.HasValue)
                    result = new Bounds(transformed, Vector3.zero);
                else
                {
                    var extended = result.Value;
                    extended.Encapsulate(transformed);
                    result = extended;
                }
            }
            if (result.HasValue)
                return result.Value;

            if (defaultBounds.HasValue)
                return defaultBounds.Value;
            return new Bounds();
        }

        /// <summary>
        /// The trailing bit comments give which axes take the max value, in x, y, z order. The
        /// sequence is a Gray code, so each corner differs from the previous one on one axis only.
        /// </summary>
        public static IEnumerable<Vector3> GetCorners(this Bounds bounds)
        {
            yield return bounds.min; // 0
            yield return bounds.min.With(z: bounds.max.z); // 0b001
            yield return bounds.max.With(y: bounds.min.y); // 0b101
            yield return bounds.min.With(x: bounds.max.x); // 0b100
            yield return bounds.max.With(z: bounds.min.z); // 0b110
            yield return bounds.min.With(y: bounds.max.y); // 0b010
            yield return bounds.max.With(x: bounds.min.x); // 0b011
            yield return bounds.max; // 0b111
        }
    }
}
