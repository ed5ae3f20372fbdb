/*
 * Shared steps for refitting nested windows after a parent changes. A window's mesh and collider
 * are rebuilt from its polygon. Each green window of a black window is updated, and then each
 * yellow window of that green window. An old contour copy is taken before each edit so the later
 * steps can compare the old and new shapes.
 */
using Garlarel;
using Garlarel.Core;
using MeshBuilding.Tools;
using UnityEngine;

namespace WindowsChanging
{
    public abstract class WindowsChanger
    {
        protected static void SetMeshToWindow(AbstractWindow window)
        {
            var meshFilter = window.gameObject.GetComponent<MeshFilter>();
            meshFilter.mesh = window.Polygon.Triangulate();
            meshFilter.mesh.RecalculateNormals();
            // The collider uses the newly triangulated mesh, so it matches the rendered shape.
            window.Collider.sharedMesh = meshFilter.mesh;
        }
        
        protected static void GYWindowsBoundsChange(BlackWindow blackWindow,
            TransformedContour oldBlackWindow)
        {
            var wallGreenWindows = blackWindow.GetGreenWindows();
            foreach (var greenWindow in wallGreenWindows)
            {
                // With a single green window, it becomes a zero-seam copy of the black outline.
                // With more, each green window is shifted by how the black window's edge boxes
                // moved, using a box thickness of 0.1.
                var greenCount = blackWindow.GreenWindowCount;
                // The copy is made before the edit so the yellow windows are compared against the
                // old green shape.
                var oldGreenWindow = Garlarel.Copier.CopyWindow(greenWindow);
                if (greenCount == 1)
                {
                    EquidistantWindowEdit.Change(
                        blackWindow.CoordinateSystem,
                        blackWindow.Polygon, blackWindow.gameObject, 0, 
                        greenWindow);
                }
                else
                {
                    BoundsWindowEdit.Change(
                        oldBlackWindow, blackWindow,
                        greenWindow, 0.1f);
                }
                SetMeshToWindow(greenWindow);
		        
                YellowWindowChange(greenWindow, oldGreenWindow);
            }
        }

        protected static void YellowWindowChange(GreenWindow greenWindow, TransformedContour oldGreenWindow)
        {
            YellowWindowEdit.Change(greenWindow, oldGreenWindow);
            var yellows = greenWindow.GetYellowWindows();
            foreach (var yellow in yellows)
            {
                SetMeshToWindow(yellow);
                // Yellow windows are grown when no settings exist or when the OnChange flag is
                // set.
                if (SettingsProvider.Settings == null ||
                    SettingsProvider.Settings.YellowWindowUpdateMode.HasFlag(YellowWindowUpdateMode.OnChange))
                {
                    yellow.GrowAndCut(int.MaxValue);
                }
            }
        }
    }
}
