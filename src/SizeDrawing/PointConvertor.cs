/*
 * Projects world points into screen pixels with the given camera's WorldToScreenPoint.
 */
using UnityEngine;

namespace SizeDrawing
{
    public static class PointConvertor
    {
        public static Vector3 PositionOnScreenSpaceCanvas(Camera camera, Vector3 position)
        {
            return camera.WorldToScreenPoint(position);
        }
    }
}
