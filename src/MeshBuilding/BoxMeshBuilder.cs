/*
 * Builds a box as a parent object, and each of its faces gets its own surface mesh rather than one
 * combined mesh. GenerateNewMesh returns empty arrays, so the base UpdateMesh only moves the box
 * object to the centre of its faces. CalculateVerticesOffset works out that centre after the faces
 * are built and parented.
 */
using Garlarel.RoomBuilderModule.Parts;
using UnityEngine;

namespace MeshBuilding
{
    public class BoxMeshBuilder : AbstractMeshBuilder<Box>
    {
        private SurfaceMeshBuilder SurfaceBuilder;

        /// <summary>
        /// One surface builder with reversed triangles is reused for every face of every box that
        /// this instance builds.
        /// </summary>
        public BoxMeshBuilder()
        {
            SurfaceBuilder = new SurfaceMeshBuilder();
            SurfaceBuilder.ReversedTriangles = true;
        }

        protected override void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs,
            Box data)
        {
            foreach (var surface in data.Surfaces)
            {
                SurfaceBuilder.UpdateMesh(surface, out var mesh);
                surface.Mesh.gameObject.transform.SetParent(data.Mesh.gameObject.transform);
            }

            triangles = new int[0];
            vertices = new Vector3[0];
            uvs = new Vector2[0];
        }

        /// <summary>
        /// This runs before the box object moves, so the shift uses the box's old position.
        /// Example: a box at the origin with faces at (1,0,0) and (3,0,0) gives (2,0,0). The faces
        /// go to (-1,0,0) and (1,0,0), and then the box moves to (2,0,0).
        /// </summary>
        protected override Vector3 CalculateVerticesOffset(Box data, Vector3[] vertices)
        {
            var avgPos = Vector3.zero;
            foreach (var surface in data.Surfaces)
            {
                avgPos += surface.Mesh.transform.position;
            }

            var result = avgPos / data.Surfaces.Count;
            foreach (var surface in data.Surfaces)
            {
                // Faces move back by the box object's shift to the centre while the box object
                // moves there, so their world positions stay the same.
                surface.Mesh.transform.position -= result - data.Mesh.transform.position;
            }

            return result;
        }

        public override MeshFilter CreateMeshFilter(Box box = null, Transform parent = null)
        {
            MeshFilter meshFilter = base.CreateMeshFilter(box);
            meshFilter.gameObject.name = "Box " + box.Guid;
            return meshFilter;
        }
    }
}
