/*
 * Refits the yellow windows of a green window after the green outline changes. The yellows are
 * taken in order of world y. Each one is stretched horizontally to the green window's extents,
 * measured in that yellow's own coordinate system. The first and last in this order may also have
 * their bottom or top edge snapped to the green extent, when that edge lay in the old green
 * window's bottom or top edge zone.
 */
using System.Collections.Generic;
using System.Linq;
using Garlarel;
using UnityEngine;
using WindowsChanging.WindowEdit.WindowEditUtils;

namespace WindowsChanging
{
    public class YellowWindowEdit : BaseWindowEdit
    {
        public static void Change(GreenWindow greenWindow, ITransformedContour oldGreenWindow)
        {
            int yellowCount = greenWindow.YellowWindowCount;
            if (yellowCount == 0)
                return;
            var i = 0;
            // The array is sized by YellowWindowCount, so GetYellowWindows must not yield more
            // windows than that.
            var yellowWindows = new YellowWindow[yellowCount];
            foreach (var yellowWindow in greenWindow.GetYellowWindows())
            {
                yellowWindows[i] = yellowWindow;
                i++;
            }
            
            var greenCoord = greenWindow.CoordinateSystem;
            var greenContours = greenWindow.GetContours();
            // Sorting by world y decides which yellow counts as first and which as last below.
            var sortedWindows = yellowWindows
                .OrderBy(x=>x.transform.position.y)
                .ToArray();

            for (int yellowContInd = 0; yellowContInd < yellowCount; yellowContInd++)
            {
                var windowCoord = sortedWindows[yellowContInd].CoordinateSystem;
                // The borders are recomputed for each yellow because each has its own coordinate
                // system.
                FindBorders(greenContours, greenCoord, windowCoord,
                    out var minXborder,out var maxXborder,out var minYborder,out var maxYborder);
                var windowContours = sortedWindows[yellowContInd].GetContours();
                // Only the first contour is edited, and it is treated as four vertices, so fewer
                // than four fail here. Sorted by x, the two leftmost take the green minimum x and
                // the two rightmost the maximum, keeping their y.
                var points = windowContours[0].Vertices
                    .OrderBy(x => x.Position.x)
                    .ToArray();
                points[0].Position = new Vector2(minXborder, points[0].Position.y);
                points[1].Position = new Vector2(minXborder, points[1].Position.y);
                points[2].Position = new Vector2(maxXborder, points[2].Position.y);
                points[3].Position = new Vector2(maxXborder, points[3].Position.y);
                var isLeft = yellowContInd == 0;
                var isRight = yellowContInd == yellowCount - 1;
                if (isLeft || isRight)
                {
                    // The zones come from the old green bounds with thickness 0.1. The vertex y
                    // values are not yet changed, so the test checks where the yellow edge sat
                    // before the change.
                    BoundBoxCalculator.FindBorderCoordinates(
                        oldGreenWindow.GetContours(),
                        out var leftDown, out var leftUp, out var rightUp, out var rightDown);
                    BoundBoxCalculator.GetVerticalRects( leftDown, leftUp, rightUp, rightDown, 0.1f,
                        out var up, out var down);
                
                    // The vertices are sorted again by y: the two lowest form the bottom edge and
                    // the two highest the top edge.
                    var pointsByY = windowContours[0].Vertices
                        .OrderBy(x => x.Position.y)
                        .ToArray();
                    if (isLeft)
                    {
                        // Only the lowest vertex is tested, after conversion into the old green
                        // system. If it lies in the old bottom zone, both bottom vertices move to
                        // the green minimum y.
                        Vector2 checkVector = oldGreenWindow.CoordinateSystem.TransformPointFromCoordSys(
                            pointsByY[0].Position, windowCoord);
                        if (PointInsideRect(down, checkVector))
                        {
                            pointsByY[0].Position = new Vector2(pointsByY[0].Position.x, minYborder);
                            pointsByY[1].Position = new Vector2(pointsByY[1].Position.x, minYborder);
                        }
                    }
                    if (isRight)
                    {
                       
                        // The third-lowest vertex, which belongs to the top edge, decides whether
                        // the top edge moves to the green maximum y.
                        Vector2 checkVector = oldGreenWindow.CoordinateSystem.TransformPointFromCoordSys(
                            pointsByY[2].Position, windowCoord);
                        if (PointInsideRect(up, checkVector))
                        {
                            pointsByY[2].Position = new Vector2(pointsByY[2].Position.x, maxYborder);
                            pointsByY[3].Position = new Vector2(pointsByY[3].Position.x, maxYborder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Green vertices that map to (-1,0) and (3,2) in the yellow system give minX -1, maxX 3,
        /// minY 0 and maxY 2.
        /// </summary>
        private static void FindBorders(List<Contour> contours,
            CoordinateSystem greenCoord, CoordinateSystem yellowCoord,
            out float minX, out float maxX, out float minY, out float maxY)
        {
            var start =(Vector3)contours[0].Vertices[0].Position;
            start = yellowCoord.TransformPointFromCoordSys(start, greenCoord);
            minX = start.x;
            minY = start.y;
            maxX = minX;
            maxY = minY;
            foreach (var cont in contours)
            {
                foreach (var point in cont.Vertices)
                {
                    var posInYellowSys =
                        yellowCoord.TransformPointFromCoordSys(point.Position, greenCoord);
                    if (posInYellowSys.x < minX)
                        minX = posInYellowSys.x;
                    if (posInYellowSys.x > maxX)
                        maxX = posInYellowSys.x;
                    
                    if (posInYellowSys.y < minY)
                        minY = posInYellowSys.y;
                    if (posInYellowSys.y > maxY)
                        maxY = posInYellowSys.y;
                }
            }
        }
    }
}
