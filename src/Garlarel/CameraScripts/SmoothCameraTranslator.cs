using System;
using System.Collections;
using UnityEngine;

namespace Garlarel.CameraScripts
{
    public static class SmoothCameraTranslator
    {
        /// <summary>
        /// Freezes every camera for the whole move and unfreezes it only when the move ends. If the
        /// coroutine is stopped early, the cameras stay frozen.
        /// </summary>
        public static IEnumerator TranslateCoroutine(GameObject obj, Vector3 to, Quaternion need, Action atEnd = null)
        {
            AbstractCamera.Freezed = true;
            // Uses ||, so the loop runs until both the position and the rotation are within 0.05;
            // the final snap below covers what remains.
            while (Vector3.Distance(obj.transform.position, to) > 0.05 || Quaternion.Angle(obj.transform.rotation , need)>0.05)
            {
                // Lerping from the current value by 3·dt moves a fixed fraction of the remaining
                // distance each frame, which slows as it approaches the target.
                obj.transform.position = Vector3.Lerp(obj.transform.position, to, 3.0f * Time.deltaTime);
                obj.transform.rotation = Quaternion.Lerp(obj.transform.rotation, need, 3.0f * Time.deltaTime);
                yield return null;
            }
            obj.transform.position = to;
            obj.transform.rotation = need;
            AbstractCamera.Freezed = false;
            
            atEnd?.Invoke();
        }
    }
}
