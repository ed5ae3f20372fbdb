/*
 * Refits a surface's black window: skips if the mesh or window is missing, copies the old window,
 * rebuilds it with zero seam, remeshes it, then updates its green and yellow windows.
 */
using UnityEngine;

namespace WindowsChanging
{
    public class SurfaceWindowsChanger: WindowsChanger
    {
        public static void Change(Surface surface)
        {
            if (surface.Mesh == null || surface.BlackWindow == null)
                return;
            var oldBlackWindow = Garlarel.Copier.CopyWindow(surface.BlackWindow);
            EquidistantWindowEdit.Change(surface, 0, surface.BlackWindow);
            SetMeshToWindow(surface.BlackWindow);
            GYWindowsBoundsChange(surface.BlackWindow, oldBlackWindow);
        }
    }
}
