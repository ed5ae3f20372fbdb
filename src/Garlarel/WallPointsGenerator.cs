/*
 * Computes six floor outline points for a wall, three at each end, by joining its side lines to
 * those of the neighbouring walls at each corner. GeneratePoints fills indices 0–2 from the start
 * corner and 3–5 from the end corner. Each triple is that end's centre point, then its left side
 * point, then its right side point. At each corner, GenerateOneSide gets the neighbours from
 * WallNeibourghsHandler, reverses walls so they run into the corner, and intersects the side
 * lines. At corners with fewer than three walls, far-off intersections are cut back.
 */
using UnityEngine;
namespace Garlarel
{
    //класс, отвечающий за генерацию точек для пола
    public static class WallPointsGenerator
    {
        public static Vector3[] GeneratePoints(Wall wall)
        {
            Vector3[] points = new Vector3[6];

            Vector3[] startPoints = GenerateOneSide(wall.StartCorner, wall, true);
            Vector3[] endPoints = GenerateOneSide(wall.EndCorner, wall);

            for (int i = 0; i < 3; i++)
            {
                points[i] = startPoints[i];
                points[i + 3] = endPoints[i];
            }

            return points;
        }

        private static Vector3[] GenerateOneSide(WallCorner center, Wall wall, bool inverse = false)
        {
            Vector3[] points = new Vector3[3];

            Vector3 offsetOfLeftDefault;
            Vector3 offsetOfRightDefault;
            Vector3 startDefault;

            WallNeibourghsHandler.GetNeibourghs(wall, center, out Wall leftWallFromStart, out Wall rightWallFromStart);

            // At the start corner the wall runs away from the centre, so left and right defaults
            // are swapped and the wall is reversed before the intersections are made.
            if (inverse)
            {
                offsetOfLeftDefault = wall.WallPoints.Default_RightStart;
                offsetOfRightDefault = wall.WallPoints.Default_LeftStart;
                startDefault = wall.WallPoints.Default_Start;
                wall = InverseWallIfNeeded(wall, center);
            }
            else
            {
                offsetOfLeftDefault = wall.WallPoints.Default_LeftEnd;
                offsetOfRightDefault = wall.WallPoints.Default_RightEnd;
                startDefault = wall.WallPoints.Default_End;
            }

            if (leftWallFromStart == null || rightWallFromStart == null) //одна стена. просто квадрат
            {
                points[0] = startDefault;
                points[1] = offsetOfLeftDefault;
                points[2] = offsetOfRightDefault;
                return points;
            }

            // Walls starting at the corner are reversed so every side line below ends at the
            // corner; reversing also swaps the offsets, keeping left and right relative to the
            // direction of travel.
            leftWallFromStart = InverseWallIfNeeded(leftWallFromStart, center);
            rightWallFromStart = InverseWallIfNeeded(rightWallFromStart, center);

            // The wall's right side meets the right neighbour's left side, and the wall's left
            // side meets the left neighbour's right side, so adjacent faces share one point.
            Vector3 fromRightSide = GetCorrectWallsIntersection(wall.WallPoints.Default_RightStart, wall.WallPoints.Default_RightEnd,
                rightWallFromStart.WallPoints.Default_LeftStart, rightWallFromStart.WallPoints.Default_LeftEnd);
            Vector3 fromLeftSide = GetCorrectWallsIntersection(wall.WallPoints.Default_LeftStart, wall.WallPoints.Default_LeftEnd,
                leftWallFromStart.WallPoints.Default_RightStart, leftWallFromStart.WallPoints.Default_RightEnd);

            float wallThickness = wall.WallPoints.LeftOffset + wall.WallPoints.RightOffset;

            // The cut-back runs only at corners with fewer than three walls; at junctions of three
            // or more walls the raw intersections are kept.
            if (center.Walls.Count < 3)
            {
                HandleInfinitePoints(ref startDefault, ref fromRightSide, wall.WallPoints.Default_RightStart, wall.WallPoints.Default_RightEnd,
                    rightWallFromStart.WallPoints.Default_LeftStart, rightWallFromStart.WallPoints.Default_LeftEnd,
                    wallThickness);
                HandleInfinitePoints(ref startDefault, ref fromLeftSide, wall.WallPoints.Default_LeftStart, wall.WallPoints.Default_LeftEnd,
                    leftWallFromStart.WallPoints.Default_RightStart, leftWallFromStart.WallPoints.Default_RightEnd, 
                    wallThickness);
            }

            points[0] = startDefault;
            points[1] = fromLeftSide;
            points[2] = fromRightSide;

            return points;
        }

        //метод, который разворачивает стену, если она начинается в центральном угле
        private static Wall InverseWallIfNeeded(Wall wall, WallCorner center)
        {
            // Compares positions rather than corner references, so a separate corner at the same
            // point also counts.
            if (wall.StartCorner.Position == center.Position)
            {
                return new Wall(wall.EndCorner, wall.StartCorner, wall.WallPoints.RightOffset, wall.WallPoints.LeftOffset, wall.Floor);
            }

            return wall;
        }

        /// <summary>
        /// Returns where two side lines meet: fir_End when they are within about a degree of
        /// parallel, the segment crossing when the segments touch, and otherwise the crossing of
        /// the extended lines. Example: sides at 179.5 degrees count as parallel, so the wall's own
        /// end is used.
        /// </summary>
        private static Vector3 GetCorrectWallsIntersection(Vector3 fir_Start, Vector3 fir_End, Vector3 sec_Start, Vector3 sec_End)
        {
            float angle = Vector3.Angle(fir_Start - fir_End, sec_Start - sec_End) % 180;
            if ((angle < 1 && angle > -0.1) || (angle < 180.1 && angle > 179)) //если паралельно, то это особый случай
            {
                return fir_End;
            }

            if (Geometry.CheckIntersectionOfTwoSegments(fir_Start, fir_End, sec_Start, sec_End, out Vector3 inter))
            {
                return inter;
            }

            Geometry.CheckIntersectionOfTwoLines(fir_Start, fir_End, sec_Start, sec_End, out inter);
            return inter;
        }

        /// <summary>
        /// When the intersection lies at least thickness beyond fir_End, in the direction the first
        /// side runs, it is replaced by the point thickness past fir_End. The centre point then
        /// moves to the midpoint between that point and the point thickness past sec_End. Example:
        /// with thickness 0.2, an intersection 5 past fir_End becomes 0.2 past. Points behind
        /// fir_End or nearer than thickness are left as they are.
        /// </summary>
        private static void HandleInfinitePoints(ref Vector3 centerPoint, ref Vector3 intersection, 
            Vector3 fir_Start, Vector3 fir_End, Vector3 sec_Start, Vector3 sec_End, float thickness)
        {
            bool lessLimit = Vector3.Distance(intersection, fir_End) < thickness;
            bool lookedSameDirection = Vector3.Dot(intersection - fir_End, fir_End - fir_Start) > 0;
            if (!lessLimit && lookedSameDirection) //если слишком сильнео расстояние между двумя пересекающимися линиями
            {
                Vector3 offset = fir_End + (fir_End - fir_Start).normalized * thickness;
                Vector3 sndOffset = sec_End + (sec_End - sec_Start).normalized * thickness;
                centerPoint = offset + (sndOffset - offset).normalized * Vector3.Distance(offset, sndOffset) / 2;
                intersection = offset;
            }
        }
    }
}
