/*
 * X coordinate field. SetFromGlobalCoordinates silently fills it with a world point's x value,
 * taken relative to the last point or in world coordinates according to Relative.
 */
using UnityEngine;

namespace SizeDrawing.Inputs.StaticInputs
{
    public class StaticField_X : StaticField
    {

        public override void SetFromGlobalCoordinates(Vector3 globalCoordinates)
        {
            float printedNum;
            if (Relative)
            {
                printedNum = SizeDrawMath.GetRelativeCoordinates(globalCoordinates).x;
            }
            else
            {
                printedNum = SizeDrawMath.GetWorldCoordinates(globalCoordinates).x;
            }

            // The value is scaled by SizeMultiplier; PointReaderXYStatic divides typed values by
            // the same factor.
            string printedText = (printedNum * SizeDrawMeasurements.SizeMultiplier).ToString(SizeDrawMeasurements.FloatOutputFormat);
            SetSilent(printedText);
        }

    }
}
