/*
 * Distance field used while drawing. It is registered as an input with SizeDrawController while
 * enabled and removed on disable. SetFromGlobalCoordinates prints the relative or absolute
 * distance to a world point, scaled for display, without notifying listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing.Inputs.DynamicInputs
{
    public class DynamicField_D : DynamicField
    {
        private GameObject _textObject;

        protected override void OnEnable()
        {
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
            float distance;
            if(Relative)
            {
                distance = SizeDrawMath.GetRelativeDistance(globalCoordinates);
            }
            else
            {
                distance = SizeDrawMath.GetAbsoluteDistance(globalCoordinates);
            }

            // World units are multiplied by SizeMultiplier; a distance of 2.5 with a multiplier of
            // 100 prints as 250 under FloatOutputFormat.
            string printedText = (distance * SizeDrawMeasurements.SizeMultiplier).ToString(SizeDrawMeasurements.FloatOutputFormat);
            SetSilent(printedText);
        }
    }
}
