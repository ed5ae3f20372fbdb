/*
 * Builds a Unity mesh from data that a subclass supplies, and places the mesh's object at the
 * geometry's centre. UpdateMesh creates a MeshFilter object when the data has none and asks
 * GenerateNewMesh for triangles, vertices and UVs. It moves the object to the point from
 * CalculateVerticesOffset and, when there are triangles, stores the vertices relative to that
 * point so the geometry keeps its world placement.
 */
using Garlarel;
using UnityEngine;

namespace MeshBuilding
{
    public abstract class AbstractMeshBuilder<T> where T : IMeshContainer
    {
        protected abstract void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, T data);

        public virtual MeshFilter CreateMeshFilter(T data = default, Transform parent = null)
        {
            GameObject gameObject = new GameObject("CreatedMesh");
            var meshFilter = gameObject.AddComponent<MeshFilter>();
            gameObject.AddComponent<MeshRenderer>();
            if (parent != null)
            {
                gameObject.transform.SetParent(parent);
            }

            return meshFilter;
        }

        /// <summary>
        /// The default offset is the mean of all vertices; for example (0,0,0), (2,0,0), (2,2,0)
        /// and (0,2,0) give (1,1,0).
        /// </summary>
        protected virtual Vector3 CalculateVerticesOffset(T data, Vector3[] vertices)
        {
            var avgPos = Vector3.zero;
            foreach (var vertex in vertices)
            {
                avgPos += vertex;
            }

            avgPos /= vertices.Length;
            return avgPos;
        }

        public virtual void UpdateMesh(T data, out Mesh mesh)
        {
            if (data.Mesh == null)
            {
                data.Mesh = CreateMeshFilter(data);
            }

            GenerateNewMesh(out var triangles, out var vertices, out var uvs, data);
            var verticesOffset = CalculateVerticesOffset(data, vertices);
            data.Mesh.gameObject.transform.position = verticesOffset;
            // The object has already been moved when an empty result returns here, so it is
            // repositioned while its old mesh data stays untouched.
            if (triangles.Length == 0)
            {
                mesh = null;
                return;
            }

            for (var i = 0; i < vertices.Length; i++)
            {
                vertices[i] -= verticesOffset;
            }

            // Clear comes first, and vertices are set before triangles, because Unity checks
            // triangle indices against the current vertex count.
            data.Mesh.mesh.Clear();
            data.Mesh.mesh.vertices = vertices;
            data.Mesh.mesh.triangles = triangles;
            data.Mesh.mesh.uv = uvs;
            data.Mesh.mesh.RecalculateBounds();
            // Normals are recalculated before tangents, because Unity derives tangents from the
            // normals and UVs.
            data.Mesh.mesh.RecalculateNormals();
            data.Mesh.mesh.RecalculateTangents();
            mesh = data.Mesh.mesh;
        }
    }
}
