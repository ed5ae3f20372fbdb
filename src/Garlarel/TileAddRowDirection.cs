/*
 * Exposes the selected dropdown option as a Direction that other code reads statically.
 */
using Garlarel.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileAddRowDirection : MonoBehaviour
    {
        private static TileAddRowDirection Instance;
        public Dropdown Dropdown;

        public static Direction Direction
        {
            get { return GetDirection(); }
        }

        private void Awake()
        {
            Instance = this;
        }

        private static Direction GetDirection()
        {
            // The index is cast directly, so the options must follow the enum's order; the
            // instance that woke last is used.
            return (Direction)Instance.Dropdown.value;
        }
    }

}
