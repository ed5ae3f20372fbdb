/*
 * Replaces a window's contours with seam-offset copies of a polygon's contours. Each copy's
 * winding is corrected against the coordinate system's up axis. Its points are then moved from
 * that system's local space into the window transform's local space. The Surface overload takes
 * the polygon from SurfaceWithHoles and the system from the surface's mesh object.
 */
using System.Linq;
using Garlarel;
using MeshBuilding.Tools;
using UnityEngine;

namespace WindowsChanging
{
    public class EquidistantWindowEdit : BaseWindowEdit
    {
        public static void Change(CoordinateSystem coord,
            Polygon polygon,
            GameObject gameObject,
            float seam, AbstractWindow window)
        {
            coord.SetCenter(gameObject.transform.position);
            // Clearing first leaves the window with exactly one new contour per polygon contour.
            window.Polygon.Contours.Clear();
            foreach (var cont in polygon.Contours)
            {
                var equidistantCont = EquidistantBuilder.BuildInnerContour(cont, seam);
                var contourNormal = Vector3.Cross(equidistantCont.Vertices[0].Position, equidistantCont.Vertices[1].Position);
                var upAxis = coord.TransformVector(Vector3.up);
                // The normal is the cross product of the first two vertex positions taken as
                // vectors. When it points against the up axis, the vertex order is reversed.
                if (Vector3.Dot(contourNormal, upAxis) < 0)
                    equidistantCont.Vertices.Reverse(); //направление нормали должно =
		
                for (int i = 0, n = equidistantCont.Vertices.Count; i < n; i++)
                {
                    var localPos = equidistantCont.Vertices[i].Position;
                    var worldPos = coord.TransformPoint(localPos);
                    var windowLocalPos = (Vector2)window.transform.InverseTransformPoint(worldPos);
                    equidistantCont.Vertices[i].Position = windowLocalPos;
                }
                window.Polygon.Contours.Add(equidistantCont);
            }
        }

        public static void Change(Surface surface, float seam, AbstractWindow window)
        {
            var polygon = SurfaceWithHoles.Get(surface);
            Change(surface.CoordinateSystem, polygon,
                surface.Mesh.gameObject, seam, window);
        }
    }
}
