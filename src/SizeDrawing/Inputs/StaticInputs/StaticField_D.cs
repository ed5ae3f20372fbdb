/*
 * Distance field the user edits directly. SetFromGlobalCoordinates silently fills it with the
 * relative or absolute distance of a world point, converted to display units.
 */
using UnityEngine;

namespace SizeDrawing.Inputs.StaticInputs
{
    public class StaticField_D : StaticField
    {
        public override void SetFromGlobalCoordinates(Vector3 globalCoordinates)
        {
            float distance;
            if (Relative)
            {
                distance = SizeDrawMath.GetRelativeDistance(globalCoordinates);
            }
            else
            {
                distance = SizeDrawMath.GetAbsoluteDistance(globalCoordinates);
            }

            // For example, 2.5 world units with a SizeMultiplier of 100 prints as 250 under
            // FloatOutputFormat.
            string printedText = (distance * SizeDrawMeasurements.SizeMultiplier).ToString(SizeDrawMeasurements.FloatOutputFormat);
            SetSilent(printedText);
        }
    }
}
