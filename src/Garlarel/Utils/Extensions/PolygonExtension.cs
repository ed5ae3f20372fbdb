/*
 * Computes the intersection, union or difference of two polygons with the Clipper library. Clipper
 * works on integer coordinates, so each vertex's x and y are multiplied by the FloatToIntCoef
 * setting on the way in and divided by it on the way out. Operand 1's contours are the subject and
 * operand 2's contours are the clip. When both transforms are given, operand 2's vertices are
 * first moved into operand 1's local space, so the result is in operand 1's space. The method
 * returns null when the operation is unsupported or when Execute fails.
 */
using System.Collections.Generic;
using ClipperLib;


using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class PolygonExtension
    {
        public static Polygon ApplyBooleanOperation(
            this Polygon operand1,
            Polygon operand2,
            BooleanOperation operation,
            Transform operand1Transform = null,
            Transform operand2Transform = null
        )
        {
            var clipper = new Clipper();
            foreach (var contour in operand1.Contours)
            {
                var contourPaths = new List<IntPoint>();
                foreach (var pointWithUv in contour.Vertices)
                {
                    // Only x and y are used, and FloatToIntCoef sets the precision. For example,
                    // with a coefficient of 1000, x = 1.2345 becomes the integer 1234, so detail
                    // finer than 1/1000 is lost.
                    contourPaths.Add(new IntPoint(pointWithUv.Position.x * SettingsProvider.Settings.FloatToIntCoef, pointWithUv.Position.y * SettingsProvider.Settings.FloatToIntCoef));
                }
                // The true argument adds the path as a closed contour.
                clipper.AddPath(contourPaths, PolyType.ptSubject, true);
            }
            
            foreach (var contour in operand2.Contours)
            {
                var contourPaths = new List<IntPoint>();
                foreach (var pointWithUv in contour.Vertices)
                {
                    // Both transforms must be non-null for the mapping. If either is null, operand
                    // 2's positions are used unchanged, as if both polygons shared one space.
                    var worldPoint = operand1Transform != null && operand2Transform != null
                        ? operand1Transform.InverseTransformPoint(operand2Transform.TransformPoint(pointWithUv.Position))
                        : (Vector3) pointWithUv.Position;
                    contourPaths.Add(new IntPoint(worldPoint.x * SettingsProvider.Settings.FloatToIntCoef, worldPoint.y * SettingsProvider.Settings.FloatToIntCoef));
                }
                clipper.AddPath(contourPaths, PolyType.ptClip, true);
            }

            ClipType clipType;
            switch (operation)
            {
                case BooleanOperation.Intersection:
                    clipType = ClipType.ctIntersection;
                    break;
                case BooleanOperation.Union:
                    clipType = ClipType.ctUnion;
                    break;
                case BooleanOperation.Difference:
                    clipType = ClipType.ctDifference;
                    break;
                default:
                    // The error is logged and null is returned before Execute runs, so the
                    // clipper's paths are discarded.
                    Debug.LogError($"Unsupported boolean operation {operation}.");
                    return null;
            }
            
            var solution = new List<List<IntPoint>>();
            // With even-odd fill, a region is inside when a ray from it crosses an odd number of
            // edges, so nested contours act as holes whatever their winding.
            var isExecuted = clipper.Execute(clipType, solution, PolyFillType.pftEvenOdd);
            if (isExecuted)
            {
                var contours = new List<Contour>();
                foreach (var contourPaths in solution)
                {
                    var contour = new Contour();
                    var points = new List<IPointWithUV>();
                    foreach (var path in contourPaths)
                    {
                        // Result points are built from positions alone, so the inputs' UVs are not
                        // carried over.
                        points.Add(new PointWithUV(path.X / SettingsProvider.Settings.FloatToIntCoef, path.Y / SettingsProvider.Settings.FloatToIntCoef));
                    }
                    contour.Vertices = points;
                    contours.Add(contour);
                }
                return new Polygon(contours);
            }
            // Execute returning false also yields null, so callers must check for null from both
            // failure paths.
            return null;
        }
    }
}
