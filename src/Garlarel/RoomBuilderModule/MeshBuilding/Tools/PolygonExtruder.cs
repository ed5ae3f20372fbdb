/*
 * Builds the side faces of a polygon extruded by depth along direction. Each contour edge becomes
 * its own quad of four vertices, the edge and its offset copy, with two triangles. Caps are not
 * built, and vertices are not shared between quads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.RoomBuilderModule.MeshBuilding.Tools
{
    public static class PolygonExtruder
    {
        public static void Extrude(Polygon polygon, CoordinateSystem corSys, float depth, Vector3 direction, out Vector3[] vertices, out int[] triangles)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();

            foreach (var contour in polygon.Contours)
            {
                for (int i = 0; i < contour.Vertices.Count; i++)
                {
                    var v1 = corSys.TransformPoint(contour.Vertices[i].Position);
                    // The modulo closes the contour: the last vertex pairs with vertex 0.
                    var v2 = corSys.TransformPoint(contour.Vertices[(i + 1) % contour.Vertices.Count].Position);
                    var v1Up = v1 + direction.normalized * depth;
                    var v2Up = v2 + direction.normalized * depth;

                    int startIndex = verts.Count;

                    // Relative indices 0=v1, 1=v2, 2=v1Up, 3=v2Up form triangles (0,2,3) and
                    // (0,3,1); a 4-vertex contour yields 16 vertices and 24 indices.
                    tris.Add(startIndex);
                    tris.Add(startIndex + 2);
                    tris.Add(startIndex + 3);
                    tris.Add(startIndex);
                    tris.Add(startIndex + 3);
                    tris.Add(startIndex + 1);

                    verts.Add(v1);
                    verts.Add(v2);
                    verts.Add(v1Up);
                    verts.Add(v2Up);
                }
            }

            vertices = verts.ToArray();
            triangles = tris.ToArray();
        }
    }
}
