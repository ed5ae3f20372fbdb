/*
 * Reorders Vector3 components between coordinate-system orientations by swapping axes, with no
 * sign changes. Only conversions to or from YUpLeftHanded are handled, and any other pair throws
 * NotImplementedException.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class Vector3Utils
    {
        public static Vector3 Convert(Vector3 vector, CoordinateSystemOrientation sourceOrientation, CoordinateSystemOrientation targetOrientation)
        {
            // For ZUpRightHanded, (1,2,3) becomes (1,3,2); for ZUpLeftHanded, (1,2,3) becomes
            // (2,3,1).
            if (targetOrientation == CoordinateSystemOrientation.YUpLeftHanded)
            {
                switch (sourceOrientation)
                {
                    case CoordinateSystemOrientation.YUpLeftHanded:
                        return vector;
                    case CoordinateSystemOrientation.YUpRightHanded:
                        return new Vector3(vector.z, vector.y, vector.x);
                    case CoordinateSystemOrientation.ZUpLeftHanded:
                        return new Vector3(vector.y, vector.z, vector.x);
                    case CoordinateSystemOrientation.ZUpRightHanded:
                        return new Vector3(vector.x, vector.z, vector.y);
                    default:
                        throw new System.NotImplementedException();
                }
            }
            
            // These undo the mappings above: ZUpLeftHanded takes (2,3,1) back to (1,2,3), and the
            // two swaps are their own inverses. YUpLeftHanded to YUpLeftHanded is already handled
            // in the first block.
            if (sourceOrientation == CoordinateSystemOrientation.YUpLeftHanded)
            {
                switch (targetOrientation)
                {
                    case CoordinateSystemOrientation.YUpRightHanded:
                        return new Vector3(vector.z, vector.y, vector.x);
                    case CoordinateSystemOrientation.ZUpLeftHanded:
                        return new Vector3(vector.z, vector.x, vector.y);
                    case CoordinateSystemOrientation.ZUpRightHanded:
                        return new Vector3(vector.x, vector.z, vector.y);
                    default:
                        throw new System.NotImplementedException();
                }
            }
            
            // Reached only when neither orientation is YUpLeftHanded, including two identical
            // non-YUpLeftHanded orientations.
            throw new System.NotImplementedException();
        }
    }
}
