/*
 * Holds the grid-snap switch and its X and Y step fields as static values that other code reads,
 * and shows or hides the settings panel when the switch changes.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class GridSnapToggle : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private InputField _xStep;
        [SerializeField] private InputField _yStep;
        [SerializeField] private GameObject _interface;
        /// <summary>
        /// Set by the first instance to wake; later instances log an error and destroy themselves.
        /// </summary>
        private static GridSnapToggle _instance;

        public static bool Accept
        {
            get
            {
                // Reads false before any instance exists.
                if (_instance == null) return false;
                return _instance._toggle.isOn;
            }
        }

        public static float XStep
        {
            // Parsed on each read, with a comma or a dot separating the decimals; an empty or
            // non-numeric field throws, and there is no instance check.
            get { return float.Parse(_instance._xStep.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture); }
        }

        public static float YStep
        {
            // Uses the same parsing and failure rules as XStep.
            get { return float.Parse(_instance._yStep.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture); }
        }

        private void Awake()
        {
            if (_instance != null)
            {
                Debug.LogError("More than one ortho check toggle!");
                // Destroy takes effect later, so the rest of Awake still runs for the duplicate.
                Destroy(this);
            }
            else
                _instance = this;

            _toggle.onValueChanged.AddListener(ToggleChanged);
        }

        private void ToggleChanged(bool value)
        {
            _interface.SetActive(value);
        }
    }
}
