/*
 * Exposes the selected dropdown option as a DirectionDouble that other code reads statically.
 */
using Garlarel.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileAddOrientation : MonoBehaviour
    {
        private static TileAddOrientation Instance;
        public Dropdown Dropdown;

        public static DirectionDouble Orientation
        {
            get { return GetOrientation(); }
        }

        private void Awake()
        {
            Instance = this;
        }

        private static DirectionDouble GetOrientation()
        {
            // The option index is cast directly, so the options must follow the enum's order; the
            // instance that woke last is used.
            return (DirectionDouble)Instance.Dropdown.value;
        }
    }

}
