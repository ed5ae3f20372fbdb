/*
 * Builds a flat footprint mesh for a wall. WallPointsGenerator produces the floor points, which
 * are cached on the wall and used as vertices, with their x and y copied into the UVs, then joined
 * by four fixed triangles. CreateMeshFilter puts the object on layer 12, adds a convex
 * MeshCollider and a WallSelectable, and picks the Back material, else the Front one, else the
 * default.
 */
using UnityEngine;
using SceneSelection;
using Garlarel;

namespace MeshBuilding
{
    /// <summary>
    /// Mesh builder that creates mesh for a wall.
    /// To use, create an instance of this class and call CreateMeshFilter to create a mesh filter.
    /// Mesh has faces: front, back and top
    /// </summary>
    public class WallMeshBuilder : AbstractMeshBuilder<Wall>
    {
        protected override void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, Wall data)
        {
            // The cached points are what WallMeshBuilder3D extrudes, since it does not generate
            // them itself.
            data.WallPoints.FloorPoints = WallPointsGenerator.GeneratePoints(data);

            vertices = data.WallPoints.FloorPoints;

            uvs = new Vector2[data.WallPoints.FloorPoints.Length];

            for (int i = 0; i < data.WallPoints.FloorPoints.Length; i++)
            {
                    // UVs are a planar projection onto x/y in world units.
                    uvs[i].x = data.WallPoints.FloorPoints[i].x;
                    uvs[i].y = data.WallPoints.FloorPoints[i].y;
            }

            // The indices reach 5, so the generator is expected to return exactly six points;
            // point 4 is shared by all four triangles.
            triangles = new int[] { 2, 4, 0, 0, 4, 1, 1, 4, 5, 3, 5, 4 };
        }

        public override MeshFilter CreateMeshFilter(Wall data = null, Transform parent = null)
        {
            MeshFilter _meshFilter = base.CreateMeshFilter(data, parent);

            _meshFilter.gameObject.layer = 12;
            _meshFilter.gameObject.name = "Wall " + data.Guid;

            // This collider is the one WallMeshBuilder3D.UpdateMesh later assigns its mesh to.
            data.MeshCollider = _meshFilter.gameObject.AddComponent<MeshCollider>();
            data.MeshCollider.convex = true;
            _meshFilter.gameObject.AddComponent<WallSelectable>().Wall = data;

            MeshRenderer _meshRenderer = _meshFilter.GetComponent<MeshRenderer>();
            if(data.Back.Material != null)
            {
                _meshRenderer.material = data.Back.Material;
            }
            else if(data.Front.Material != null)
            {
                _meshRenderer.material = data.Front.Material;
            }
            else
                _meshRenderer.material = MaterialsContainer.DefaultWallMaterial;

            return _meshFilter;
        }
    }
}
