/*
 * Makes a child window follow a change in its parent's outline. Edge boxes of the given thickness
 * are built around the old and new parent bounds. The differences in their positions become
 * per-side offsets. The child's points are then tested against the old boxes and shifted, with the
 * new parent's coordinate system as the frame.
 */
using Garlarel;
using UnityEngine;
using WindowsChanging.WindowEdit.WindowEditUtils;

namespace WindowsChanging
{
    public class BoundsWindowEdit : BaseWindowEdit
    {
        public static void Change(ITransformedContour oldWindow, ITransformedContour newWindow,
            ITransformedContour childWindow, float accuracy)
        {
            var newCoord = newWindow.CoordinateSystem;
            BoundBoxCalculator.FindAllBoxes(oldWindow.GetContours(), accuracy,
                out var oldLeft, out var oldUp, out var oldRight, out var oldDown);
            BoundBoxCalculator.FindAllBoxes(newWindow.GetContours(), accuracy,
                out var newLeft, out var newUp, out var newRight, out var newDown);
            OffsetCalculator.CalculateOffsets(oldLeft, newLeft, oldUp, newUp,
                oldRight, newRight, oldDown, newDown,
                out var leftOffset, out var upOffset, out var rightOffset, out var downOffset);
            CheckPointOffset(childWindow, newCoord,
                oldLeft, oldUp, oldRight, oldDown,
                leftOffset, upOffset, rightOffset, downOffset);
        }
    }
}
