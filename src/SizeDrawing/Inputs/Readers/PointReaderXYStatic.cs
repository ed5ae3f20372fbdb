/*
 * Builds the next point from X and Y coordinate fields. Each change to either field recomputes
 * currentPoint and publishes a preview, and Return in any frame commits it. The typed Y value goes
 * to the world z axis, and the point takes the controller's current height.
 */
using SizeDrawing.Inputs.StaticInputs;
using SizeDrawing.Interfaces;
using System;
using System.Linq;
using UnityEngine;

namespace SizeDrawing.Inputs.Readers
{
    public class PointReaderXYStatic : PointReader
    {
        private StaticField _inputX;
        private StaticField _inputY;

        public override void Init(IDrawDataInput[] inputs)
        {
            // Matches the fields by exact type; First throws if either field is missing.
            _inputX = inputs.First(x => x.GetType() == typeof(StaticField_X)) as StaticField;
            _inputY = inputs.First(x => x.GetType() == typeof(StaticField_Y)) as StaticField;

            _inputX.FieldUpdated += FieldUpdated;
            _inputY.FieldUpdated += FieldUpdated;

            Debug.Log("XY input initialized");

        }

        public void FieldUpdated(StaticField _input)
        {
            float height = SizeDrawController.CurrentHeight;
            // Returns early, keeping the last point, until both texts parse as floats.
            if (!_inputX.GetFloat(out float x) || !_inputY.GetFloat(out float y))
            {
                return;
            }
            // Typed values are in display units, so they are divided by SizeMultiplier. With a
            // multiplier of 100, typing 250 and 50 at height 0 gives (2.5, 0, 0.5).
            Vector3 point = new Vector3(x / SizeDrawMeasurements.SizeMultiplier, height, y / SizeDrawMeasurements.SizeMultiplier);

            // The X field's Relative flag decides the mode for both coordinates. Relative values
            // are offsets from the last point.
            if(_inputX.Relative)
            {
                point += SizeDrawController.LastPosition;
            }
            
            currentPoint = point;
            OnPointViewUpdated(point);
        }

        protected void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Commits currentPoint; before any valid input since Init, that is Vector3.zero.
                OnPointSetted(currentPoint);
            }
        }

        public override void DisposeInput()
        {
            _inputX.FieldUpdated -= FieldUpdated;
            _inputY.FieldUpdated -= FieldUpdated;
            Debug.Log("XY input disposed");
            Destroy(this);
        }

        public override Type[] RequiredInputs => new Type[]{
                typeof(StaticField_X),
                typeof(StaticField_Y),
            };
    }
}
