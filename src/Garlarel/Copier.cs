using System.Collections.Generic;

namespace Garlarel
{
    /// <summary>
    /// Deep copies of the geometry, so a copy can be changed without touching the original.
    /// </summary>
    public static class Copier
    {
        public static Contour CopyContour(Contour contour)
        {
            var copy = new Contour { Type = contour.Type };
            foreach (var vertex in contour.Vertices)
            {
                copy.Vertices.Add(new PointWithUV(vertex.Position, vertex.UV));
            }
            return copy;
        }

        public static Polygon CopyPolygon(Polygon polygon)
        {
            var contours = new List<Contour>();
            foreach (var contour in polygon.Contours)
            {
                contours.Add(CopyContour(contour));
            }
            return new Polygon(contours);
        }

        /// <summary>
        /// Copies a polygon given in the source system into the target system's local plane.
        /// </summary>
        public static Polygon CopyPolygon(Polygon polygon, CoordinateSystem source, CoordinateSystem target)
        {
            var copy = CopyPolygon(polygon);
            foreach (var contour in copy.Contours)
            {
                foreach (var vertex in contour.Vertices)
                {
                    vertex.Position = target.TransformPointFromCoordSys(vertex.Position, source);
                }
            }
            return copy;
        }

        /// <summary>
        /// Snapshot of a window's outline in its current coordinate system.
        /// </summary>
        public static TransformedContour CopyWindow(AbstractWindow window)
        {
            var contours = new List<Contour>();
            foreach (var contour in window.GetContours())
            {
                contours.Add(CopyContour(contour));
            }
            return new TransformedContour(contours, window.CoordinateSystem);
        }

        /// <summary>
        /// Shares the walls and nesting, but gets its own Surface and no mesh.
        /// </summary>
        public static RoomContour CopyRoomContour(RoomContour contour)
        {
            var copy = new RoomContour
            {
                Clockwise = contour.Clockwise,
                Walls = new List<OrientedWall>(contour.Walls),
                Parent = contour.Parent,
                ChildContours = new List<RoomContour>(contour.ChildContours)
            };
            return copy;
        }
    }
}
