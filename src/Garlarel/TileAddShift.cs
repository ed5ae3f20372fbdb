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
                return float.Parse(Instance.Field.text) ;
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
