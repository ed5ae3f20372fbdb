/*
 * Extrudes a wall's six cached floor points along the loaded building's plane normal by WallHeight
 * into a closed solid. Vertices 0–5 are the floor points and 6–11 their raised copies, so index
 * k+6 is the top of point k, and fixed triangle lists stitch the two layers together. The floor
 * points must already be in WallPoints.FloorPoints. UpdateMesh also refreshes the wall's collider,
 * and the vertex offset is the midpoint of the front and back coordinate-system origins.
 */
using System.Collections.Generic;
using UnityEngine;
using Material = UnityEngine.Material;
using Garlarel;

namespace MeshBuilding
{
    /// <summary>
    /// Mesh builder that creates mesh for a wall.
    /// To use, create an instance of this class and call CreateMeshFilter to create a mesh filter.
    /// Mesh has faces: front, back and top
    /// </summary>
    public class WallMeshBuilder3D : AbstractMeshBuilder<Wall>
    {
        /// <summary>
        /// With the default of 0 the top layer coincides with the floor layer.
        /// </summary>
        public float WallHeight;

        public override MeshFilter CreateMeshFilter(Wall data = null, Transform parent = null)
        {
            MeshFilter _meshFilter = base.CreateMeshFilter(data, parent);
            
            MeshRenderer _meshRenderer = _meshFilter.GetComponent<MeshRenderer>();

            // Back wins over Front; with neither set, the renderer keeps the material the base
            // builder gave it.
            if (data.Back.Material != null)
            {
                _meshRenderer.material = data.Back.Material;
                return _meshFilter;
            }
            if (data.Front.Material != null)
            {
                _meshRenderer.material = data.Front.Material;
            }
            return _meshFilter;
        }

        public override void UpdateMesh(Wall data, out Mesh mesh)
        {
            base.UpdateMesh(data, out mesh);
            // This builder adds no collider, so data.MeshCollider must already be set.
            data.MeshCollider.sharedMesh = data.Mesh.mesh;
        }

        protected override Vector3 CalculateVerticesOffset(Wall data, Vector3[] vertices)
        {
            // Example: origins at (0,0,0) and (0,0,0.2) give an offset of (0,0,0.1).
            Vector3 pos1 = data.Front.CoordinateSystem.TransformPoint(Vector3.zero);
            Vector3 pos2 = data.Back.CoordinateSystem.TransformPoint(Vector3.zero);

            return (pos1 + pos2) / 2;
        }

        protected override void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, Wall data)
        {
            Vector3[] pointsFloor = data.WallPoints.FloorPoints;
            Vector3 buildingZ = SceneLoader.LoadedBuilding.Plane.normal;
            Vector3[] pointsWall = new Vector3[6];

            // Needs at least six floor points; index k+6 in the vertex list is the raised copy of
            // point k.
            for (int i = 0; i < 6; i++)     //compensate height of wall and add to it plane normal
            {
                pointsWall[i] = pointsFloor[i] + buildingZ * WallHeight;
            }

            List<int> tempTriangles = new List<int>();
            List<Vector3> tempVertices = new List<Vector3>();

            tempVertices.AddRange(pointsFloor);
            tempVertices.AddRange(pointsWall);

            // Each side face pairs two bottom indices with their tops (k and k+6).
            tempTriangles.AddRange(new int[] { 6, 1, 0, 1, 6, 7 }); //roof triangles
            tempTriangles.AddRange(new int[] { 2, 8, 0, 0, 8, 6 }); //back walls
            tempTriangles.AddRange(new int[] { 3, 10, 4, 3, 9, 10 }); //front walls surfaces
            tempTriangles.AddRange(new int[] { 3, 5, 9, 5, 11, 9 });
            // These are the 2D footprint triangles with reversed winding, so the bottom faces the
            // other way.
            tempTriangles.AddRange(new int[] { 0, 4, 2, 1, 4, 0, 5, 4, 1, 4, 5, 3 });
            // These are the 2D footprint triangles raised by 6 and keeping their winding, forming
            // the top cap.
            tempTriangles.AddRange(new int[] { 8, 10, 6, 6, 10, 7, 7, 10, 11, 9, 11, 10 });

            vertices = tempVertices.ToArray();
            triangles = tempTriangles.ToArray();
            
            uvs = new Vector2[vertices.Length];

            for (int i = 0; i < vertices.Length; i++)
            {
                // Planar x/y UVs, the same projection the 2D builder uses.
                uvs[i].x = vertices[i].x;
                uvs[i].y = vertices[i].y;
            }
        }

        /// <summary>
        /// Only offsets the new indices by the current vertex count and adds no vertices. Callers
        /// must add the matching vertices afterwards, as AddSurface does.
        /// </summary>
        private void AddInList(ref List<Vector3> vertices, ref List<int> triangles, int[] newTriangles)
        {
            int prevCount = vertices.Count;
            foreach (int i in newTriangles)
            {
                triangles.Add(i + prevCount);
            }
        }

        private void AddSurface(ref List<Vector3> tempVertices, ref List<int> tempTriangles, Surface surface)
        {
            // Only surfaces without a GUID are appended; the others add nothing.
            if (surface.Guid == null)
            {
                int[] triangles;
                Vector3[] vertices;
                Vector2[] uvs;
                surface.Polygon.GetMeshData(out triangles, out vertices, out uvs);

                AddInList(ref tempVertices, ref tempTriangles, triangles);

                foreach (Vector3 vertex in vertices)
                {
                    CoordinateSystem coordinateSystem = surface.CoordinateSystem;
                    tempVertices.Add(coordinateSystem.TransformPoint(vertex));
                }
            }
        }
    }
}
