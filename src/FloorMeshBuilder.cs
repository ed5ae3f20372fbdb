/*
 * Builds the flat plan-view meshes of a floor: 2D walls and corners, wall surfaces and ground
 * contours. It also builds the temporary preview wall shown while a wall is being drawn. The
 * preview wall is attached to its start corner only while the neighbouring meshes are rebuilt and
 * the event is raised, and is removed afterwards.
 */
using System;
using MeshBuilding;
using UnityEngine;

public class FloorMeshBuilder
{
    public static event Action<Wall> OnPreviewWallUpdated;
        /// <summary>
        /// Rebuilds every wall's 2D mesh first, then every corner's.
        /// </summary>
        public void BuildWalls(Garlarel.Floor floor)
    {
        foreach (var wall in floor.Walls)
        { 
            MeshFactory.Wall2D.UpdateMesh(wall, out var mesh);
        }
        foreach (var corner in floor.CornerCollection.WallCorners)
            MeshFactory.Corner.UpdateMesh(corner, out _);
    }

    /// <summary>
    /// Ceilings are not built here, and clockwise contours are skipped.
    /// </summary>
    public void BuildRooms(Garlarel.Floor floor)
    {
        foreach (var room in floor.Rooms)
        {
            if (!room.Ground.Clockwise)
            {
                foreach (var wall in room.Ground.Walls)
                {
                    Garlarel.WallPolygonUpdater.UpdatePolygon(wall);
                    MeshFactory.Surface.UpdateMesh(wall.Surface, out var mesh);
                }

                // The shared factory's IsCeiling and AddHeight are left set for the ceiling by
                // FloorEditor, so they are set for the ground before each build.
                MeshFactory.RoomContour.IsCeiling = false;
                MeshFactory.RoomContour.AddHeight = 0f;
                MeshFactory.RoomContour.UpdateMesh(room.Ground, out var groundMesh);
            }
        }
    }

    /// <summary>
    /// Destroys the old preview mesh and builds a new one.
    /// </summary>
    public Wall RecreatePreviewWall(Garlarel.WallCorner start, Garlarel.WallCorner end, Wall oldWall)
    {
        // Destroys the old mesh's GameObject. The new wall takes the current thickness settings
        // and the old wall's floor, or no floor when there was no old wall.
        if (oldWall != null && oldWall.Mesh != null)
        {
            UnityEngine.Object.Destroy(oldWall.Mesh.gameObject);
        }
        var previewWall = new Wall(start, end, Garlarel.WallThicknessSetter.LeftThickness, Garlarel.WallThicknessSetter.RightThickness, oldWall?.Floor);
        MeshFactory.Wall2D.UpdateMesh(previewWall, out _);
        previewWall.Mesh.gameObject.name = "PREVIEW";
        return previewWall;
    }

    public void UpdatePreviewWall(Wall previewWall)
    {
        // Attaching the preview to its start corner first means every wall meeting there is
        // rebuilt with it in place. Handlers of OnPreviewWallUpdated still see it attached, and it
        // is removed only afterwards.
        previewWall.StartCorner.AddWall(previewWall);
        foreach (var wall in previewWall.StartCorner.Walls)
        {
             MeshFactory.Wall2D.UpdateMesh(wall, out _);
        }
        OnPreviewWallUpdated?.Invoke(previewWall);
        previewWall.StartCorner.RemoveWall(previewWall);

    }
}
