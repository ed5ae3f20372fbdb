/*
 * Holds a shared toggle for light editing mode and raises an event whenever it changes. The
 * component listens to that same event to show or hide an object to match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class LightEditToggle : MonoBehaviour
    {
        public static Toggle Toggle;
        public GameObject ToHide;
        public static bool LightEditMode
        {
            get
            {
                if (Toggle == null)
                    return false;
                return Toggle.isOn;
            }
        }

        public static event Action<bool> LineEditSwtiched;

        private void Start()
        {
            if (Toggle == null)
                Toggle = gameObject.GetComponent<Toggle>();
            // Set off before the listener is added, so this reset raises no event.
            Toggle.isOn = false;

            Toggle.onValueChanged.AddListener((bool a) => { LineEditSwtiched.Invoke(LightEditMode); }); 
            // Subscribes to its own event; OnDestroy removes the subscription.
            LineEditSwtiched += OnSwitch;
        }

        private void OnDestroy()
        {
            LineEditSwtiched -= OnSwitch;
        }

        private void OnSwitch(bool obj)
        {
            ToHide.SetActive(obj);
        }
    }
}
