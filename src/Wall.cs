/*
 * A wall between two corners, with front and back surfaces, doorways, its floor, and a WallPoints
 * giving the outline points on each side. Its guid keeps a slot in GuidDictionary.ObjectsWithGuid
 * pointing at it.
 */
using System;
using System.Collections.Generic;
using Garlarel;
using Garlarel.CameraScripts;
using MeshBuilding;
using UnityEngine;

public class Wall: IMeshContainer, IGuidHolder
{
    public MeshCollider MeshCollider;
    public MeshFilter Mesh { get; set; }
    private string _guid;

    /// <summary>
    /// Setting clears the old guid's slot to null, leaving the key in place. It fills the new
    /// guid's slot only if that key already exists; no key is added here.
    /// </summary>
    public string Guid
    {
        get => _guid;
        set
        {
            if (GuidDictionary.ObjectsWithGuid.ContainsKey(_guid))
            {
                GuidDictionary.ObjectsWithGuid[_guid] = null;
            }
            _guid = value;
            if (GuidDictionary.ObjectsWithGuid.ContainsKey(_guid))
            {
                GuidDictionary.ObjectsWithGuid[_guid] = this;
            }
        }
    }

    public WallCorner StartCorner { get; set; }

    public WallCorner EndCorner { get; set; }

    public WallPoints WallPoints;
    public Surface Front;
    public Surface Back;
    public Floor Floor;
    public List<IDoorway> Doorways;

    public Wall(WallCorner start, WallCorner end, float leftOffset, float rightOffset, Floor floor)
    {
            StartCorner = start;
            EndCorner = end;
            WallPoints = new WallPoints(this, leftOffset, rightOffset);
            Front = new Surface();
            Back = new Surface();
            // Placeholder until a guid is assigned.
            _guid = "not filled";
            Doorways = new List<IDoorway>();
        Floor = floor;
    }
}

/// <summary>
/// FloorPoints is not filled by the constructor and must hold at least six points before the
/// indexed getters are used. The end points are stored right at 4 and left at 5, the reverse of the
/// start points at 1 and 2.
/// </summary>
public class WallPoints
{
    public Wall Wall;
    public Vector3[] FloorPoints;
    public float LeftOffset;
    public float RightOffset;

    public Vector3 Start { get => FloorPoints[0]; }
    public Vector3 LeftStart { get => FloorPoints[1]; }
    public Vector3 RightStart { get => FloorPoints[2]; }
    public Vector3 End { get => FloorPoints[3]; }
    public Vector3 LeftEnd { get => FloorPoints[5]; }
    public Vector3 RightEnd { get => FloorPoints[4]; }
    /// <summary>
    /// The start-to-end direction turned 90 degrees about up. Example: a wall from (0,0,0) to
    /// (0,0,4) gives Right (1,0,0); with offsets 0.1 and 0.15, Default_LeftStart is (-0.1,0,0) and
    /// Default_RightStart is (0.15,0,0). A zero-length wall normalizes to zero, so all default
    /// points collapse onto the corners.
    /// </summary>
    private Vector3 Right => Quaternion.AngleAxis(90, Vector3.up) * (Default_End - Default_Start).normalized;
    public Vector3 Default_LeftStart => Default_Start - Right * LeftOffset;
    public Vector3 Default_RightStart => Default_Start + Right * RightOffset;
    public Vector3 Default_LeftEnd => Default_End - Right * LeftOffset;
    public Vector3 Default_RightEnd => Default_End + Right * RightOffset;
    public Vector3 Default_Start => Wall.StartCorner.Position;
    public Vector3 Default_End => Wall.EndCorner.Position;

    public WallPoints(Wall wall, float leftOffset, float rightOffset)
    {
        LeftOffset = leftOffset;
        RightOffset = rightOffset;
        Wall = wall;
    }
}
