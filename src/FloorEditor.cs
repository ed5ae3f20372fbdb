/*
 * Keeps one floor's walls, canvas size labels and meshes in step. The constructor registers every
 * wall as unlocked with the ChangeBoth method, passes the corner points to its CanvasSizesManager,
 * and subscribes to size edits and window loading. A size edit moves one or both corners of a
 * wall; UpdateRoom then rebuilds the 3D walls, ground and ceiling meshes and re-centres the camera
 * rotation. The mesh factories are shared, so heights and ceiling flags are set before each build.
 */
using System;
using System.Collections.Generic;
using Garlarel;
using Garlarel.CameraScripts;
using Garlarel.RoomBuilderModule;
using Garlarel.SceneManagement.Loading;
using MeshBuilding;
using UnityEngine;

public class FloorEditor
{
    public Floor Floor;
    public CanvasSizesManager CanvasSizesManager;
    public static event Action<Surface> CeilingUpdated;

    public FloorEditor(Floor floor)
    {
        CanvasSizesManager = new CanvasSizesManager();
        Floor = floor;
        foreach (var wall in floor.Walls)
        {
            // Dictionary.Add throws on a duplicate key, so no wall may already be registered, for
            // example by a second editor for the same floor.
            WallLockedDictionary.Locks.Add(wall, false);
            WallMethodDictionary.Methods.Add(wall, WallChangeMethod.ChangeBoth);
        }

        var points = new List<Vector3>();
        foreach (var wall in Floor.Walls)
        {
            points.Add(wall.EndCorner.Position);
        }
        CanvasSizesManager.SetPoints(points, floor.Height);
        CanvasSizesManager.SizeChanged += WallSizeChanged;
        CeramicSceneLoader.WindowsLoaded += UpdateRoom;
        UpdateRoom();
        // Clears the labels drawn by the first UpdateRoom, so a new editor starts with no sizes
        // shown.
        CanvasSizesManager.Clear();
    }

    private void WallSizeChanged(object sender, HandledSizeChanged e)
    {
        // Locked walls, and walls never registered, ignore size edits.
        if (!WallLockedDictionary.Locks.ContainsKey(e.Wall) || WallLockedDictionary.Locks[e.Wall])
        {
            return;
        }
        var startCorner = e.Wall.StartCorner;
        var endCorner = e.Wall.EndCorner;
        // Left is the corner with the smaller x; when both have the same x, the end corner becomes
        // left.
        var left = startCorner.Position.x < endCorner.Position.x ? startCorner : endCorner;
        var right = startCorner == left ? endCorner : startCorner;
        var direction = (right.Position - left.Position).normalized;
        var method = WallMethodDictionary.Methods[e.Wall];

        switch (method)
        {
            case WallChangeMethod.ChangeBoth:
                // Keeps the midpoint fixed. Example: left at (0,0,0), right at (4,0,0) and new
                // size 6 give corners at x -1 and x 5.
                var center = (left.Position + right.Position) / 2;
                var newLeftPos = center - direction * (e.NewSize / 2);
                var newRightPos = center + direction * (e.NewSize / 2);

                // The resulting length equals the requested size, so requests under 0.1 are
                // dropped; UpdateRoom still runs afterwards.
                if (Vector3.Distance(newLeftPos, newRightPos) >= 0.1f)
                {
                    WallNeedAngleSetter.RestoreAngles(e.Wall, left, newLeftPos, Floor, WallLockedDictionary.Locks);
                    WallNeedAngleSetter.RestoreAngles(e.Wall, right, newRightPos, Floor, WallLockedDictionary.Locks);
                }

                break;
            case WallChangeMethod.ChangeLeft:
                var rightpos = right.Position;
                // The right corner stays put and the left corner is placed NewSize away from it
                // along the wall; ChangeRight does the same with the sides swapped.
                var newPos = right.Position - direction * e.NewSize;
                if (Vector3.Distance(rightpos, newPos) >= 0.1f)
                {
                    WallNeedAngleSetter.RestoreAngles(e.Wall, left, newPos, Floor, WallLockedDictionary.Locks);
                }
                break;
            case WallChangeMethod.ChangeRight:
                var leftpos = left.Position;
                var newPos2 = left.Position + direction * e.NewSize;
                if (Vector3.Distance(leftpos, newPos2) >= 0.1f)
                {
                    WallNeedAngleSetter.RestoreAngles(e.Wall, right, newPos2, Floor, WallLockedDictionary.Locks);
                }
                break;
        }
        UpdateRoom();
    }

    /// <summary>
    /// Walls are rebuilt before the ground, so each wall polygon is refreshed before its surface
    /// mesh is built, the same order FloorMeshBuilder.BuildRooms uses. The rotation centre is the
    /// mean of all wall midpoints, or (0, Floor.Height, 0) for a floor with no walls.
    /// </summary>
    public void UpdateRoom()
    {
        UpdateWalls();
        UpdateFloor();
        Vector3 rotationCenter = Vector3.zero;
        if (Floor.Walls.Count == 0)
        {
            rotationCenter.y = Floor.Height;
        }
        else
        {
            foreach (var wall in Floor.Walls)
            {
                rotationCenter += (wall.StartCorner.Position + wall.EndCorner.Position)/2;
            }

            rotationCenter /= Floor.Walls.Count;
        }
        RotateAroundCamera.SetRotationCenter(rotationCenter);
    }
    
    void UpdateCorners()
    {
        foreach (var corner in Floor.CornerCollection.WallCorners)
        {
            MeshFactory.Corner.UpdateMesh(corner, out var mesh);
        }
    }

    /// <summary>
    /// Surface meshes are rebuilt for the walls of every room, but ground and ceiling contours only
    /// for rooms whose ground is not clockwise.
    /// </summary>
    void UpdateFloor()
    {
        foreach (var room in Floor.Rooms)
        {
            foreach (var wall in room.Ground.Walls)
            {
                MeshFactory.Surface.UpdateMesh(wall.Surface, out var mesh);
            }

            if (!room.Ground.Clockwise)
            {
                // The shared RoomContour factory is set for the ground at offset 0, then for the
                // ceiling raised by the floor height, and it stays in the ceiling setting
                // afterwards.
                MeshFactory.RoomContour.IsCeiling = false;
                MeshFactory.RoomContour.AddHeight = 0f;
                MeshFactory.RoomContour.UpdateMesh(room.Ground, out var mesh);
                MeshFactory.RoomContour.IsCeiling = true;
                MeshFactory.RoomContour.AddHeight = Floor.Height;
                MeshFactory.RoomContour.UpdateMesh(room.Ceiling, out mesh);
                CeilingUpdated?.Invoke(room.Ceiling.Surface);

                CanvasSizesManager.UpdateRoomDisplaying(room);
            }
        }
    }

    void UpdateWalls()
    {
        // Every wall built below uses this floor's height through the shared 3D wall factory.
        MeshFactory.Wall3D.WallHeight = Floor.Height;
        foreach (var room in Floor.Rooms)
        {
            // A wall bordering two rooms appears in both contours and is processed once for each.
            foreach (var wall in room.Ground.Walls)
            {
                Garlarel.WallPolygonUpdater.UpdatePolygon(wall);
                CanvasSizesManager.UpdateWallDisplaying(wall.Source);
                MeshFactory.Wall3D.UpdateMesh(wall.Source, out var mesh);
            }
            // Runs after that room's walls have their meshes.
            room.Ground.UpdateWallHiding();
        }
    }
}
