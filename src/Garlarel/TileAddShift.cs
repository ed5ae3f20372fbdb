using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    /// <summary>
    /// Exposes the tile shift amount and whether it counts as a percentage.
    /// </summary>
    public class TileAddShift : MonoBehaviour
    {
        private static TileAddShift Instance;
        public InputField Field;
        public Dropdown Dropdown;

        public static float Shift
        {
            get
            {
                // A comma or a dot separates the decimals; text that is not a number gives no shift.
                return float.TryParse(Instance.Field.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var shift) ? shift : 0;
            }
        }

        public static bool Precents
        {
            get
            {
                // Dropdown option 0 means percentages; any other option gives false.
                return Instance.Dropdown.value == 0;
            }
        }

        private void Awake()
        {
            Instance = this;
        }
        
    }

}
