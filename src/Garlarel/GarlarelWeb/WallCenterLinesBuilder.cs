/*
 * Draws a wall's outline as one line strip of 0.01 width through nine of its mesh vertices, taken
 * from mesh space into world space, using the default corner material.
 */
using UnityEngine;

namespace Garlarel.GarlarelWeb
{
    public class WallCenterLinesBuilder : AbstractCenterLinesBuilder<Wall>
    {
        protected override Material Material => MaterialsContainer.DefaultCornerMaterial;

        protected override Vector3[] GetPositions(Wall data, out float startWidth, out float endWidth)
        {
            startWidth = 0.01f;
            endWidth = startWidth;
            
            var mesh = data.Mesh.mesh;
            var transform = data.Mesh.transform;
            
            // The fixed indices require at least six vertices; the strip revisits vertices 0, 1
            // and 3 so one continuous path covers all six.
            return new[]
            {
                HandlePos(mesh.vertices[0], transform), HandlePos(mesh.vertices[3], transform),
                HandlePos(mesh.vertices[5], transform), HandlePos(mesh.vertices[1], transform),
                HandlePos(mesh.vertices[1], transform), HandlePos(mesh.vertices[0], transform),
                HandlePos(mesh.vertices[2], transform), HandlePos(mesh.vertices[4], transform),
                HandlePos(mesh.vertices[3], transform)
            };
        }

        private Vector3 HandlePos(Vector3 pos, Transform t)
        {
            return t.TransformPoint(pos);
        }
    }
}
