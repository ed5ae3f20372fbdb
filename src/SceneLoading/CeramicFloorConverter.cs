/*
 * Converts raw floor data into Floor objects and adds them to the building in array order. Each
 * wall is converted into the scene's shifted coordinates and linked to shared corners. Wall points
 * are generated only once every wall of the floor exists. Conversion also records each room's
 * floor and ceiling guids and attaches doorways to their walls by guid. SceneLoader.SceneOffset
 * must be set before conversion.
 */
using System;
using System.Collections.Generic;
using Garlarel;
using Garlarel.SceneManagement.DTOs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SceneLoading
{
    /// <summary>
    /// Converts floor and walls from Garlarel format to Unity format.
    ///  Loads containing surfaces and windows through surface and window converters.
    /// </summary>
    public static class CeramicFloorConverter
    {
        /// <summary>
        /// Each Convert call replaces this dictionary, so after LoadFloors it holds only the last
        /// converted floor's rooms. Keys are room keys; values are the ground and ceiling guids.
        /// </summary>
        public static Dictionary<string, (string, string)> GroundCeilingHashes;

        public static void LoadFloors(CeramicFloor[] floors, ref Building building)
        {
            foreach (var floor in floors)
            {
                var unFloor = Convert(floor);
                building.AddFloor(unFloor, floor.height);
            }
        }

        public static Floor Convert(CeramicFloor floor)
        {
            var convertRes = new Floor(floor.height, floor.slab);

            foreach (CeramicWall protoWall in floor.geometry.walls)
            {
                // Shares corners between walls that meet at the same point, so walls are linked
                // through common WallCorner objects. The ends are shifted by the scene offset, as
                // the surfaces are.
                var start = WallCornerFinder.HandlePosition(protoWall.start.ToUnityVector3(
                    CoordinateSystemOrientation.ZUpRightHanded) - SceneLoader.SceneOffset, convertRes.CornerCollection, true);
                var end = WallCornerFinder.HandlePosition(protoWall.end.ToUnityVector3(
                    CoordinateSystemOrientation.ZUpRightHanded) - SceneLoader.SceneOffset, convertRes.CornerCollection, true);

                // Left offsets below 0.001, negative ones included, become 0.0012; for example
                // 0.0005 gives 0.0012, while 0.05 is kept.
                float lefthand;
                if (protoWall.leftOffset < 0.001f)
                    lefthand = 0.0012f;
                else lefthand = protoWall.leftOffset;

                // Right offsets below 0.001 become 0, so 0.0005 gives 0.
                float rightHand;
                if (protoWall.rightOffset < 0.001f)
                    rightHand = 0f;
                else
                    rightHand = protoWall.rightOffset;

                var unWall = new Wall(start, end, lefthand, rightHand, convertRes);
                // Registering the wall with both corners lets each corner list the walls that meet
                // there.
                unWall.StartCorner.AddWall(unWall);
                unWall.EndCorner.AddWall(unWall);
                unWall.Guid = protoWall.guid;

                var frontGuid = protoWall.forward.scene_guid;
                var backGuid = protoWall.backward.scene_guid;
                unWall.Front.Ids = protoWall.forward;
                unWall.Front.Guid = frontGuid;
                unWall.Back.Ids = protoWall.backward;
                unWall.Back.Guid = backGuid;

                convertRes.Walls.Add(unWall);
            }

            // This second pass ensures that every wall is built and attached to its corners before
            // any wall's points are generated.
            foreach (var wall in convertRes.Walls)
            {
                wall.WallPoints.FloorPoints = WallPointsGenerator.GeneratePoints(wall);
            }

            GroundCeilingHashes = new Dictionary<string, (string ground, string ceil)>();
            foreach (var roomPair in floor.rooms)
            {
                // Rooms that lack either guid are left out.
                if (roomPair.Value.floor_guid != null && roomPair.Value.ceiling_guid != null)
                {
                    GroundCeilingHashes.Add(roomPair.Key, (roomPair.Value.floor_guid, roomPair.Value.ceiling_guid));
                }
            }

            if (floor.doorways != null)
                Array.ForEach(floor.doorways, dw => SetDoorway(convertRes, dw));

            return convertRes;
        }

        /// <summary>
        /// Attaches the doorway to the first wall with a matching guid, then stops. A doorway that
        /// names no wall of this floor is dropped. Each doorway surface's direction is converted
        /// from Z-up right-handed coordinates into a Unity Vector4.
        /// </summary>
        private static void SetDoorway(Floor convertRes, CeramicDoorway cerDoorway)
        {
            foreach (var wall in convertRes.Walls)
            {
                if (wall.Guid == cerDoorway.wall)
                {
                    var newDoorway = new RectStraightDoorway(cerDoorway.width, cerDoorway.height, cerDoorway.position,
                        cerDoorway.guid);

                    foreach (var surface in cerDoorway.surfaces)
                    {
                        var doorwaySurface = new DoorwaySurface(surface.dir.ToUnityVector4(
                                CoordinateSystemOrientation.ZUpRightHanded),
                            surface.width, surface.height, surface.guid);
                        newDoorway.Surfaces.Add(doorwaySurface);
                    }

                    wall.Doorways.Add(newDoorway);
                    break;
                }
            }
        }
    }
}
