/*
 * Y coordinate field. SetFromGlobalCoordinates silently fills it with a world point's z value,
 * taken relative or in world coordinates according to Relative.
 */
using UnityEngine;

namespace SizeDrawing.Inputs.StaticInputs
{
    public class StaticField_Y : StaticField
    {
        public override void SetFromGlobalCoordinates(Vector3 globalCoordinates)
        {

            float printedNum;
            if (Relative)
            {
                // The world z component is what the field shows as Y.
                printedNum = SizeDrawMath.GetRelativeCoordinates(globalCoordinates).z;
            }
            else
            {
                printedNum = SizeDrawMath.GetWorldCoordinates(globalCoordinates).z;
            }

            string printedText = (printedNum * SizeDrawMeasurements.SizeMultiplier).ToString(SizeDrawMeasurements.FloatOutputFormat);
            SetSilent(printedText);
        }
    }
}
