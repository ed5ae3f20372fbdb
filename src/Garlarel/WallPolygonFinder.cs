/*
 * Turns wall data into 2D polygons: one side face per FindPolygon call, and a polygon of doorway
 * outlines placed in a face's local coordinates. FindPolygon takes the right side points for the
 * front, or the left side points in reverse order for the back. It extrudes them by wallHeight
 * along the loaded building plane's normal and lets WallContoursFinder supply the frame and
 * contour. DoorwayHoleCalculate shifts each doorway's side shape so its lowest point sits at the
 * given wall minimum, which CalculateMinimalYOnContour can read from a face polygon.
 */
using UnityEngine;
namespace Garlarel
{
    //статический класс, который разрабатывает полигон по тому, как выглядит стена. Также создаёт полигон для дверного проёма
    //WallPoints - это точки, определяющие как выйдет полигон
    public static class WallPolygonFinder
    {
        public static void FindPolygon(Wall data, float wallHeight, out Polygon poly, out CoordinateSystem sys, bool front)
        {
            Vector3 up = SceneLoader.LoadedBuilding.Plane.normal;

            if (front)
            {
                poly = CalculateSide(data.WallPoints.RightStart, data.WallPoints.RightEnd, up, wallHeight, out sys);
            }
            else
            {
                // The left points are passed end first, so the back face's right axis runs
                // opposite to the front's.
                poly = CalculateSide(data.WallPoints.LeftEnd, data.WallPoints.LeftStart, up, wallHeight, out sys);
            }
        }

        //метод, создающий в стене дверной проём
        public static Polygon DoorwayHoleCalculate(Wall wall, float minimalYOnWallContour)
        {
            float wallLength = (wall.EndCorner.Position - wall.StartCorner.Position).magnitude;
            Polygon polygon = new Polygon();

            foreach (IDoorway doorway in wall.Doorways)
            {
                Contour contour = doorway.GetSideShape(); //очертания из дверного проёма

                Vector2 offset = new Vector2();
                // Example: on a wall 4 long, a doorway at Position 1.5 shifts its shape by 0.5 in
                // x.
                offset.x = wallLength / 2 - doorway.Position; 

                float minY = contour.Vertices[0].Position.y;
                foreach(IPointWithUV pointWithUV in contour.Vertices) //получение самой нижней контурной точки
                {
                    if(pointWithUV.Position.y < minY)
                    {
                        minY = pointWithUV.Position.y;
                    }
                }

                // Example: a lowest doorway y of -1 with a wall minimum of -1.5 gives an offset y
                // of -0.5, putting the doorway's bottom on the wall's bottom edge.
                offset.y = -minY + minimalYOnWallContour; //выравнивание по самой нижней контурной точке нашей стены, а не дверного проёма

                foreach (IPointWithUV pointWithUV in contour.Vertices)
                {
                    pointWithUV.Position = pointWithUV.Position + offset;
                }

                polygon.Contours.Add(contour);
            }

            return polygon;
        }

        //метод для нахождения самой нижней контурной точки
        public static float CalculateMinimalYOnContour(Polygon polygon)
        {
            // Only the first contour is scanned, so it needs at least one vertex; any other
            // contours are ignored.
            float minY = polygon.Contours[0].Vertices[0].Position.y;
            foreach (PointWithUV p in polygon.Contours[0].Vertices)
            {
                if (minY > p.Position.y)
                {
                    minY = p.Position.y;
                }
            }

            return minY;
        }

        private static Polygon CalculateSide(Vector3 floorStart, Vector3 floorEnd, Vector3 up, float wallHeight, out CoordinateSystem coordSys)
        {
            Vector3 wallStart = floorStart + up.normalized * wallHeight;
            Vector3 wallEnd = floorEnd + up.normalized * wallHeight;

            WallContoursFinder.CalculateOneSide(floorStart, wallStart, wallEnd, floorEnd, up, out coordSys, out Contour contour);
            Polygon polygon = new Polygon();
            polygon.Contours.Add(contour);
            return polygon;
        }

        /// <summary>
        /// Averages all doorway vertices and places that point in both face frames. It returns, in
        /// the back frame, the vector from the back point to the front point shifted by the wall
        /// thickness from the right side toward the left side.
        /// </summary>
        private static Vector2 CheckCenterOfDoorwayOffset(Wall wall, Polygon doorwayPoly, CoordinateSystem fronySys, CoordinateSystem backSys)
        {
            int counter = 0;
            Vector2 centerOfMass = Vector2.zero; //центр фигуры по формуле построения центра масс

            foreach (Contour contour in doorwayPoly.Contours)
            {
                foreach (IPointWithUV p in contour.Vertices)
                {
                    counter++;

                    centerOfMass += p.Position;
                }
            }
            centerOfMass /= counter;
            Vector3 wallCenterPosInFront = fronySys.TransformPoint(centerOfMass);
            Vector3 wallCenterPosInBack = backSys.TransformPoint(centerOfMass);

            float wallThickness = wall.WallPoints.LeftOffset + wall.WallPoints.RightOffset;
            Vector3 offsetOfFromCenter = (wall.WallPoints.Default_LeftEnd - wall.WallPoints.Default_RightEnd).normalized * wallThickness; //смещение
            Vector3 result = wallCenterPosInFront + offsetOfFromCenter - wallCenterPosInBack;

            return backSys.InverseTransformVector(result);
        }
    }
}
