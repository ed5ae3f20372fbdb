/*
 * Static registry that links coordinate inputs by CoordinateFieldType. It keeps one dynamic label
 * and one static InputField per type in dictionaries created on first add. It also holds the
 * currently active fields and line drawing, and relays value updates through the UpdatedField
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public static class CoordsFieldsShared
    {
        public static event Action<float, float, bool> UpdatedField;


        public static LineButton LineDrawing;
        public static LabelBase ActiveDynamicField;
        public static CoordinateField ActiveStaticField;

        private static Dictionary<CoordinateFieldType, LabelBase> _dynamicFields;
        private static Dictionary<CoordinateFieldType, InputField> _staticFields;

        /// <summary>
        /// Returns false and keeps the existing label when the type is already registered.
        /// </summary>
        public static bool AddDynamicField(LabelBase label, CoordinateFieldType fieldType)
        {
            if (_dynamicFields == null)
            {
                _dynamicFields = new Dictionary<CoordinateFieldType, LabelBase>();
            }
            if (!_dynamicFields.ContainsKey(fieldType))
            {
                _dynamicFields.Add(fieldType, label);
                Debug.Log(string.Format("Dynamic field registered: {0}", fieldType));
                return true;
            }
            return false;
        }
        public static bool IsDynamicFieldExist(CoordinateFieldType type)
        {
            // Before any registration the dictionary is null, which counts as absent.
            if (_dynamicFields == null) return false;
            return _dynamicFields.ContainsKey(type);
        }
        /// <summary>
        /// Throws if the type was never registered; call IsDynamicFieldExist first.
        /// </summary>
        public static LabelBase GetDynamicField(CoordinateFieldType type)
        {
            return _dynamicFields[type];
        }

        public static bool AddStaticField(InputField field, CoordinateFieldType fieldType)
        {
            if (_staticFields == null)
            {
                _staticFields = new Dictionary<CoordinateFieldType, InputField>();
            }
            if (!_staticFields.ContainsKey(fieldType))
            {
                _staticFields.Add(fieldType, field);
                Debug.Log(string.Format("Static field registered: {0}", fieldType));
                return true;
            }
            return false;
        }
        public static bool IsStaticFieldExist(CoordinateFieldType type)
        {
            if (_staticFields == null) return false;
            return _staticFields.ContainsKey(type);
        }
        /// <summary>
        /// Throws if the type was never registered; call IsStaticFieldExist first.
        /// </summary>
        public static InputField GetStaticField(CoordinateFieldType type)
        {
            return _staticFields[type];
        }
        /// <summary>
        /// Needs at least one AddStaticField call beforehand, since _staticFields is created
        /// lazily.
        /// </summary>
        public static void SetStaticFieldsActive(bool isActive)
        {
            foreach (KeyValuePair<CoordinateFieldType, InputField> kv in _staticFields)
            {
                kv.Value.interactable = isActive;
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        public static void OnUpdatedField(float valueA, float valueB, bool relative)
        {
            if (UpdatedField != null)
            {
                UpdatedField.Invoke(valueA, valueB, relative);
            }
        }
    }
}
