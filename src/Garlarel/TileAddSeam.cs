using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    /// <summary>
    /// Exposes the seam width typed into the field.
    /// </summary>
    public class TileAddSeam : MonoBehaviour
    {
        private static TileAddSeam Instance;
        public InputField Field;

        public static float Seam
        {
            get
            {
                // Divides the typed number by 1000, for example 2 gives 0.002; a comma or a dot
                // separates the decimals, and text that is not a number gives no seam.
                return (float.TryParse(Instance.Field.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var seam) ? seam : 0) / 1000.0f;
            }
        }

        private void Awake()
        {
            Instance = this;
        }
    }

}
