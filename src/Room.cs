/*
 * Room pairs a ground contour with a ceiling copied from it. RoomContour is a ring of oriented
 * walls with its own surface, a clockwise flag, and a parent/child nesting of contours. When a
 * room is made, each contour takes the loaded surface whose stored hash matches it, or keeps its
 * new surface with an empty guid, and is marked as floor or ceiling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garlarel.RoomBuilderModule.WallModifiers;
using MeshBuilding;
using Newtonsoft.Json;
using SceneBuilding.Objects;
using UnityEngine;

public  class Room
{
    public  RoomContour Ground;
    public  RoomContour Ceiling;

    public Room(RoomContour contour)
    {
        Ground = contour;
        Ground.UpdateGuid(false);
        Ceiling = Garlarel.Copier.CopyRoomContour(contour);
        Ceiling.UpdateGuid(true);
    }
    
    /// <summary>
    /// Refreshes wall polygons only; no mesh is rebuilt.
    /// </summary>
    public void UpdateInsideWalls()
    {
        foreach (var wall in Ground.Walls)
        { 
            Garlarel.WallPolygonUpdater.UpdatePolygon(wall);
        }
    }
}

public class RoomContour : Garlarel.BlackWindowHolder
{

    /// <summary>
    /// The mesh builders build a contour only when this is false.
    /// </summary>
    public bool Clockwise { get; set; }
    public List<OrientedWall> Walls;
    public Surface Surface;

    public RoomContour Parent;
    public List<RoomContour> ChildContours;
    
    public RoomContour()
    {
        Walls = new List<OrientedWall>();
        ChildContours = new List<RoomContour>();
        Surface = new Surface();
    }

    /// <summary>
    /// Only top-level contours, those with no Parent, add hiders, and a mesh object that already
    /// has one is skipped. A wall shared by two contours therefore keeps the out direction of the
    /// first contour that reached it.
    /// </summary>
    public void UpdateWallHiding()
    {
        foreach (var wall in Walls)
        {
            if (wall.Mesh.gameObject.GetComponent<WallHider>() == null)
            {
                if (Parent == null)
                {
                    var hider = wall.Mesh.gameObject.AddComponent<WallHider>();
                    hider.MR = wall.Mesh.gameObject.GetComponent<MeshRenderer>();
                    hider.WallDirection = wall.OutDirection;
                }
            }
        }
    }

    public void UpdateGuid(bool isCeiling)
    {
        // The hash is uppercased before lookup. When the converter's table has it, the whole
        // Surface is replaced by the loaded one (Item1 for ground, Item2 for ceiling); the indexer
        // throws if that guid is not in LoadedSurfaces.
        var hash = Garlarel.RoomHashGenerator.CalculateHash(this).ToUpper();
        if (SceneLoading.CeramicFloorConverter.GroundCeilingHashes != null && SceneLoading.CeramicFloorConverter.GroundCeilingHashes.ContainsKey(hash))
        {
            var tuple = SceneLoading.CeramicFloorConverter.GroundCeilingHashes[hash];
            var surfaceGuid = isCeiling ? tuple.Item2 : tuple.Item1;
            Surface = GuidDictionary.LoadedSurfaces[surfaceGuid];
        }
        else
        {
            // Otherwise the current surface stays and gets the uppercase empty Guid.
            Surface.Ids.scene_guid = Guid.Empty.ToString().ToUpper();
        }
        Surface.IsFloor = !isCeiling;
    }

    /// <summary>
    /// Compares as sets. The counts must match, and every wall here must have a match in the other
    /// contour with the same source and side, whatever the order or starting wall.
    /// </summary>
    public bool IsEqualtTo(RoomContour contour)
    {
        if (Walls.Count != contour.Walls.Count)
        {
            return false;
        }
        foreach (var wall in Walls)
        {
            var isEqualContains = false;
            foreach (var otherWall in contour.Walls)
            {
                if (wall.Source == otherWall.Source && wall.Codirectional == otherWall.Codirectional)
                {
                    isEqualContains = true;
                    break;
                }
            }

            if (!isEqualContains)
            {
                return false;
            }
        }

        return true;
    }
}
