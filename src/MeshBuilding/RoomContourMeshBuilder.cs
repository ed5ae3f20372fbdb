/*
 * Builds a room's ground or ceiling mesh by delegating to an inner SurfaceMeshBuilder. UpdateMesh
 * gets the room outline from RoomPointsGenerator and subtracts each child contour from it. It
 * stores the resulting polygon and coordinate system on the room's Surface, then lets the surface
 * builder produce the mesh. CreateMeshFilter makes an empty parent GameObject whose child carries
 * the real surface mesh.
 */
using UnityEngine;
using FloorEditing;
using CameraScripts.AnimatedMonitors;
using Garlarel;
using Garlarel.Utils.Extensions;

namespace MeshBuilding
{
    /// <summary>
    /// Mesh builder that creates contour mesh for a room.
    /// To use, create an instance of this class and call CreateMeshFilter to create a mesh filter.
    /// Set IsCeiling to true if you want to create a ceiling mesh.
    /// Set AddHeight to add height to mesh (in case it is a ceiling mesh)
    /// </summary>
    public class RoomContourMeshBuilder : AbstractMeshBuilder<RoomContour>
    {
        /// <summary>
        /// Passed to GetContourOfRoom when the outer outline is computed; child contours are
        /// computed without it.
        /// </summary>
        public float AddHeight = 0;
        public bool IsCeiling
        {
            get
            {
                // IsCeiling is only the inverse of the surface builder's flag, so ground meshes
                // are built with reversed triangle order.
                return !SurfaceBuilder.ReversedTriangles;
            }
            set
            {
                SurfaceBuilder.ReversedTriangles = !value;
            }
        }
        
        private SurfaceMeshBuilder SurfaceBuilder;

        public RoomContourMeshBuilder()
        {
            SurfaceBuilder = new SurfaceMeshBuilder();
            // A new builder therefore starts in ground mode.
            SurfaceBuilder.ReversedTriangles = true;
        }

        public override void UpdateMesh(RoomContour data, out Mesh mesh)
        {
            // On first update CreateMeshFilter also creates data.Surface.Mesh and its
            // MeshCollider, which SurfaceMeshBuilder.UpdateMesh then writes to.
            if (data.Mesh == null)
            {
                data.Mesh = CreateMeshFilter(data);
            }

            CoordinateSystem coordinateSystem;
            Contour currentContour;
            RoomPointsGenerator.GetContourOfRoom(data, AddHeight, out coordinateSystem, out currentContour);

            data.Surface.Polygon = new Polygon(new[] { currentContour });
            data.Surface.CoordinateSystem = coordinateSystem;
            
            foreach (RoomContour child in data.ChildContours)
            {
                Contour childContour;
                // Each child uses the parent's coordinate system, so all polygons share one frame
                // for the boolean difference.
                RoomPointsGenerator.GetContourOfRoom(child, coordinateSystem, out childContour);

                Polygon newPolygon = new Polygon(new[] {childContour});

                // The differences are applied one child at a time, each cutting a hole out of the
                // result so far.
                data.Surface.Polygon = data.Surface.Polygon.ApplyBooleanOperation(newPolygon, BooleanOperation.Difference);
            }

            SurfaceBuilder.UpdateMesh(data.Surface, out mesh);
        }
        
        protected override void GenerateNewMesh(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, RoomContour data)
        {
                // The parent filter carries no geometry; the visible mesh lives on the child
                // surface object.
                triangles = new int[0];
                vertices = new Vector3[0];
                uvs = new Vector2[0]; 
        }
        public override MeshFilter CreateMeshFilter(RoomContour data = null, Transform parent = null)
        {
            GameObject surfaceGO = new GameObject();
            MeshFilter _meshFilter = surfaceGO.AddComponent<MeshFilter>();

            // data is dereferenced here, so it must be non-null despite its default of null.
            surfaceGO.name = (IsCeiling ? "Ceiling " : "Ground ") + data.Surface.Guid;

            if (parent != null)
            {
                surfaceGO.transform.SetParent(parent);
            }

            if (IsCeiling)
            {
                // With several ceilings, the last one created is the one left in
                // CeilingController.Ceiling.
                CeilingController.Ceiling = surfaceGO;
            }

            data.Surface.Mesh = SurfaceBuilder.CreateMeshFilter(data.Surface);
            data.Surface.Mesh.transform.SetParent(surfaceGO.transform);

            // The returned filter is the empty parent, not the surface filter.
            return _meshFilter;
        }
    }
}
