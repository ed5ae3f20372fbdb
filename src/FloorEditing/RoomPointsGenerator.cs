using System.Collections.Generic;
using Garlarel;
using UnityEngine;

namespace FloorEditing
{
    /// <summary>
    /// Turns a room's oriented walls into a flat contour on the floor plane: local X is world X,
    /// local Y is world -Z and local Z points up.
    /// </summary>
    public static class RoomPointsGenerator
    {
        /// <summary>
        /// The coordinate system is centred on the room's points, raised by addHeight (the ceiling).
        /// </summary>
        public static void GetContourOfRoom(RoomContour room, float addHeight, out CoordinateSystem coordinateSystem, out Contour contour)
        {
            var points = GetPoints(room);
            var center = Vector3.zero;
            foreach (var point in points)
            {
                center += point;
            }
            if (points.Count > 0)
            {
                center /= points.Count;
            }
            center += Vector3.up * addHeight;
            coordinateSystem = new CoordinateSystem(center, Vector3.back, Vector3.right, Vector3.up);
            GetContourOfRoom(room, coordinateSystem, out contour);
        }

        public static void GetContourOfRoom(RoomContour room, CoordinateSystem coordinateSystem, out Contour contour)
        {
            contour = new Contour { Type = ContourType.Lines };
            foreach (var point in GetPoints(room))
            {
                contour.Vertices.Add(new PointWithUV(coordinateSystem.InverseTransformPoint(point)));
            }
        }

        /// <summary>
        /// The start and end of each wall face (as OrientedWall gives them) in contour order, without
        /// repeated points.
        /// </summary>
        private static List<Vector3> GetPoints(RoomContour room)
        {
            var points = new List<Vector3>();
            foreach (var wall in room.Walls)
            {
                // Fresh floor points, as the cached ones may have been shifted by a mesh build.
                var floorPoints = WallPointsGenerator.GeneratePoints(wall.Source);
                AddPoint(points, wall.Codirectional ? floorPoints[2] : floorPoints[5]);
                AddPoint(points, wall.Codirectional ? floorPoints[4] : floorPoints[1]);
            }
            if (points.Count > 1 && Vector3.Distance(points[0], points[points.Count - 1]) < 0.0001f)
            {
                points.RemoveAt(points.Count - 1);
            }
            return points;
        }

        private static void AddPoint(List<Vector3> points, Vector3 point)
        {
            if (points.Count == 0 || Vector3.Distance(points[points.Count - 1], point) >= 0.0001f)
            {
                points.Add(point);
            }
        }
    }
}
