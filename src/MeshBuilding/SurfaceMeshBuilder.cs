using System.Linq;
using SceneSelection;
using UnityEngine;
using Material = UnityEngine.Material;
using MeshBuilding.Tools;
using Garlarel;

namespace MeshBuilding
{
    /// <summary>
    /// Mesh builder that creates surface mesh for a floor.
    /// To use, create an instance of this class and call CreateMeshFilter to create a mesh filter.
    /// If ReversedTriangles is set to true, surface`s mesh will be generated with reversed normal.
    /// </summary>
    public class SurfaceMeshBuilder : AbstractMeshBuilder<Surface>
    {
        public bool ReversedTriangles;

        public override MeshFilter CreateMeshFilter(Surface data = null, Transform parent = null)
        {
            // Requires data to be non-null; the default of null would throw here.
            GameObject surfaceGO = new GameObject("Surface " + data.Guid);

            // Surfaces go on layer 13, separate from walls (12) and corners (18).
            surfaceGO.layer = 13;

            if (parent != null)
            {
                surfaceGO.transform.SetParent(parent);
            }

            // The collider is stored on the surface so UpdateMesh can assign the new mesh to it.
            data.MeshCollider = surfaceGO.AddComponent<MeshCollider>();
            MeshFilter _meshFilter = surfaceGO.AddComponent<MeshFilter>();
            surfaceGO.AddComponent<SelectableSurface>().Surface = data;
            BuildModeToggle.OnSurfacesVisionChange += data.VisionChange;

            // Hole surfaces and invisible surfaces get no renderer, so they can still be selected
            // but are never drawn.
            if (data.Visible && data.Type != Garlarel.SceneManagement.CeramicSurfaceType.Hole)   //hide mesh of hole surfaces
            {
                Material material;
                if (data.Guid != null && GuidDictionary.SurfaceMaterials.TryGetValue(data.Guid, out material))
                {
                    surfaceGO.AddComponent<MeshRenderer>().material = material;
                }
                else
                {
                    surfaceGO.AddComponent<MeshRenderer>().material = MaterialsContainer.DefaultSurfaceMaterial;
                }
            }

            return _meshFilter;
        }
        /// <summary>
        /// Offset of vertices, based on surface`s coordinate system.
        /// </summary>
        protected override Vector3 CalculateVerticesOffset(Surface data, Vector3[] vertices)
        {
            // Vertices are placed relative to the origin of the surface's coordinate system.
            return data.CoordinateSystem.TransformPoint(Vector3.zero);
        }

        protected override void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, Surface data)
        {
            SurfaceWithHoles.Get(data).GetMeshData(out triangles, out vertices, out uvs);
            //Recalculate vertices inside surface`s coordinate system
            for (int i = 0; i < vertices.Length; i++)
            {
                // Polygon points are local to the surface, so they are turned into world positions
                // here.
                vertices[i] = data.CoordinateSystem.TransformPoint(vertices[i]);
            }

            if (ReversedTriangles)
            {
                // Reversing the whole index array reverses each triangle's winding, which flips
                // the face normal.
                triangles = triangles.Reverse().ToArray();
            }
        }

        public override void UpdateMesh(Surface data, out Mesh mesh)
        {
            base.UpdateMesh(data, out mesh);

            // The collider is updated after the base update so picking matches the new shape.
            data.MeshCollider.sharedMesh = mesh;

            // In plan view only floor surfaces stay active; walls and ceilings are hidden after
            // each rebuild.
            if (BuildModeToggle.PlanViewMode && !data.IsFloor)
            {
                data.Mesh.gameObject.SetActive(false);
            }
        }
    }
}
