/*
 * Builds thin rectangles along the four sides of the axis-aligned bounding box of a set of
 * contours. Window edits use them as zones to tell which points lie on which edge.
 * FindBorderCoordinates finds the box corners, and CalcRect turns each side into a Rect of the
 * given thickness, centered on that side and three times its length.
 */
using System.Collections.Generic;
using Garlarel;
using UnityEngine;

namespace WindowsChanging.WindowEdit.WindowEditUtils
{
    public static class BoundBoxCalculator
    {
        public static void FindAllBoxes(List<Contour> contours,  float boxThickness,
            out Rect left, out Rect up, out Rect right, out Rect down)
        {
            FindBorderCoordinates(contours,
                out var leftDown, out var leftUp, out var rightUp, out var rightDown);
            GetSideRects(leftDown, leftUp, rightUp, rightDown, boxThickness, out left, out right);
            GetVerticalRects( leftDown, leftUp, rightUp, rightDown, boxThickness,
                out up, out down);
        }


        public static void FindBorderCoordinates(List<Contour> contours,
            out Vector2 leftDown, out Vector2 leftUp, out Vector2 rightUp, out Vector2 rightDown)
        {
            // The bounds start from the first vertex, so an empty contour list, or an empty first
            // contour, fails here.
            float minX = contours[0].Vertices[0].Position.x;
            float maxX = minX;
            float minY = contours[0].Vertices[0].Position.y;
            float maxY = minY;
            foreach (var cont in contours)
            {
                foreach (var point in cont.Vertices)
                {
                    var x = point.Position.x;
                    var y = point.Position.y;
                    
                    
                    if (x > maxX)
                        maxX = x;
                    if (x < minX)
                        minX = x;
                    if (y > maxY)
                        maxY = y;
                    if (y < minY)
                        minY = y;
                }
            }
	
            // Vertices (1,2), (4,2) and (4,5) give leftDown (1,2) and rightUp (4,5).
            leftDown = new Vector2(minX, minY);
            leftUp = new Vector2(minX, maxY);
            rightUp = new Vector2(maxX, maxY);
            rightDown = new Vector2(maxX, minY);
        }

        public static void GetSideRects(
            Vector2 leftDown, Vector2 leftUp,
            Vector2 rightUp, Vector2 rightDown,
            float boxThickness,
            out Rect left, out Rect right, 
            CoordinateSystem sourceCoord = null, CoordinateSystem shouldCoord = null)
        {
            // The corners are converted only when both systems are given; otherwise they are used
            // as passed.
            if (sourceCoord != null && shouldCoord != null)
            {
                leftDown = shouldCoord.TransformPointFromCoordSys(leftDown, sourceCoord);
                leftUp = shouldCoord.TransformPointFromCoordSys(leftUp, sourceCoord);
                rightUp = shouldCoord.TransformPointFromCoordSys(rightUp, sourceCoord);
                rightDown = shouldCoord.TransformPointFromCoordSys(rightDown, sourceCoord);
            }

            // Left and right segments run from bottom to top, so these rects are tall and thin.
            left = CalcRect(leftDown, leftUp, true, boxThickness);
            right = CalcRect(rightDown, rightUp, true, boxThickness);
        }

        public static void GetVerticalRects(
            Vector2 leftDown, Vector2 leftUp,
            Vector2 rightUp, Vector2 rightDown,
            float boxThickness,
            out Rect up, out Rect down)
        {
            up = CalcRect(leftUp, rightUp, false, boxThickness);
            down = CalcRect(leftDown, rightDown, false, boxThickness);
        }
        


        /// <summary>
        /// Rect takes a min corner, so subtracting half of each size from the midpoint centers the
        /// rect on the side. For example, side (0,0)-(0,2) with thickness 0.1 gives length 6, x
        /// from -0.05 to 0.05 and y from -2 to 4.
        /// </summary>
        private static Rect CalcRect(Vector2 fromPos, Vector2 toPos, bool vertical, float thickness)
	    {
	        var center = (toPos + fromPos) / 2;
            Vector2 size; 
	        // Tripling lets each rect reach one side length past both ends, so it also covers the
	        // corners.
	        var length = (fromPos - toPos).magnitude * 3;
	        var halfLength = length / 2;
	        var halfThickness = thickness / 2;
	        
	        if (vertical)
	        {
	            size = new Vector2(thickness, length);
	            center.y -= halfLength;
	            center.x -= halfThickness;
	        }
            else
            {
                size = new Vector2(length, thickness);
                center.x -= halfLength;
                center.y -= halfThickness;
            }

	        return new Rect(center, size);
	    }
    }
}
