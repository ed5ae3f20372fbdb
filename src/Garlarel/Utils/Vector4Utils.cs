/*
 * Applies the same axis reordering as Vector3Utils.Convert to x, y and z and leaves w in place.
 * This keeps the homogeneous slot of each matrix column fixed when Matrix4x4Utils converts a
 * matrix. Only conversions to or from YUpLeftHanded are handled.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class Vector4Utils
    {
        public static Vector4 Convert(Vector4 vector, CoordinateSystemOrientation sourceOrientation, CoordinateSystemOrientation targetOrientation)
        {
            // For ZUpLeftHanded, (1,2,3,4) becomes (2,3,1,4).
            if (targetOrientation == CoordinateSystemOrientation.YUpLeftHanded)
            {
                switch (sourceOrientation)
                {
                    case CoordinateSystemOrientation.YUpLeftHanded:
                        return vector;
                    case CoordinateSystemOrientation.YUpRightHanded:
                        return new Vector4(vector.z, vector.y, vector.x, vector.w);
                    case CoordinateSystemOrientation.ZUpLeftHanded:
                        return new Vector4(vector.y, vector.z, vector.x, vector.w);
                    case CoordinateSystemOrientation.ZUpRightHanded:
                        return new Vector4(vector.x, vector.z, vector.y, vector.w);
                    default:
                        throw new System.NotImplementedException();
                }
            }
            
            // These undo the first block's mappings: ZUpLeftHanded takes (2,3,1,4) back to
            // (1,2,3,4), and w passes through unchanged.
            if (sourceOrientation == CoordinateSystemOrientation.YUpLeftHanded)
            {
                switch (targetOrientation)
                {
                    case CoordinateSystemOrientation.YUpRightHanded:
                        return new Vector4(vector.z, vector.y, vector.x, vector.w);
                    case CoordinateSystemOrientation.ZUpLeftHanded:
                        return new Vector4(vector.z, vector.x, vector.y, vector.w);
                    case CoordinateSystemOrientation.ZUpRightHanded:
                        return new Vector4(vector.x, vector.z, vector.y, vector.w);
                    default:
                        throw new System.NotImplementedException();
                }
            }
            
            // Reached when neither orientation is YUpLeftHanded, including two identical
            // non-YUpLeftHanded orientations.
            throw new System.NotImplementedException();
        }
    }
}
