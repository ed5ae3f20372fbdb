using System.Collections.Generic;
using System.Linq;
using Garlarel;
using UnityEngine;
using UnityEngine.Serialization;

namespace Lighting {
    public static class GridCreator {
        /// <summary>
        /// Lays a grid over the outline's bounding box in surface-local space and returns the world
        /// positions of the points that lie inside the outline and outside its holes.
        /// </summary>
        public static Vector3[] CreateGrid(Surface surface, float xStep, float yStep)
        {
            // The bounds start at the first vertex, so the local origin is not pulled into them.
            var bounds = new Bounds(surface.Polygon.GetAllVertexPositions().FirstOrDefault(), Vector3.zero);
            foreach (var contour in surface.Polygon.Contours)
            {
                foreach (var point in contour.Vertices)
                {
                    bounds.Encapsulate(point.Position);
                }
            }

            var width = bounds.size.x;
            var height = bounds.size.y;
            // The +1 counts both edges, so a 4-unit width with xStep 1 gives 5 columns. xStep and
            // yStep must be positive.
            var stepsX = (int) (width / xStep)+1;
            var stepsY = (int) (height / yStep)+1;
            
            var points = new Vector3[stepsX * stepsY];
            
            var position = bounds.min;

            var indexes = new List<int>();

            const float xOffset = 0.5f;
            const float yOffset = 0.5f;
            
            // Points sit a quarter of the current floor's height below the surface plane along
            // local z.
            var zOffset =  -SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor].Height * 0.25f;
            
            // The gizmo list is rebuilt on each call. Blue marks rejected points and red marks
            // kept ones.
            GizmosDrawer.PointsToDraw.Clear();
            for (var x = 0; x < stepsX; x++)
            {
                var xPos = xStep * x + xOffset;
                for (var y = 0; y < stepsY; y++)
                {
                    var yPos = yStep * y + yOffset;
                    // Column-major index: with 3 rows, x=2 and y=1 land at 7.
                    var index = x * stepsY + y;
                    var curPos = position + new Vector3(xPos, yPos, zOffset);
                    points[index] = surface.CoordinateSystem.TransformPoint(curPos);
                    var color = Color.blue;
                    // The inside test uses the local position, not the transformed world one.
                    if (PointInsideSurface(surface, curPos))
                    {
                        indexes.Add(index);
                        color = Color.red;
                    }

                    GizmosDrawer.PointsToDraw.Add((points[index], color));
                }
            }

            var indexesCount = indexes.Count;
            // When every point is kept, the full array is returned without copying.
            if (indexesCount == points.Length) return points;
            
            var resultPoints = new Vector3[indexesCount];

            for (var i = 0; i < indexesCount; i++)
            {
                resultPoints[i] = points[indexes[i]];
            }

            return resultPoints;
        }

        /// <summary>
        /// A point counts if it is inside an odd number of contours, so it is inside the outline
        /// and outside its holes.
        /// </summary>
        private static bool PointInsideSurface(Surface surface, Vector3 point)
        {
            var inside = false;
            foreach (var contour in surface.Polygon.Contours)
            {
                if (InsideContourChecker.Check(point, contour)) inside = !inside;
            }
            return inside;
        }
    }
}
