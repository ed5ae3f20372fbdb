/*
 * Holds a shared toggle for tile adding mode and raises an event whenever it changes. The
 * component listens to that event to show or hide its interface object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class TileAddToggle : MonoBehaviour
    {
        public static Toggle Toggle;
        public GameObject Interface;
        public static bool TileAddMode
        {
            get
            {
                if (Toggle == null)
                    return false;
                return Toggle.isOn;
            }
        }

        public static event Action<bool> OnTileAddModeSwitch;


        private void Start()
        {
            if (Toggle == null)
                Toggle = gameObject.GetComponent<Toggle>();
            Toggle.onValueChanged.AddListener((bool a) => { OnTileAddModeSwitch.Invoke(TileAddMode); });
            OnTileAddModeSwitch += OnTileAddModeSwitched;
            // Set off after the listener and subscription are in place, so a toggle that starts on
            // raises the event and hides the interface.
            Toggle.isOn = false;
        }

        private void OnTileAddModeSwitched(bool value)
        {
            Interface.SetActive(value);
        }
    }
}
