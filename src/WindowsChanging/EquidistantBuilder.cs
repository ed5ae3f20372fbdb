/*
 * Builds an offset copy of a contour. Each vertex becomes a wall corner on the y=0 plane, and
 * consecutive corners are joined into walls in a closed loop, with the offset passed twice to each
 * Wall. Each wall's generated start point becomes a new vertex. The result keeps the input's
 * vertex count and Type but uses fresh PointWithUV vertices.
 */
using System.Collections.Generic;
using Garlarel;
using UnityEngine;

namespace WindowsChanging
{
    public static class EquidistantBuilder
    {
        public static Contour BuildInnerContour(Contour contour, float offset)
        {
            var corners = new List<WallCorner>();
            foreach (var point in contour.Vertices)
                AddPoint(ref corners, point);

            var walls = new List<Wall>();
            foreach (var corner in corners)
            {
                // The modulo closes the loop: with 4 corners, the corner at index 3 links back to
                // index 0.
                int nextIndex = (corners.IndexOf(corner) + 1) % corners.Count;
                var wall = new Wall(corner, corners[nextIndex], offset, offset, null);
                corner.AddWall(wall);
                corners[nextIndex].AddWall(wall);
                walls.Add(wall);
            }

            var innerPoints = new List<Vector2>();
            foreach (var wall in walls)
            {
                if (wall.WallPoints.FloorPoints == null)
                    wall.WallPoints.FloorPoints = WallPointsGenerator.GeneratePoints(wall);
                var start = new Vector2(wall.WallPoints.Start.x, wall.WallPoints.Start.z);
                innerPoints.Add(start);
            }

            var innerContour = new Contour();
            innerContour.Type = contour.Type;
            foreach (var position in innerPoints)
            {
                var point = new PointWithUV(position);
                innerContour.Vertices.Add(point);
            }
            return innerContour;
        }

        private static WallCorner AddPoint(ref List<WallCorner> corners, IPointWithUV newPoint)
        {
            // Contour x and y become x and z here; the wall start is read back from x and z.
            var corner = new WallCorner(new Vector3(newPoint.Position.x, 0, newPoint.Position.y));
            corners.Add(corner);
            return corner;
        }
    }
}
