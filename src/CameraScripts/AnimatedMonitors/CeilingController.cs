using System.Threading.Tasks;
using UnityEngine;

namespace CameraScripts.AnimatedMonitors
{
    /// <summary>
    /// Holds the last built ceiling so it can be hidden while the VR view starts.
    /// </summary>
    public static class CeilingController
    {
        private static GameObject _ceiling;

        public static GameObject Ceiling
        {
            set => _ceiling = value;
        }

        public static void DisableCeiling()
        {
            if (_ceiling != null)
            {
                _ceiling.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the ceiling again after the given number of seconds.
        /// </summary>
        public static async void EnableCeilingAfter(int seconds)
        {
            await Task.Delay(seconds * 1000);
            if (_ceiling != null)
            {
                _ceiling.SetActive(true);
            }
        }
    }
}
