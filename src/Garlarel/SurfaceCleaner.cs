/*
 * Pressing Delete destroys the BlackWindow of the locally selected surface. The null-conditional
 * chain makes this a no-op when nothing is selected, the selection has no Surface, or the Surface
 * has no BlackWindow.
 */
using SceneSelection;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class SurfaceCleaner : MonoBehaviour
    {
        public static void ClearSelectedWall()
        {
            if (BaseSelector<SceneSelection.SelectableSurface>.LocalSelected?.Surface?.BlackWindow != null)
            {
                Destroy(BaseSelector<SceneSelection.SelectableSurface>.LocalSelected.Surface.BlackWindow.gameObject);
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                ClearSelectedWall();
            }
        }
    }
}
