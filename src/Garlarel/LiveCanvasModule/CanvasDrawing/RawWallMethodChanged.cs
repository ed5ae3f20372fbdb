/*
 * Event arguments that turn the states of a left and a right toggle into a WallChangeMethod,
 * alongside a RectTransform.
 */
using Garlarel.RoomBuilderModule;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel.LiveCanvasModule.CanvasDrawing
{
    public class RawWallMethodChanged : EventArgs
    {
        public RectTransform Rect;
        public WallChangeMethod Method;

        public RawWallMethodChanged(Toggle left, Toggle right, RectTransform rect)
        {
            Rect = rect;
            // The both-on test must come first, or the left-only branch would catch it; with
            // neither toggle on, the method is Nothing.
            if (left.isOn && right.isOn)
            {
                Method = WallChangeMethod.ChangeBoth;
            }
            else if (left.isOn)
            {
                Method = WallChangeMethod.ChangeLeft;
            }
            else if (right.isOn)
            {
                Method = WallChangeMethod.ChangeRight;
            }
            else
            {
                Method = WallChangeMethod.Nothing;
            }
        }
    }
}
