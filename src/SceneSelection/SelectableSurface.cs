/*
 * Links a scene object to its Surface and detaches the surface's vision-change handler when the
 * object is destroyed.
 */
using Garlarel;
using UnityEngine;

namespace SceneSelection
{
    public class SelectableSurface : MonoBehaviour
    {
        public Surface Surface;

        private void OnDestroy()
        {
            BuildModeToggle.OnSurfacesVisionChange -= Surface.VisionChange;
        }
    }
}
