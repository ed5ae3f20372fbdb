/*
 * X/Z pair of input fields on AbstractFields: absolute mode shows a wall end's X and Z times 1000,
 * relative mode the end minus the start, each with one decimal. Edits raise OnValueChanged unless
 * the pair is Locked or TextEdit is false.
 */
using System;
using Garlarel;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class XYFields : AbstractFields
    {
        public event Action OnValueChanged;

        public XYFieldHanlder FieldHandler;
        protected override void RelativeModeOff(Wall wall)
        {
            Debug.Log("Relative XY Off");
            _lField.text = string.Format("{0:0.0}", wall.EndCorner.Position.x * 1000);
            _rField.text = string.Format("{0:0.0}", wall.EndCorner.Position.z * 1000);
        }

        protected override void RelativeModeOn(Wall wall)
        {
            Debug.Log("Relative XY On");
            // A start at (1,0,2) and an end at (3.5,0,2) give "2500.0" and "0.0".
            float x = (wall.EndCorner.Position.x - wall.StartCorner.Position.x) * 1000;
            float z = (wall.EndCorner.Position.z - wall.StartCorner.Position.z) * 1000;
            _lField.text = string.Format("{0:0.0}", x);
            _rField.text = string.Format("{0:0.0}", z);
        }

        protected override void ValueChanged(string value)
        {
            if (Locked || !TextEdit)
            {
                return;
            }
            OnValueChanged?.Invoke();
        }

        /// <summary>
        /// A mode switch also raises OnValueChanged when the same gate allows it.
        /// </summary>
        protected override void RelativeValueChanged(bool value)
        {
            ValueChanged(null);
        }
    }
}
