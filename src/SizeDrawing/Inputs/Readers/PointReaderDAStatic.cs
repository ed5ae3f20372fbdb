/*
 * Builds the next point from a distance field and an angle field that the user edits directly.
 * Every change in either field recomputes currentPoint and publishes it as a preview, and Return
 * in any frame commits the last computed point. PointReaderDADynamic reuses the two field
 * references and FieldUpdated, working with dynamic fields instead.
 */
using SizeDrawing.Inputs.StaticInputs;
using SizeDrawing.Interfaces;
using System;
using System.Linq;
using UnityEngine;

namespace SizeDrawing.Inputs.Readers
{
    public class PointReaderDAStatic : PointReader
    {
        protected StaticField _inputD;
        protected StaticField _inputA;

        public override void Init(IDrawDataInput[] inputs)
        {
            // Matches the fields by exact type, so subclasses of these field types are not found;
            // First throws if either field is missing.
            _inputD = inputs.First(x => x.GetType() == typeof(StaticField_D)) as StaticField;
            _inputA = inputs.First(x => x.GetType() == typeof(StaticField_A)) as StaticField;

            _inputD.FieldUpdated += FieldUpdated;
            _inputA.FieldUpdated += FieldUpdated;

            Debug.Log("DA input initialized");

        }

        public override Type[] RequiredInputs => new Type[]{
                typeof(StaticField_D),
                typeof(StaticField_A)
            };

        public virtual void FieldUpdated(StaticField _input)
        {
            float height = SizeDrawController.CurrentHeight;
            // Returns early, keeping the old currentPoint, until both texts parse as floats.
            if(!_inputD.GetFloat(out float distance) || !_inputA.GetFloat(out float angle))
            {
                return;
            }
            Vector3 point;
            if (!_inputD.Relative)
            {
                point = SizeDrawMath.GetWorldPointFromAbsoluteAngle(distance, angle);
            }
            else
            {
                point = SizeDrawMath.GetWorldPointFromRelativeAngle(distance, angle);
            }

            currentPoint = point;
            OnPointViewUpdated(point);
        }

        protected virtual void Update()
        {
            if(Input.GetKeyDown(KeyCode.Return))
            {
                // Commits whatever currentPoint holds; before any valid input since Init, that is
                // Vector3.zero.
                OnPointSetted(currentPoint);
            }
        }

        public override void DisposeInput()
        {
            _inputD.FieldUpdated -= FieldUpdated;
            _inputA.FieldUpdated -= FieldUpdated;
            Debug.Log("DA input disposed");
            Destroy(this);
        }
    }
}
