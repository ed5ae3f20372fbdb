using UnityEngine;
using SceneSelection;
using Garlarel;

namespace MeshBuilding
{
    /// <summary>
    /// Mesh builder that creates corner mesh for a wall.
    /// To use, create an instance of this class and call CreateMeshFilter to create a mesh filter.
    /// </summary>
    public class CornerMeshBuilder : AbstractMeshBuilder<WallCorner>
    {
        /// <summary>
        /// Half the side of the square corner marker, so the marker spans 0.08 units across.
        /// </summary>
        private const float _cornerSize = 0.04f;
        /// <summary>
        /// Raises the marker slightly above the floor plane so it draws over the floor surface at
        /// the same height.
        /// </summary>
        private const float _groundLevel = 0.001f;

        protected override void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, WallCorner data)
        {
            //Here we need to generate corner revers to it propper normal, in such way to display correct mesh on device
            //It should be noted that we start generation from corner(0,1) and go backward, because we are looking at corner from top
            vertices = new Vector3[] { data.Position + new Vector3(+_cornerSize, _groundLevel, +_cornerSize),
                                       data.Position + new Vector3(+_cornerSize, _groundLevel, -_cornerSize),
                                       data.Position + new Vector3(-_cornerSize, _groundLevel, -_cornerSize),
                                       data.Position + new Vector3(-_cornerSize, _groundLevel, _cornerSize),             //generating points for corner
            };

            // Two triangles, 0-1-2 and 0-2-3, cover the square; their winding follows the vertex
            // order above, so reordering vertices flips the visible side.
            triangles = new int[] { 0, 1, 2, 0, 2, 3 };

            // UVs reuse the x/z offsets, so the texture spans -0.04..0.04 in both directions
            // rather than 0..1.
            uvs = new Vector2[] { new Vector2(+_cornerSize, +_cornerSize),
                                  new Vector2(+_cornerSize, -_cornerSize),
                                  new Vector2(-_cornerSize, -_cornerSize),
                                  new Vector2(-_cornerSize, +_cornerSize),
            };
        }
        public override MeshFilter CreateMeshFilter(WallCorner corner = null, Transform parent = null)
        {
            MeshFilter _meshFilter = base.CreateMeshFilter(corner, parent);
            _meshFilter.gameObject.name = "Corner";
            _meshFilter.gameObject.GetComponent<MeshRenderer>().material = MaterialsContainer.DefaultCornerMaterial;

            // The collider is 0.08 by 0.002 by 0.08, the same footprint as the mesh, making it
            // easier to hit when picking.
            _meshFilter.gameObject.AddComponent<BoxCollider>().size = new Vector3(_cornerSize, _groundLevel, _cornerSize) * 2f; // "*2" - coefficient for better picking
            _meshFilter.gameObject.AddComponent<CornerSelectable>().Corner = corner;
            // Corners go on layer 18, kept apart from walls (12) and surfaces (13), so raycasts
            // can filter by layer.
            _meshFilter.gameObject.layer = 18;
                                                                                 
            return _meshFilter;
        }
    }
}
