/*
 * Turns old and new edge rects into per-side shifts. Each shift is the old position minus the new
 * one on one axis: x for left and right, y for up and down. Callers subtract it from a point,
 * which moves the point by the new-minus-old difference.
 */
using UnityEngine;

namespace WindowsChanging.WindowEdit.WindowEditUtils
{
    public static class OffsetCalculator
    {
        public static void CalculateOffsets(
            Rect oldLeft, Rect newLeft, Rect oldUp, Rect newUp, Rect oldRight,
            Rect newRight, Rect oldDown, Rect newDown,
            out float leftOffset, out float upOffset, out float rightOffset, out float downOffset)
        {
            CalculateSideOffsets(oldLeft, newLeft, oldRight, newRight,
                out leftOffset, out rightOffset);
            CalculateVerticalOffsets(oldUp, newUp, oldDown, newDown,
                out upOffset, out downOffset);
        }

        public static void CalculateSideOffsets(Rect oldLeft, Rect newLeft, Rect oldRight,
            Rect newRight,
            out float leftOffset, out float rightOffset)
        {
            leftOffset = CalculateOffset(oldLeft, newLeft, true);
            rightOffset = CalculateOffset(oldRight, newRight, true);
        }

        public static void CalculateVerticalOffsets(Rect oldUp, Rect newUp, Rect oldDown, Rect newDown,
            out float upOffset, out float downOffset)
        {
            upOffset = CalculateOffset(oldUp, newUp, false);
            downOffset = CalculateOffset(oldDown, newDown, false);
        }

        public static float CalculateOffset(Rect oldOne, Rect newOne, bool xOffset)
        {
            // Rect.position is the min corner, so for rects of equal thickness the difference
            // equals the shift of the side itself. An old left rect at x=-0.05 and a new one at
            // -0.55 give 0.5.
            var offset = oldOne.position - newOne.position;
            return xOffset ? offset.x : offset.y;
        }
    }
}
