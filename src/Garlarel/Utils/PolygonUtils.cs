/*
 * Maps every vertex of a polygon through a CoordinateSystem, forward or inverse, into new Contour
 * and PointWithUV objects, and keeps each UV unchanged. The input polygon's contour and vertex
 * lists are not modified. InverseTransformFrom chains the two, applying source's TransformPoint
 * and then target's InverseTransformPoint.
 */
using System.Collections.Generic;

namespace Garlarel.Utils
{
    public static class PolygonUtils
    {
        public static Polygon Transform(Polygon polygon, CoordinateSystem transform)
        {
            var result = new List<Contour>();
            
            foreach (Contour contour in polygon.Contours)
            {
                var vertices = new List<IPointWithUV>();
                foreach (IPointWithUV point in contour.Vertices)
                {
                    var newPoint = new PointWithUV(transform.TransformPoint(point.Position), point.UV);
                    vertices.Add(newPoint);
                }
                // Only Vertices is set on the new contour, so other Contour properties such as
                // Type take their defaults.
                var newContour = new Contour { Vertices = vertices };
                result.Add(newContour);
            }
            
            return new Polygon(result);
        }

        public static Polygon InverseTransform(Polygon polygon, CoordinateSystem transform)
        {
            var result = new List<Contour>();

            foreach (Contour contour in polygon.Contours)
            {
                var vertices = new List<IPointWithUV>();
                foreach (IPointWithUV point in contour.Vertices)
                {
                    var newPoint = new PointWithUV(transform.InverseTransformPoint(point.Position), point.UV);
                    vertices.Add(newPoint);
                }
                var newContour = new Contour { Vertices = vertices };
                result.Add(newContour);
            }
            
            return new Polygon(result);
        }

        /// <summary>
        /// The order matters: points are first taken out of source with Transform and only then
        /// into target with InverseTransform.
        /// </summary>
        public static Polygon InverseTransformFrom(Polygon polygon, CoordinateSystem source, CoordinateSystem target)
        {
            return InverseTransform(Transform(polygon, source), target);
        }
    }
}
