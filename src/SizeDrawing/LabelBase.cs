/*
 * Base for floating labels that turn into inline input fields. Each label registers with
 * CoordsFieldsShared under its FieldType in Start. Update watches KeyCodes only while no other
 * dynamic field and no static field is active. OnCall pauses line drawing, makes this label the
 * active dynamic field and deactivates the static fields; Return then runs OnExecute, which
 * reverses each of those steps. _onEditing stops the keys from calling OnCall again until
 * OnExecute.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public abstract class LabelBase : MonoBehaviour
    {
        public CoordinateFieldType FieldType;
        [SerializeField]
        protected InputField _field;
        [SerializeField]
        protected Text _label;
        [SerializeField]
        protected Transform _pivot;
        public KeyCode[] KeyCodes;

        private bool _onEditing;

        public abstract void OnExternalCall(KeyCode keyCode);

        protected virtual void OnExecute()
        {
            CoordsFieldsShared.LineDrawing.ContinueOnMouse();
            CoordsFieldsShared.ActiveDynamicField = null;
            CoordsFieldsShared.SetStaticFieldsActive(true);
            _field.gameObject.SetActive(!_field.gameObject.activeSelf);
            _label.enabled = true;
            _onEditing = false;
        }
        /// <summary>
        /// OnCall and OnExecute toggle the input field's active state instead of setting it, so
        /// they must alternate to keep it shown only while editing.
        /// </summary>
        protected virtual void OnCall(KeyCode keyCode)
        {
            CoordsFieldsShared.LineDrawing.Pause();
            CoordsFieldsShared.ActiveDynamicField = this;
            CoordsFieldsShared.SetStaticFieldsActive(false);
            _field.gameObject.SetActive(!_field.gameObject.activeSelf);
            _label.enabled = false;
            _onEditing = true;
        }
        /// <summary>
        /// Pivot z rotations strictly between 90 and 270 turn the label 180 so it reads upright:
        /// 120 flips, while 90 and 300 do not.
        /// </summary>
        public virtual void UpdateVision()
        {
            if (Mathf.Abs(_pivot.rotation.eulerAngles.z) > 90)
            {
                if (Mathf.Abs(_pivot.rotation.eulerAngles.z) < 270)
                {
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    return;
                }
            }
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        public virtual void UpdateText(float num)
        {
            // Scaled by 1000 and truncated toward zero, so 1.2345 shows as "1234".
            _label.text = ((int)(num * 1000)).ToString();
        }
        protected virtual void Start()
        {
            CoordsFieldsShared.AddDynamicField(this, FieldType);
        }
        protected virtual void Update()
        {
            if ((CoordsFieldsShared.ActiveDynamicField != null && CoordsFieldsShared.ActiveDynamicField != this)
                || (CoordsFieldsShared.ActiveStaticField != null))
            {
                return;
            }
            for (int i = 0; i < KeyCodes.Length; i++)
            {
                if (Input.GetKeyDown(KeyCodes[i]) && !_onEditing)
                {
                    OnCall(KeyCodes[i]);
                    break;
                }
            }
            // Checked after the key scan, so a bound key and Return pressed in the same frame open
            // and at once close the editor.
            if (CoordsFieldsShared.ActiveDynamicField == this && Input.GetKeyDown(KeyCode.Return))
            {
                OnExecute();
            }
        }
        protected virtual IEnumerator UpdateField(string text)
        {
            yield return null;
            _field.SetTextWithoutNotify(text);
            _field.Select();
        }
    }
}
