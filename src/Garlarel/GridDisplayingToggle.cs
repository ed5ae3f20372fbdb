using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    /// <summary>
    /// Single instance that exposes the grid-display toggle and cell size through static members.
    /// </summary>
    public class GridDisplayingToggle : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private InputField _sizeField;
        [SerializeField] private GameObject _interface;
        private static GridDisplayingToggle _instance;

        public static bool Accept
        {
            get
            {
                // No null check here, so reading this before Awake throws.
                return _instance._toggle.isOn;
            }
        }

        public static event System.Action<bool> OnToggleChanged;

        public static float CellSize
        {
            // Parses the field text on every read, with a comma or a dot separating the decimals;
            // text that is empty or not a number throws a FormatException.
            get { return float.Parse(_instance._sizeField.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture); }
        }

        private void Awake()
        {
            if (_instance != null)
            {
                Debug.LogError("More than one ortho check toggle!");
                // Only the component is destroyed, so a duplicate still adds its listener below.
                Destroy(this);
            }
            else
                _instance = this;

            _toggle.onValueChanged.AddListener(ToggleChanged);
        }

        private void ToggleChanged(bool value)
        {
            // Raises the event, if anything has subscribed, before showing or hiding the panel.
            OnToggleChanged?.Invoke(value);
            _interface.SetActive(value);
        }
    }
}
