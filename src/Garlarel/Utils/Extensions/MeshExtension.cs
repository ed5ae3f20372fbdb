/*
 * Computes an axis-aligned box around a mesh's vertices after mapping each vertex from a source
 * coordinate system into a target one. Each vertex goes through TransformPoint and then
 * InverseTransformPoint. Because the box is built in the target space, it fits the transformed
 * vertices instead of rotating the mesh's own box. CalculateGlobalBounds is the same calculation
 * with CoordinateSystem.Global as the target.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class MeshExtension
    {
        public static Bounds CalculateTransformedBounds(
            this Mesh mesh,
            CoordinateSystem sourceCoordinateSystem,
            CoordinateSystem targetCoordinateSystem)
        {
            var bounds = new Bounds();
            // A mesh without vertices yields a zero-size box at the source origin, mapped into the
            // target space.
            if (mesh.vertices == null || mesh.vertices.Length == 0)
            {
                var transformedPoint = targetCoordinateSystem.InverseTransformPoint(sourceCoordinateSystem.TransformPoint(Vector3.zero));
                bounds = new Bounds(transformedPoint, Vector3.zero);
            }
            else
            {
                var point = sourceCoordinateSystem.TransformPoint(mesh.vertices[0]);
                var pointTransformed = targetCoordinateSystem.InverseTransformPoint(point);
                // Seeding the box with the first vertex at zero size keeps the default origin out
                // of the result, which encapsulating into new Bounds() would include.
                // Encapsulating that first vertex again in the loop changes nothing.
                bounds = new Bounds(pointTransformed, Vector3.zero);
                foreach (var vertex in mesh.vertices)
                {
                    point = sourceCoordinateSystem.TransformPoint(vertex);
                    pointTransformed = targetCoordinateSystem.InverseTransformPoint(point);
                    bounds.Encapsulate(pointTransformed);
                }
            }

            return bounds;
        }

        public static Bounds CalculateGlobalBounds(
            this Mesh mesh,
            CoordinateSystem sourceCoordinateSystem)
        {
            return mesh.CalculateTransformedBounds(
                sourceCoordinateSystem,
                CoordinateSystem.Global);
        }
    }
}
