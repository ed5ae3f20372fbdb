using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    /// <summary>
    /// Gives static access to the light density typed into the field.
    /// </summary>
    public class LightDensityField : MonoBehaviour
    {
        private static LightDensityField Instance;
        public InputField Field;

        public static float Density
        {
            get
            {
                // Parsed on every read, with a comma or a dot separating the decimals; text that is
                // not a number throws.
                return float.Parse(Instance.Field.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }

        private void Awake()
        {
            // The last instance to wake replaces any earlier one.
            Instance = this;
        }
    }

}
