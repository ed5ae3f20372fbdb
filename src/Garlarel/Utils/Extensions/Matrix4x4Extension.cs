/*
 * Splits a transform matrix into position, rotation and scale by reading its columns.
 * TransformExtensions.SetFromMatrix applies the three results to a Transform.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class Matrix4x4Extension
    {
        public static Quaternion ExtractRotation(this Matrix4x4 matrix)
        {
            // Column 2 is the local z axis and column 1 the local y axis, and LookRotation still
            // works when these axes are scaled.
            var forward = matrix.GetColumn(2);
            var upwards = matrix.GetColumn(1);
            return Quaternion.LookRotation(forward, upwards);
        }

        public static Vector3 ExtractPosition(this Matrix4x4 matrix)
        {
            return matrix.GetColumn(3);
        }

        public static Vector3 ExtractScale(this Matrix4x4 matrix)
        {
            // Each column's length is the scale along that axis, so scale always comes back
            // non-negative, even for a mirrored axis.
            var scale = new Vector3();
            scale.x = matrix.GetColumn(0).magnitude;
            scale.y = matrix.GetColumn(1).magnitude;
            scale.z = matrix.GetColumn(2).magnitude;
            return scale;
        }
    }
}
