/*
 * Angle field the user edits directly. SetFromGlobalCoordinates silently fills it with the
 * relative or absolute angle of a world point, formatted with FloatOutputFormat; unlike
 * DynamicField_A, it does not apply the outer-angle conversion.
 */
using UnityEngine;

namespace SizeDrawing.Inputs.StaticInputs
{
    public class StaticField_A : StaticField
    {
        protected override void Start()
        {
            base.Start();
            Relative = true;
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

            string printedText = angle.ToString(SizeDrawMeasurements.FloatOutputFormat);
            SetSilent(printedText);
        }
    }
}
