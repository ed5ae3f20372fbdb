using Garlarel;
using Garlarel.SceneManagement.DTOs;
using UnityEngine;

namespace SceneLoading
{
    /// <summary>
    /// Calculates the scene offset from the scene bounds
    /// </summary>
    public static class CeramicSceneOffsetCalculator
    {
        public static Vector3 GetOffset(CeramicBounds bounds)
        {
            var min = bounds.min.ToUnityVector3(CoordinateSystemOrientation.ZUpRightHanded);
            var max = bounds.max.ToUnityVector3(CoordinateSystemOrientation.ZUpRightHanded);
            // Offset that, subtracted, centres the scene in x and z. Example: x from 2 to 10 gives x 6.
            var offset = (min + max) / 2f;
            // y is min.y, not negated; a min.y of 3 gives an offset y of 3.
            offset.y = min.y;
            return offset;
        }
    }
}
