/*
 * Exposes the selected dropdown option as a HorizontalAlignment that other code reads statically.
 */
using Garlarel.Core;
using Garlarel.TileGenerator;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileAddHorizontalAlignment : MonoBehaviour
    {
        private static TileAddHorizontalAlignment Instance;
        public Dropdown Dropdown;

        public static HorizontalAlignment Alingment
        {
            get { return GetAlignment(); }
        }

        private void Awake()
        {
            Instance = this;
        }

        private static HorizontalAlignment GetAlignment()
        {
            // The option index is cast directly, so the options must follow the enum's order. The
            // instance that woke last is used.
            return (HorizontalAlignment)Instance.Dropdown.value;
        }
    }

}
