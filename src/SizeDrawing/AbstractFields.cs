/*
 * Base UI component for a pair of numeric input fields and a "relative" toggle. It reads, formats
 * and clears the two texts, and on Start it wires toggle and field events to virtual hooks that
 * subclasses override. Each preview-wall update from FloorMeshBuilder is forwarded to
 * RelativeModeOn or RelativeModeOff, depending on the toggle, unless the shared TextEdit flag
 * shows a field is being edited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class AbstractFields : MonoBehaviour
    {
        public event Action OnRelativeChanged;
        /// <summary>
        /// Shared by all instances; CoordinateField sets it on select and clears it on deselect.
        /// </summary>
        public static bool TextEdit { get; set; }
        public float LValue
        {
            // float.Parse throws on non-numeric text and uses the current culture; check
            // IsFieldAFloat first.
            get { return float.Parse(_lField.text); }
        }
        public float RValue
        {
            get { return float.Parse(_rField.text); }
        }
        public bool IsFieldAFloat
        {
            get
            {
                float f;
                return float.TryParse(_lField.text, out f);
            }
        }
        public bool IsFieldBFloat
        {
            get
            {
                float f;
                return float.TryParse(_rField.text, out f);
            }
        }
        public void Deselect()
        {
            _lField.DeactivateInputField();
            _rField.DeactivateInputField();
        }
        /// <summary>
        /// Only direct children are searched, not deeper descendants.
        /// </summary>
        public IEnumerable<CoordinateField> GetCoordinateFields()
        {
            var lst = new List<CoordinateField>();

            foreach (Transform item in transform)
            {
                if (item.GetComponent<CoordinateField>() != null)
                {
                    lst.Add(item.GetComponent<CoordinateField>());
                }
            }

            return lst;
        }
        /// <summary>
        /// Starts locked; CoordinateField unlocks it while one of its fields is selected.
        /// </summary>
        public bool Locked { get; set; } = true;
        public bool Relative
        {
            get { return _relative.isOn; }
        }
        public void SetText(float valueA, float valueB)
        {
            // One decimal place in the current culture, e.g. 2.46 becomes "2.5".
            _lField.text = string.Format("{0:0.0}", valueA);
            _rField.text = string.Format("{0:0.0}", valueB);
        }
        public void Zero()
        {
            _lField.text = "0";
            _rField.text = "0";
        }

        protected virtual void RelativeModeOff(Wall wall)
        {
        }
        protected virtual void RelativeModeOn(Wall wall)
        {
        }
        protected virtual void ValueChanged(string value)
        {
        }
        protected virtual void RelativeValueChanged(bool value)
        {
        }
        private void Start()
        {
            // Called once here so _showingAction is assigned before any preview update can arrive.
            RelativeChanged(_relative.isOn);
            _relative.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(RelativeChanged));
            FloorMeshBuilder.OnPreviewWallUpdated += PreviewWallUpdated;
            _lField.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>(ValueChanged));
            _rField.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>(ValueChanged));
            // The toggle ends up with two listeners, RelativeChanged and then
            // RelativeValueChanged, in registration order.
            _relative.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(RelativeValueChanged));
        }
        private void PreviewWallUpdated(Wall wall)
        {
            if (!TextEdit)
            {
                // Skipped while the user types, so live previews do not overwrite the text being
                // edited.
                _showingAction.Invoke(wall);
            }
        }
        [SerializeField]
        protected InputField _lField, _rField;
        [SerializeField]
        protected Toggle _relative;

        /// <summary>
        /// Holds either RelativeModeOn or RelativeModeOff and is swapped whenever the toggle
        /// changes.
        /// </summary>
        private Action<Wall> _showingAction;

        private void RelativeChanged(bool value)
        {
            if (value)
            {
                _showingAction = new Action<Wall>(RelativeModeOn);
            }
            else
            {
                _showingAction = new Action<Wall>(RelativeModeOff);
            }
            // Raised on every toggle change and once from Start.
            if (OnRelativeChanged != null)
            {
                OnRelativeChanged.Invoke();
            }
        }
    }
}
