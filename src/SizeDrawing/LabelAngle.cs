/*
 * Floating angle label bound to the static A field: a call copies the A field's text into its own
 * input a frame later, and Return copies its text back into the A field and focuses that field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class LabelAngle : LabelBase
    {
        protected override void OnCall(KeyCode keyCode)
        {
            base.OnCall(keyCode);
            var aField = CoordsFieldsShared.GetStaticField(CoordinateFieldType.A);
            StartCoroutine(UpdateField(aField.text));
        }
        protected override void OnExecute()
        {
            base.OnExecute();
            var aField = CoordsFieldsShared.GetStaticField(CoordinateFieldType.A);
            aField.Select();
            aField.ActivateInputField();
            aField.text = _field.text;
        }
        protected override void Update()
        {
            base.Update();
        }
        /// <summary>
        /// Writes the text without raising change events and selects the field one frame later,
        /// then moves the caret to the end one frame after that.
        /// </summary>
        protected override IEnumerator UpdateField(string text)
        {
            yield return null;
            _field.SetTextWithoutNotify(text);
            _field.Select();
            yield return null;
            _field.MoveTextEnd(false);
        }

        public override void OnExternalCall(KeyCode keyCode)
        {
            OnCall(keyCode);
        }
    }
}
