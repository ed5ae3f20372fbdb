/*
 * Builds the local frame and flat outline of one rectangular wall face from four world corners and
 * an up vector. CalculateOneSide centres a CoordinateSystem on the mean of the four corners, takes
 * right along the bottom edge and forward as the cross product of right and up, then maps each
 * corner into that frame and stores them as a Lines contour in the order left-down, right-down,
 * right-up, left-up. CalculateCoordSys builds the same kind of frame from a floor segment and a
 * height, without a contour.
 */
using UnityEngine;
namespace Garlarel
{
    public static class WallContoursFinder
    {
        //planePos - одна из точек плоскости стены, не боковое сечение(стена идёт вперёд, и сбоку х, у), up -  вектор, выбранный
        //игроком, определящий нормаль плоскости
        public static void CalculateOneSide(Vector3 leftDown, Vector3 leftUp, Vector3 rightUp, Vector3 rightDown, Vector3 up,
            out CoordinateSystem surfaceCoord, out Contour surfaceCont)
        {
            Vector3 planePos = (leftDown + leftUp + rightUp + rightDown) / 4;
            Vector3 right = (rightDown - leftDown);
            // forward is perpendicular to both the bottom edge and up, and it is left unnormalized
            // here.
            Vector3 forward = Vector3.Cross(right, up);
            surfaceCoord = new CoordinateSystem(planePos, up, right, forward);

            //далее выставление вершин для
            //плоскости в качестве 2х мерных уже точек в локальной для плоскости системе координат
            PointWithUV leftDownPointWithUV = new PointWithUV(surfaceCoord.InverseTransformPoint(leftDown));
            PointWithUV rightDownPointWithUV = new PointWithUV(surfaceCoord.InverseTransformPoint(rightDown));
            PointWithUV rightUpPointWithUV = new PointWithUV(surfaceCoord.InverseTransformPoint(rightUp));
            PointWithUV leftUpPointWithUV = new PointWithUV(surfaceCoord.InverseTransformPoint(leftUp));

            surfaceCont = new Contour();
            surfaceCont.Type = ContourType.Lines;
            surfaceCont.Vertices.Add(leftDownPointWithUV);
            surfaceCont.Vertices.Add(rightDownPointWithUV);
            surfaceCont.Vertices.Add(rightUpPointWithUV);
            surfaceCont.Vertices.Add(leftUpPointWithUV);
        }

        public static CoordinateSystem CalculateCoordSys(Vector3 floorStart, Vector3 floorEnd, Vector3 up, float wallHeight)
        {
            // The top corners are the floor ends raised by wallHeight along normalized up, the
            // same way WallPolygonFinder builds a face, so the mean lies at half height.
            Vector3 wallStart = floorStart + up.normalized * wallHeight;
            Vector3 wallEnd = floorEnd + up.normalized * wallHeight;
            Vector3 position = (floorStart + wallStart + wallEnd + floorEnd) / 4;
            Vector3 right = (floorEnd - floorStart);
            Vector3 forward = Vector3.Cross(right, up);
            return new CoordinateSystem(position, up, right, forward);
        }
    }
}
