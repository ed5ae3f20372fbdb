/*
 * Angle field used while drawing. It is registered as an input with SizeDrawController while
 * enabled and removed on disable. SetFromGlobalCoordinates writes the relative or absolute angle
 * of a world point without raising change events.
 */
using System;
using UnityEngine;

namespace SizeDrawing.Inputs.DynamicInputs
{
    public class DynamicField_A : DynamicField
    {
        protected override void OnEnable()
        {
            // Relative is set before the base enable logic runs, on every enable.
            Relative = true;
            base.OnEnable();
            SizeDrawController.RegisterInput(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SizeDrawController.DisposeInput(this);
        }

        public override void SetFromGlobalCoordinates(Vector3 globalCoordinates)
        {
            Vector3 currentPosition = SizeDrawController.LastPosition;
            Vector3 direction = SizeDrawController.LastDirection;

            float angle;
            if (Relative)
            {
                angle = SizeDrawMath.GetRelativeAngle(globalCoordinates);
            }
            else
            {
                angle = SizeDrawMath.GetAbsoluteAngle(globalCoordinates);
            }

            if (SizeDrawRender.AngleMode == SizeDrawAngleMode.Outer)
            {
                // In outer mode the angle becomes its complement to 360 with the same sign; for
                // example, 30 becomes 330 and -30 becomes -330.
                angle = Math.Sign(angle) * (360 - Math.Abs(angle));
            }

            string printedText = angle.ToString(SizeDrawMeasurements.FloatOutputFormat);
            SetSilent(printedText);
        }

    }
}
