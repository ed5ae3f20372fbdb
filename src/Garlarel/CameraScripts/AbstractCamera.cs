/*
 * Base camera behaviour: Unity's Update runs the subclass's UpdateMethod only while the shared
 * static Freezed flag is false.
 */
using UnityEngine;

namespace Garlarel.CameraScripts
{
    public abstract class AbstractCamera : MonoBehaviour
    {
        public static bool Freezed = false;
        
        
        void Update()
        {
            if (Freezed)
                return;

            UpdateMethod();
        }

        protected virtual void UpdateMethod()
        {
        }
    }
}
