/*
 * Geometry helpers for canvas display. CalculateArrowsPos takes the box around an object's meshes,
 * keeps the four world corners farthest along the surface plane's normal and expresses them in
 * surface coordinates. From those it derives four side midpoints with outward directions, then
 * casts a 1000-unit 2D ray from each one against every contour edge of the surface polygon to find
 * the nearest boundary. It returns the start and end of each of the four arrows in world space.
 * The other members measure walls, move objects and build the axis-aligned rectangle around a set
 * of contours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Garlarel
{
    public static class PositionAndSizeFinder
    {
        /// <summary>
        /// The value is the straight-line distance between the two corners; the label is its
        /// default ToString text.
        /// </summary>
        public static void CalcuateWallSizeAndPos(Wall wall, out float value, out string label)
        {
            value = (wall.EndCorner.Position - wall.StartCorner.Position).magnitude;
            label = value.ToString();
        }
        
        public static void CalculateArrowsPos(CanvasObject canvasObject, out Vector3 leftS, out Vector3 leftE, out Vector3 rightS, out Vector3 rightE, out Vector3 upS, out Vector3 upE, out Vector3 downS, out Vector3 downE, out Vector3[] surfPoints)
        {
            // The box is built in the object's local space, and its eight corners are then taken
            // to world space.
            Vector3[] points = CalculatePointsFromBounds(CalculateLocalBounds(canvasObject.Object), canvasObject.Object);
            Plane surfPlane = canvasObject.Surface.CoordinateSystem.Plane;
            // GetDistanceToPoint is signed, so sorting in descending order puts the four corners
            // farthest on the normal side first.
            Vector3[] pointsForPlane = points.OrderByDescending(p => surfPlane.GetDistanceToPoint(p)).ToArray();

            var surfaceCoordinateSystem = canvasObject.Surface.CoordinateSystem;
            surfPoints = new Vector3[4];
            
            // Only those four corners are used; they are converted into the surface's coordinate
            // system.
            for (int i = 0; i < 4; ++i)
            {
                var worldP = pointsForPlane[i];
                var surfP = surfaceCoordinateSystem.InverseTransformPoint(worldP);
                surfPoints[i] = surfP;
            }
            
            Vector3 localUp;
            Vector2 up;
            Vector3 localDown;
            Vector2 down;
            Vector3 localRight;
            Vector2 right;
            Vector3 localLeft;
            Vector2 left;
            Vector3 upDir;
            Vector3 downDir;
            Vector3 leftDir;
            Vector3 rightDir;
            
            GetPointsFromType(surfPoints, out localUp, out up, out localDown, out down, out localRight, out right, out localLeft, out left, out upDir, out downDir, out leftDir, out rightDir);
            
            float upDistance = 0f;
            float downDistance = 0f;
            float rightDistance = 0f;
            float leftDistance = 0f;
            
            // A distance of 0 means no hit yet; if no edge is hit, an arrow's end equals its
            // start.
            foreach (Contour contour in canvasObject.Surface.Polygon.Contours)
            {
                foreach (PointWithUV pU in contour.Vertices)
                {
                    // The modulo closes the contour: with four vertices, the vertex at index 3
                    // pairs with index 0.
                    int nextIndex = (contour.Vertices.IndexOf(pU) + 1) % contour.Vertices.Count;

                    Vector2 posStart = pU.Position;
                    Vector2 posEnd = contour.Vertices[nextIndex].Position;
                    
                    SetIfIntersected(ref upDistance, posStart, posEnd, up, upDir);
                    SetIfIntersected(ref downDistance, posStart, posEnd, down, downDir);
                    SetIfIntersected(ref rightDistance, posStart, posEnd, right, rightDir);
                    SetIfIntersected(ref leftDistance, posStart, posEnd, left, leftDir);
                }
            }
            
            // Ends are computed in surface-local space, keeping the z of their start midpoint,
            // before both ends go to world space.
            var upIP = localUp + upDir * upDistance;
            var downIP = localDown + downDir * downDistance;
            var leftIP = localLeft + leftDir * leftDistance;
            var rightIP = localRight + rightDir * rightDistance;
            
            upS = canvasObject.Surface.CoordinateSystem.TransformPoint(localUp);
            downS = canvasObject.Surface.CoordinateSystem.TransformPoint(localDown);
            leftS = canvasObject.Surface.CoordinateSystem.TransformPoint(localLeft);
            rightS = canvasObject.Surface.CoordinateSystem.TransformPoint(localRight);
            upE = canvasObject.Surface.CoordinateSystem.TransformPoint(upIP);
            downE = canvasObject.Surface.CoordinateSystem.TransformPoint(downIP);
            leftE = canvasObject.Surface.CoordinateSystem.TransformPoint(leftIP);
            rightE = canvasObject.Surface.CoordinateSystem.TransformPoint(rightIP);
        }

        /// <summary>
        /// Sorting by x picks the two larger-x points for "up" and the two smaller for "down";
        /// sorting by y picks "right" and "left" the same way, and each start is its pair's
        /// midpoint. For (0,0),(2,0),(0,1),(2,1), up is (2,0.5), down is (0,0.5), right is (1,1)
        /// and left is (1,0).
        /// </summary>
        private static void GetPointsFromType(Vector3[] points, out Vector3 localUp, out Vector2 up, out Vector3 localDown, out Vector2 down, 
            out Vector3 localRight, out Vector2 right, out Vector3 localLeft, out Vector2 left, out Vector3 upDir, out Vector3 downDir, out Vector3 leftDir, out Vector3 rightDir)
        {
            Vector3[] ordXPoints = points.OrderByDescending(p => p.x).ToArray();
            Vector3[] ordYPoints = points.OrderByDescending(p => p.y).ToArray();

            localUp = (ordXPoints[0] + ordXPoints[1]) / 2;
            up = WithoutZ(localUp);
            upDir = CalculateDirection(ordXPoints[0], ordXPoints[1], ordXPoints[2]);
            localDown = (ordXPoints[3] + ordXPoints[2]) / 2;
            down = WithoutZ(localDown);
            downDir = CalculateDirection(ordXPoints[3], ordXPoints[2], ordXPoints[1]);
            localRight = (ordYPoints[0] + ordYPoints[1]) / 2;
            right = WithoutZ(localRight);
            rightDir = CalculateDirection(ordYPoints[0], ordYPoints[1], ordYPoints[2]);
            localLeft = (ordYPoints[3] + ordYPoints[2]) / 2;
            left = WithoutZ(localLeft);
            leftDir = CalculateDirection(ordYPoints[3], ordYPoints[2], ordYPoints[1]);
        }
        
        /// <summary>
        /// Returns the unit vector perpendicular to the segment, in the plane of all three points,
        /// pointing away from the third point. With segment (2,0,0)→(2,1,0) and third point
        /// (0,0,0), the normal is (0,0,2), and rotating (0,1,0) by -90 degrees about it gives
        /// (1,0,0).
        /// </summary>
        private static Vector3 CalculateDirection(Vector3 segP1, Vector3 segP2, Vector3 othP)
        {
            Vector3 direction = segP2 - segP1;
            Vector3 nDir = othP - segP2;
            Vector3 normal = Vector3.Cross(direction, nDir);
            
            return (Quaternion.AngleAxis(-90, normal) * direction).normalized;
        }

        /// <summary>
        /// Contour vertices and rays are tested in the xy plane only.
        /// </summary>
        private static Vector2 WithoutZ(Vector3 toCopy)
        {
            return new Vector2(toCopy.x, toCopy.y);
        }

        /// <summary>
        /// The move is applied in world space.
        /// </summary>
        public static void CalculateNewPos(ref CanvasObject canvasObject, Vector3 dir, float move)
        {
            canvasObject.Object.transform.position += dir * move;
        }

        /// <summary>
        /// The box starts as a zero-size box at the origin, so the origin is always inside it.
        /// GetComponentsInChildren also returns the object's own MeshFilter. For each mesh not on
        /// layer 10, the two opposite corners of its mesh box are mapped through world space into
        /// this object's local space.
        /// </summary>
        public static Bounds CalculateLocalBounds(GameObject gameObject)
        {
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

            if (meshFilter != null)
            {
                bounds.Encapsulate(meshFilter.mesh.bounds);
            }
            MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>();

            foreach (MeshFilter mF in meshFilters)
            {
                if (mF.gameObject.layer != 10)
                {
                    EncapsulatePoint(ref bounds, gameObject.transform, mF.transform, mF.mesh.bounds.min);
                    EncapsulatePoint(ref bounds, gameObject.transform, mF.transform, mF.mesh.bounds.max);
                }
            }

            return bounds;
        }

        private static void EncapsulatePoint(ref Bounds bounds, Transform transform, Transform objTransform, Vector3 point)
        {
            Vector3 worldPoint = objTransform.TransformPoint(point);
            Vector3 loPoint = transform.InverseTransformPoint(worldPoint);
            bounds.Encapsulate(loPoint);
        }

        /// <summary>
        /// Corner i takes max on x when bit 2 of i is set, on z for bit 1 and on y for bit 0, so
        /// index 0 is min and index 7 is max.
        /// </summary>
        private static Vector3[] CalculatePointsFromBounds(Bounds bounds, GameObject obj)
        {
            Vector3[] points = new Vector3[8];
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
                
            points[0] = min;
            points[1] = new Vector3(min.x, max.y, min.z);
            points[2] = new Vector3(min.x, min.y, max.z);
            points[3] = new Vector3(min.x, max.y, max.z);
            points[4] = new Vector3(max.x, min.y, min.z);
            points[5] = new Vector3(max.x, max.y, min.z);
            points[6] = new Vector3(max.x, min.y, max.z);
            points[7] = max;

            for (int i = 0; i < 8; ++i)
            {
                points[i] = obj.transform.TransformPoint(points[i]);
            }

            return points;
        }

        private static void SetIfIntersected(ref float distance, Vector2 start, Vector2 end, Vector2 check, Vector2 direction)
        {
            // The nearest edge hit along the ray is kept. Rays are segments 1000 units long, so
            // contour edges farther than that are never found.
            Vector2 ipCheck = check + direction * 1000;
            if (Geometry.CheckIntersectionOfTwoSegments(start, end, check, ipCheck,
                    out Vector3 intersectionPoint)
                && (distance == 0 || Vector2.Distance(check, intersectionPoint) < distance))
            {
                // The Vector3 hit point is converted implicitly to Vector2, so z does not count in
                // the distance.
                distance = Vector2.Distance(check, intersectionPoint);
            }
        }

        /// <summary>
        /// Builds the bounding rectangle of every vertex in every contour, with its corners in the
        /// order (xMin,yMin), (xMax,yMin), (xMax,yMax), (xMin,yMax). Points (1,2) and (4,-1) give
        /// (1,-1),(4,-1),(4,2),(1,2). An empty input makes Max throw InvalidOperationException.
        /// </summary>
        public static Contour GetHugeContour(List<Contour> contours)
        {
            List<Vector2> points = new List<Vector2>();

            foreach (Contour contour in contours)
            {
                foreach (IPointWithUV pu in contour.Vertices)
                {
                    points.Add(pu.Position);
                }
            }

            float xMax = points.Max(p => p.x);
            float xMin = points.Min(p => p.x);
            float yMax = points.Max(p => p.y);
            float yMin = points.Min(p => p.y);
            
            Contour hugeContour = new Contour();
            
            PointWithUV pU1 = new PointWithUV(xMin, yMin);
            PointWithUV pU2 = new PointWithUV(xMax, yMin);
            PointWithUV pU3 = new PointWithUV(xMax, yMax);
            PointWithUV pU4 = new PointWithUV(xMin, yMax);
            
            hugeContour.Vertices.Add(pU1);
            hugeContour.Vertices.Add(pU2);
            hugeContour.Vertices.Add(pU3);
            hugeContour.Vertices.Add(pU4);
            
            return hugeContour;
        }
    }
}
