/*
 * Reads mesh data from a binary stream into one or more Unity meshes, splitting the stream into
 * chunks of at most 63000 vertices. ReadVerticesAndTriangles must run first, since it creates the
 * meshes. ReadNormals and ReadUVs then walk the same list and switch meshes at the same
 * boundaries, so each value lands on its vertex's mesh. Vertices are not shared: every three
 * consecutive vertices form their own triangle. CalculateTangents belongs after normals and UVs
 * are set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Garlarel.Utils.Extensions;

namespace Garlarel
{
    public class CeramicMultiMesh
    {
        /// <summary>
        /// A multiple of three, so every chunk holds whole triangles. It also stays below the 65535
        /// vertex limit of 16-bit index buffers.
        /// </summary>
        private const int _maxVertexCount = 63000;
        private readonly List<Mesh> _meshes;
        private readonly string _name;
        public IEnumerable<Mesh> Meshes => _meshes;
        public int MaterialIndex { get; set; }

        public static CeramicMultiMesh FromUnityMesh(Mesh mesh)
        {
            var multiMesh = new CeramicMultiMesh(mesh.name);
            multiMesh._meshes.Add(mesh);
            // Wrapped meshes get -1; meshes built by reading keep the default of 0.
            multiMesh.MaterialIndex = -1;
            return multiMesh;
        }

        public void ReadVerticesAndTriangles(BinaryReader reader, int elementCount)
        {
            var mesh = new Mesh { name = _name };
            int remainedVerticesCount = elementCount;
            Vector3[] vertices = new Vector3[Mathf.Min(elementCount, _maxVertexCount)];
            int[] indices = new int[Mathf.Min(elementCount, _maxVertexCount)];
            int ind = 0;
            // Offsets cycle 2, 0, -2, so each group of three gets its indices reversed. Vertex 0
            // goes to slot 2, vertex 1 to slot 1 and vertex 2 to slot 0, which flips the winding.
            // The cycle assumes elementCount is a multiple of three, so the offset stays inside
            // the array.
            int indicesVal = 2;
            for (int j = 0; j < elementCount; j++)
            {
                // When a chunk is full, it is stored and a new one is sized to what remains. For
                // example, 130000 vertices give chunks of 63000, 63000 and 4000. The offset cycle
                // carries over, which is correct because the chunk size divides by three.
                if (ind >= _maxVertexCount)
                {
                    remainedVerticesCount -= vertices.Length;
                    _meshes.Add(mesh);
                    mesh.vertices = vertices;
                    mesh.SetIndices(indices, MeshTopology.Triangles, 0);
                    mesh = new Mesh { name = _name };
                    vertices = new Vector3[Mathf.Min(remainedVerticesCount, _maxVertexCount)];
                    indices = new int[Mathf.Min(remainedVerticesCount, _maxVertexCount)];
                    ind = 0;
                }

                // Positions are converted from a Z-up right-handed layout as they are read.
                vertices[ind] = reader.ReadVector3(NumberType.FloatSingle, CoordinateSystemOrientation.ZUpRightHanded);
                indices[ind + indicesVal] = ind;
                indicesVal -= 2;
                if (indicesVal < -2)
                {
                    indicesVal = 2;
                }

                ind++;
            }

            // Stores the last, possibly partial, chunk. With elementCount 0, a mesh with no
            // vertices is still added.
            _meshes.Add(mesh);
            mesh.vertices = vertices;
            mesh.SetIndices(indices, MeshTopology.Triangles, 0);
        }

        public void ReadNormals(BinaryReader reader, int elementCount)
        {
            // Starts at the first mesh that ReadVerticesAndTriangles stored and advances at each
            // 63000 boundary. It therefore needs that method to have run with the same element
            // count.
            int currentMeshTermIndex = 0;
            var mesh = _meshes[currentMeshTermIndex];

            int remainedVerticesCount = elementCount;
            Vector3[] normals = new Vector3[Mathf.Min(elementCount, _maxVertexCount)];
            int ind = 0;
            for (int j = 0; j < elementCount; j++)
            {
                if (ind >= _maxVertexCount)
                {
                    remainedVerticesCount -= normals.Length;
                    mesh.normals = normals;
                    currentMeshTermIndex++;
                    mesh = _meshes[currentMeshTermIndex];
                    normals = new Vector3[Mathf.Min(remainedVerticesCount, _maxVertexCount)];
                    ind = 0;
                }

                normals[ind] = reader.ReadVector3(NumberType.FloatSingle, CoordinateSystemOrientation.ZUpRightHanded);
                // A near-zero normal cannot be normalised, so it is replaced by a short up vector
                // that is not of unit length, and a warning is logged. Every other normal is
                // normalised.
                if (normals[ind].magnitude < 0.001)
                {
                    Debug.LogWarning("Invalid normal found. Replaced to (0, 0.01, 0).");
                    normals[ind] = new Vector3(0, 0.01f, 0);
                }
                else
                {
                    normals[ind] = normals[ind].normalized;
                }

                ind++;
            }

            mesh.normals = normals;
        }

        /// <summary>
        /// Unity derives tangents from the normals and first UV channel already on each mesh, so
        /// this belongs after ReadNormals and ReadUVs.
        /// </summary>
        public void CalculateTangents()
        {
            foreach (var mesh in _meshes)
            {
                mesh.RecalculateTangents();
            }
        }

        public void ReadUVs(BinaryReader reader, int elementCount)
        {
            int currentMeshTermIndex = 0;
            var mesh = _meshes[currentMeshTermIndex];

            int remainedVerticesCount = elementCount;
            Vector2[] uvs = new Vector2[Mathf.Min(elementCount, _maxVertexCount)];
            int ind = 0;
            for (int j = 0; j < elementCount; j++)
            {
                if (ind >= _maxVertexCount)
                {
                    remainedVerticesCount -= uvs.Length;
                    mesh.SetUVs(0, uvs);
                    currentMeshTermIndex++;
                    mesh = _meshes[currentMeshTermIndex];
                    uvs = new Vector2[Mathf.Min(remainedVerticesCount, _maxVertexCount)];
                    ind = 0;
                }

                // The Vector3 that is read is stored in a Vector2, which drops its third
                // component. UVs use a Y-up left-handed orientation, unlike positions and normals.
                uvs[ind] = reader.ReadVector3(NumberType.FloatSingle, CoordinateSystemOrientation.YUpLeftHanded);
                ind++;
            }

            mesh.SetUVs(0, uvs);
        }

        public CeramicMultiMesh(string name)
        {
            _name = name;
            _meshes = new List<Mesh>();
        }
    }
}
