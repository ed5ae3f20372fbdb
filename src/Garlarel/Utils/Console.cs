/*
 * Logs messages with the real time elapsed since the previous message. A scene component sets the
 * static instance and the start time.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public class Console : MonoBehaviour
    {
        public UnityEngine.UI.Text Text;

        float LastTime;

        static Console Instance;

        /// <summary>
        /// The most recently started instance becomes the shared one that Message uses.
        /// </summary>
        void Start()
        {
            Instance = this;
            LastTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// It must not run before some Console has started, because Instance would be null. The
        /// delta is the seconds difference scaled by 100, and each call resets the reference time.
        /// </summary>
        static public void Message(string message)
        {
            float actual = Time.realtimeSinceStartup;

            Debug.Log($"{message} delta: {(actual-Instance.LastTime)*100}");

            Instance.LastTime = actual;
        }
    }
}
