/*
 * Re-expresses a 4x4 matrix in another coordinate-system orientation. Its columns are reordered to
 * match the new axis order, and each column's components are converted through
 * Vector4Utils.Convert. Only conversions to or from YUpLeftHanded are handled, and every other
 * pair throws NotImplementedException. The optional vector orientations let the component
 * conversion differ from the column permutation, and each defaults to the matching main
 * orientation.
 */
using System;
using UnityEngine;

namespace Garlarel.Utils
{
    public static class Matrix4x4Utils
    {
        public static Matrix4x4 Convert(Matrix4x4 matrix, CoordinateSystemOrientation sourceOrientation, CoordinateSystemOrientation targetOrientation, CoordinateSystemOrientation? sourceVectorOrientation = null, CoordinateSystemOrientation? targetVectorOrientation = null)
        {
            if (!sourceVectorOrientation.HasValue)
                sourceVectorOrientation = sourceOrientation;
            if (!targetVectorOrientation.HasValue)
                targetVectorOrientation = targetOrientation;

            // The column indices follow the same axis mapping as the vector conversion. For
            // YUpLeftHanded to ZUpLeftHanded, result column 0 is old column 2, just as the new x
            // component is the old z; column 3 stays in place with its components reordered.
            if (sourceOrientation == CoordinateSystemOrientation.YUpLeftHanded)
            {
                switch (targetOrientation)
                {
                    case CoordinateSystemOrientation.YUpLeftHanded:
                        return ConvertInternal(0, 1, 2, 3);
                    case CoordinateSystemOrientation.YUpRightHanded:
                        return ConvertInternal(2, 1, 0, 3);
                    case CoordinateSystemOrientation.ZUpLeftHanded:
                        return ConvertInternal(2, 0, 1, 3);
                    case CoordinateSystemOrientation.ZUpRightHanded:
                        return ConvertInternal(0, 2, 1, 3);
                    default:
                        throw new NotImplementedException();
                }
            }

            // YUpRightHanded and ZUpRightHanded use the same permutation in both directions,
            // because those swaps are their own inverses; ZUpLeftHanded uses the inverse order
            // (1,2,0,3).
            if (targetOrientation == CoordinateSystemOrientation.YUpLeftHanded)
            {
                switch (sourceOrientation)
                {
                    case CoordinateSystemOrientation.YUpRightHanded:
                        return ConvertInternal(2, 1, 0, 3);
                    case CoordinateSystemOrientation.ZUpLeftHanded:
                        return ConvertInternal(1, 2, 0, 3);
                    case CoordinateSystemOrientation.ZUpRightHanded:
                        return ConvertInternal(0, 2, 1, 3);
                    default:
                        throw new NotImplementedException();
                }
            }

            // Reached when neither side is YUpLeftHanded, including identical orientations such as
            // ZUpRightHanded to ZUpRightHanded.
            throw new NotImplementedException();

            // Result column k is source column jk after component conversion. The two .Value reads
            // depend on the defaults assigned at the top.
            Matrix4x4 ConvertInternal(int j0, int j1, int j2, int j3)
            {
                return new Matrix4x4(Vector4Utils.Convert(matrix.GetColumn(j0), sourceVectorOrientation.Value, targetVectorOrientation.Value),
                    Vector4Utils.Convert(matrix.GetColumn(j1), sourceVectorOrientation.Value, targetVectorOrientation.Value),
                    Vector4Utils.Convert(matrix.GetColumn(j2), sourceVectorOrientation.Value, targetVectorOrientation.Value),
                    Vector4Utils.Convert(matrix.GetColumn(j3), sourceVectorOrientation.Value, targetVectorOrientation.Value));
            }
        }
    }
}
