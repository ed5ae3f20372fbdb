/*
 * Length label bound to the static D field and opened by the digit keys, with the pressed digit as
 * its first character. Return copies its text into the D field, and A does the same and then opens
 * the angle label.
 */
using UnityEngine;

namespace SizeDrawing
{
    public class LabelLength : LabelBase
    {

        protected override void Start()
        {
            base.Start();
            // Start replaces any serialized KeyCodes with Alpha0 through Alpha9, which are
            // consecutive, so index i is digit i.
            KeyCodes = new KeyCode[10];
            for (int i = 0; i < 10; i++)
            {
                KeyCodes[i] = KeyCode.Alpha0 + i;
            }
        }
        protected override void OnCall(KeyCode keyCode)
        {
            base.OnCall(keyCode);
            // Alpha0 to Alpha9 have the character codes of '0' to '9', so the cast yields the
            // typed digit.
            StartCoroutine(UpdateField(((char)keyCode).ToString()));
        }
        protected override void OnExecute()
        {
            base.OnExecute();
            var dField = CoordsFieldsShared.GetStaticField(CoordinateFieldType.D);
            dField.Select();
            dField.ActivateInputField();
            dField.text = _field.text;
            _field.DeactivateInputField();
        }
        protected override void Update()
        {
            base.Update();
            // OnExecute first clears this label as the active dynamic field, and then the A
            // label's OnCall takes that role.
            if (Input.GetKeyDown(KeyCode.A) && CoordsFieldsShared.ActiveDynamicField == this)
            {
                OnExecute();
                CoordsFieldsShared.GetStaticField(CoordinateFieldType.D);
                CoordsFieldsShared.GetDynamicField(CoordinateFieldType.A).OnExternalCall(KeyCode.A);
            }
            // Keeps the input field unrotated in world space every frame, whatever the label's
            // rotation is.
            _field.transform.rotation = Quaternion.Euler(0, 0, 0);
        }

        protected override System.Collections.IEnumerator UpdateField(string text)
        {
            yield return null;
            _field.SetTextWithoutNotify(text);
            _field.Select();
            yield return null;
            _field.MoveTextEnd(false);
        }

        public override void OnExternalCall(KeyCode keyCode)
        {
            // The override runs the base OnCall once, so the field's active state flips once.
            OnCall(keyCode);
        }
    }
}
