/*
 * Moves a window's vertices into a holder's coordinate system, shifts them by the offset of the
 * old edge box they fall in, and moves them back. Horizontal and vertical shifts are chosen
 * separately, so a corner point inside both a side box and the top or bottom box moves on both
 * axes.
 */
using Garlarel;
using UnityEngine;

namespace WindowsChanging
{
    public abstract class BaseWindowEdit
    {
        protected static void CheckPointOffset(ITransformedContour window, CoordinateSystem windowHolderCoord, Rect oldLeft,
            Rect oldUp, Rect oldRight, Rect oldDown,
            float leftOffset, float upOffset, float rightOffset, float downOffset)
        {
            var windowCoord = window.CoordinateSystem;
            foreach (var contour in window.GetContours())
            {
                foreach (var point in contour.Vertices)
                {
                    // Vertices are overwritten in place, so the window's own contours change and
                    // nothing is returned.
                    point.Position = CalcPoint(point.Position,
                        windowHolderCoord, windowCoord,
                        oldLeft, oldUp, oldRight, oldDown,
                        leftOffset, upOffset, rightOffset, downOffset);
                }
            }
        }

        protected static Vector2 CalcPoint(Vector2 position,
            CoordinateSystem windowHolderCoord, CoordinateSystem contSys,
            Rect oldLeft, Rect oldUp, Rect oldRight, Rect oldDown,
            float leftOffset, float upOffset, float rightOffset, float downOffset)
        {
            var pointWorld = windowHolderCoord.TransformPointFromCoordSys(position, contSys);
            // Left is tested before right, so it wins where the boxes overlap. Offsets are old
            // minus new, so subtracting lands on the new position: x=2 with leftOffset 0.5 becomes
            // 1.5.
            if (PointInsideRect(oldLeft, pointWorld))
                pointWorld.x -= leftOffset;
            else if (PointInsideRect(oldRight, pointWorld))
                pointWorld.x -= rightOffset;
            if (PointInsideRect(oldUp, pointWorld))
                pointWorld.y -= upOffset;
            else if (PointInsideRect(oldDown, pointWorld))
                pointWorld.y -= downOffset;
            return contSys.TransformPointFromCoordSys(pointWorld, windowHolderCoord);
        }

        /// <summary>
        /// Points on an edge count as inside. A negative width or height makes min exceed max, so
        /// no point is inside.
        /// </summary>
        protected static bool PointInsideRect(Rect rect, Vector2 point)
        {
            var halfWidth = rect.width / 2;
            var halfHeight = rect.height / 2;
            var xMin = rect.center.x - halfWidth;
            var xMax = rect.center.x + halfWidth;
            var yMin = rect.center.y - halfHeight;
            var yMax = rect.center.y + halfHeight; 

            return point.x <= xMax &&
                   point.x >= xMin &&
                   point.y >= yMin &&
                   point.y <= yMax;
        }
    }
}
