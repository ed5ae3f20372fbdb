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
                // Divides the typed number by 1000, for example 2 gives 0.002.
                return float.Parse(Instance.Field.text) / 1000.0f;
            }
        }

        private void Awake()
        {
            Instance = this;
        }
    }

}
