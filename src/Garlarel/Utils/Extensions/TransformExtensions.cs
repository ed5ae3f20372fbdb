/*
 * Transform helpers. One applies a matrix's decomposed position, rotation and scale to a
 * transform. The others map points or vectors from one transform's local space into another's by
 * passing through world space.
 */
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class TransformExtensions
    {
        public static void SetFromMatrix(this Transform transform, Matrix4x4 matrix, Space space = Space.World)
        {
            if (space == Space.World)
            {
                transform.position = matrix.ExtractPosition();
                transform.rotation = matrix.ExtractRotation();
                // Scale is always set as localScale, even in Space.World, because Unity offers no
                // settable world scale.
                transform.localScale = matrix.ExtractScale();
            }
            else
            {
                transform.localPosition = matrix.ExtractPosition();
                transform.localRotation = matrix.ExtractRotation();
                transform.localScale = matrix.ExtractScale();
            }
        }

        public static Vector3 InverseTransformPointFrom(
            this Transform targetTransform,
            Vector3 point,
            Transform sourceTransform)
        {
            // For example, the point (1,0,0) local to a source at world (5,0,0) comes back as
            // (4,0,0) for an unrotated, unscaled target at world (2,0,0).
            return targetTransform.InverseTransformPoint(sourceTransform.TransformPoint(point));
        }
        
        public static Vector3 InverseTransformVectorFrom(
            this Transform targetTransform,
            Vector3 vector,
            Transform sourceTransform)
        {
            // TransformVector applies rotation and scale but not position, so the result does not
            // depend on where either transform sits.
            return targetTransform.InverseTransformVector(sourceTransform.TransformVector(vector));
        }
    }
}
