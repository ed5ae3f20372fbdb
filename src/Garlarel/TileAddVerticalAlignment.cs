/*
 * Exposes the selected dropdown option as a VerticalAlignment that other code reads statically.
 */
using Garlarel.Core;
using Garlarel.TileGenerator;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileAddVerticalAlignment : MonoBehaviour
    {
        private static TileAddVerticalAlignment Instance;
        public Dropdown Dropdown;

        public static VerticalAlignment Alignment
        {
            get { return GetAlignment(); }
        }

        private void Awake()
        {
            Instance = this;
        }

        private static VerticalAlignment GetAlignment()
        {
            // The option index is cast directly, so the options must follow the enum's order; the
            // instance that woke last is used.
            return (VerticalAlignment)Instance.Dropdown.value;
        }
    }

}
