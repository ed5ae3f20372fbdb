/*
 * Attached to an InputField. On Start it registers the field with CoordsFieldsShared under its
 * type, where the first registration per type wins, and optionally publishes it as StartField.
 * Selecting the field unlocks the parent AbstractFields, sets TextEdit so preview updates stop
 * rewriting text, raises OnFieldSelected and marks the field active. Deselecting reverses these
 * steps.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class CoordinateField : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public CoordinateFieldType FieldType { get { return _fieldType; } }
        public bool IsStartField = false;
        public static InputField StartField { get; set; }

        [SerializeField]
        private CoordinateFieldType _fieldType;

        public void Start()
        {
            if(IsStartField)
            {
                StartField = GetComponent<InputField>();
            }
            // A second field of the same type is not registered; AddStaticField returns false.
            CoordsFieldsShared.AddStaticField(GetComponent<InputField>(), FieldType);
        }

        public static event Action<CoordinateFieldType> OnFieldSelected;
        public static event Action OnFieldDeselected;

        public void OnSelect(BaseEventData eventData)
        {
                // The selected object's parent must carry an AbstractFields component.
                eventData.selectedObject.transform.parent.GetComponent<AbstractFields>().Locked = false;
                AbstractFields.TextEdit = true;

                OnFieldSelected.Invoke(_fieldType);

            CoordsFieldsShared.ActiveStaticField = this;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            eventData.selectedObject.transform.parent.GetComponent<AbstractFields>().Locked = true;
            AbstractFields.TextEdit = false;

            // check nullness! we don`t track value change from draw fields to move fields and vise versa
            if (CoordsFieldsShared.ActiveStaticField == this)
            {
                CoordsFieldsShared.ActiveStaticField = null;
            }
        }

        public void OnDynamicFieldEdit(float value)
        {
            // One decimal place, e.g. 3.14 shows as "3.1".
            GetComponent<InputField>().text = string.Format("{0:0.0}", value);
        }
    }
}
