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
                // Parsed on every read; text that is not a number throws.
                return float.Parse(Instance.Field.text);
            }
        }

        private void Awake()
        {
            // The last instance to wake replaces any earlier one.
            Instance = this;
        }
    }

}
