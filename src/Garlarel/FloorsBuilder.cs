/*
 * Drives wall drawing on one floor and keeps its rooms in step with its walls. StartBuilding
 * resolves intersections, builds meshes and rooms, and arms SetPoint. The first SetPoint then
 * starts a preview wall, and each later one commits a wall from the preview's start to the clicked
 * corner and begins a new preview there. UpdatePreviewWall moves the preview's free end,
 * StopBuilding removes the preview, and BuildFloor rebuilds walls, rooms and room meshes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DummiesMan;
using System;

namespace Garlarel
{
    public class FloorsBuilder
    {
        private FloorMeshBuilder _floorBuilder;
        /// <summary>
        /// Handles the next click: StartLine first, then ContinueLine for every later click. It is
        /// null while not building.
        /// </summary>
        private Func<Vector3, Vector3> _newPointHandle;
        /// <summary>
        /// Stops StartBuilding from running twice without a StopBuilding in between.
        /// </summary>
        private bool _isCurrentlyBuilding;

        public Floor CurrentFloor { get; set; }
        public Wall PreviewWall { get; private set; }
        /// <summary>
        /// The preview's free end, or null when there is no preview.
        /// </summary>
        public WallCorner LastCorner
        {
            get
            {
                if (PreviewWall != null)
                    return PreviewWall.EndCorner;
                return null;
            }
        }

        public FloorsBuilder()
        {
            _floorBuilder = new FloorMeshBuilder();
            _isCurrentlyBuilding = false;
        }

        /// <summary>
        /// Resolves the cursor through WallCornerFinder with its last argument false, moves the
        /// preview's end there and returns that point. Returns Vector3.zero when there is no
        /// preview.
        /// </summary>
        public Vector3 UpdatePreviewWall(Vector3 pos)
        {
            if (PreviewWall != null)
            {
                Vector3 cornerPosition = WallCornerFinder.HandlePosition(pos, CurrentFloor.CornerCollection, false).Position;
                PreviewWall.EndCorner.Position = cornerPosition;
                _floorBuilder.UpdatePreviewWall(PreviewWall);
                return cornerPosition;
            }
            return Vector3.zero;
        }

        public void StartBuilding()
        {
            // Needs a floor, and does nothing while building is already on.
            if (CurrentFloor == null || _isCurrentlyBuilding)
                return;
            _isCurrentlyBuilding = true;

            _newPointHandle = StartLine;
            WallIntersectionHandler.HandleWalls(CurrentFloor.Walls, CurrentFloor.CornerCollection);
            _floorBuilder.BuildWalls(CurrentFloor);
            UpdateRooms();
            _floorBuilder.BuildRooms(CurrentFloor);
        }

        public void StopBuilding()
        {
            if (PreviewWall != null && PreviewWall.Mesh != null)
                UnityEngine.Object.Destroy(PreviewWall.Mesh.gameObject);
            PreviewWall = null;
            _newPointHandle = null;
            _isCurrentlyBuilding = false;
        }
        
        /// <summary>
        /// Stopping first removes the preview before the new floor is built.
        /// </summary>
        public void ChangeFloor(Floor floor)
        {
            StopBuilding();
            CurrentFloor = floor;
            StartBuilding();
        }

        /// <summary>
        /// Call only while building. With no handler the result is null, and casting it throws
        /// InvalidOperationException.
        /// </summary>
        public Vector3 SetPoint(Vector3 pos)
        {
            Vector3? point = _newPointHandle?.Invoke(pos);
            return (Vector3)point;
        }

        /// <summary>
        /// The first click is resolved to a corner, and a preview wall is made from it to a new
        /// corner at the same position, so the preview starts with zero length.
        /// </summary>
        private Vector3 StartLine(Vector3 pos)
        {
            WallCorner newStartPoint = WallCornerFinder.HandlePosition(pos, CurrentFloor.CornerCollection, true);
            WallCorner newPreviewEndPoint = new WallCorner(newStartPoint.Position);
            PreviewWall = _floorBuilder.RecreatePreviewWall(newStartPoint, newPreviewEndPoint, PreviewWall);
            _newPointHandle = ContinueLine;
            _floorBuilder.BuildWalls(CurrentFloor);
            return newStartPoint.Position;
        }

        private Vector3 ContinueLine(Vector3 pos)
        {
            WallCorner point = WallCornerFinder.HandlePosition(pos, CurrentFloor.CornerCollection, true);

            Wall newWall = new Wall(
                PreviewWall.StartCorner,
                point,
                WallThicknessSetter.LeftThickness,
                WallThicknessSetter.RightThickness,
                CurrentFloor)
            {
                Guid = Guid.NewGuid().ToString(),
            };

            // The wall and each of its two faces get new GUIDs; the face GUIDs are upper-case.
            newWall.Front.Guid = Guid.NewGuid().ToString().ToUpper();
            newWall.Back.Guid = Guid.NewGuid().ToString().ToUpper();

            CurrentFloor.Walls.Add(newWall);
            // TryAdd leaves any existing entry for this wall unchanged. A new wall defaults to
            // unlocked with ChangeBoth.
            WallLockedDictionary.Locks.TryAdd(newWall, false);
            WallMethodDictionary.Methods.TryAdd(newWall, RoomBuilderModule.WallChangeMethod.ChangeBoth);

            // The wall just added is last in the list, so both of its corners register the new
            // wall.
            newWall.StartCorner.AddWall(CurrentFloor.Walls[CurrentFloor.Walls.Count - 1]);
            newWall.EndCorner.AddWall(CurrentFloor.Walls[CurrentFloor.Walls.Count - 1]);

            // Intersections are resolved after the wall is linked to its corners and before the
            // rebuild.
            WallIntersectionHandler.HandleWalls(CurrentFloor.Walls, CurrentFloor.CornerCollection);

            BuildFloor();

            // The next preview starts at the clicked corner, so consecutive clicks chain walls end
            // to end.
            PreviewWall = _floorBuilder.RecreatePreviewWall(point, new WallCorner(point.Position), PreviewWall);

            return point.Position;
        }

        /// <summary>
        /// Wall meshes are built first, then rooms are recomputed, and room meshes are built last
        /// so they draw the updated room list.
        /// </summary>
        public void BuildFloor()
        {
            _floorBuilder.BuildWalls(CurrentFloor);
            UpdateRooms();
            _floorBuilder.BuildRooms(CurrentFloor);
        }

        /// <summary>
        /// Regenerates every wall's floor points, then finds all contours and how they nest. Rooms
        /// whose ground matches no found contour are removed along with their meshes. Matched rooms
        /// take the new nesting, and contours that match no room become new rooms.
        /// </summary>
        public void UpdateRooms()
        {
            foreach (Wall wall in CurrentFloor.Walls)
            {
                wall.WallPoints.FloorPoints = WallPointsGenerator.GeneratePoints(wall);
            }

            List<RoomContour> allFoundRooms = ContoursFinder.Find(CurrentFloor.Walls);
            ContourChildsFinder.SetChilds(allFoundRooms);
            // Iterates over a copy because rooms are removed from the list inside the loop.
            foreach (var room in CurrentFloor.Rooms.ToArray())
            {   
                bool keepRoom = false;
                foreach (var foundRoom in allFoundRooms)
                {
                    if(foundRoom.IsEqualtTo(room.Ground))
                    {
                        keepRoom = true;
                        break;
                    }
                }
                if (!keepRoom)
                {
                    CurrentFloor.Rooms.Remove(room);
                    // The room's ground and ceiling mesh objects go with it.
                    foreach (var contour in new[] { room.Ground, room.Ceiling })
                    {
                        if (contour.Mesh != null)
                        {
                            UnityEngine.Object.Destroy(contour.Mesh.gameObject);
                        }
                    }
                }
            }

            foreach (var foundRoom in allFoundRooms)
            {
                bool found = false;
                foreach (var room in CurrentFloor.Rooms)
                {
                    if (room.Ground.IsEqualtTo(foundRoom))
                    {
                        // The existing room keeps its own ground contour object; only the parent
                        // and child links are copied from the found contour.
                        room.Ground.Parent = foundRoom.Parent;
                        room.Ground.ChildContours = foundRoom.ChildContours;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    Room currRoom = new Room(foundRoom);
                    CurrentFloor.Rooms.Add(currRoom);
                    // Inside walls are updated only for newly created rooms here.
                    currRoom.UpdateInsideWalls();
                }
            }

            
        }
    }
}
