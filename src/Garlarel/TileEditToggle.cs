/*
 * Holds a shared toggle for tile editing mode and raises TileEditSwitched with the new state
 * whenever it changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileEditToggle : MonoBehaviour
    {
        public static Toggle Toggle;
        public static bool TileEditMode
        {
            get
            {
                // Reads false until a toggle has been registered.
                if (Toggle == null)
                    return false;
                return Toggle.isOn;
            }
        }

        public static event Action<bool> TileEditSwitched;

        private void Start()
        {
            if (Toggle == null)
                Toggle = gameObject.GetComponent<Toggle>();
            // Set off before the listener is added, so this reset raises no event.
            Toggle.isOn = false;
            Toggle.onValueChanged.AddListener((bool a) => { TileEditSwitched.Invoke(TileEditMode); });
        }
    }
}
