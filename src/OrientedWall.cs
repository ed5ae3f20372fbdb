/*
 * One side of a Wall as used by a room contour. When Codirectional, it uses the front surface and
 * the right-side points running from start to end. Otherwise it uses the back surface and the
 * left-side points running from end to start, so the points follow the opposite direction along
 * the wall.
 */
using Garlarel;
using Garlarel.SceneManagement.DTOs;
using SceneBuilding.Objects;
using UnityEngine;

public class OrientedWall: IMeshContainer
{
    public Surface Surface
    {
        get
        {
            if (!Codirectional)
            {
                return Source.Back;
            }
            return Source.Front;
        }
    }
    public WallIds Ids
    {
        get
        {
            if (!Codirectional)
            {
                return Source.Back.Ids;
            }
            return Source.Front.Ids;
        }
    }
    public Wall Source;
    public MeshFilter Mesh
    {
        get { return Source.Mesh; }
        set { Source.Mesh = value; }
    }

    public bool Codirectional;
    

    public Vector3 StartPoint
    {
        get
        {
            if (!Codirectional)
            {
                return Source.WallPoints.LeftEnd;   
            }

            return Source.WallPoints.RightStart;
        }
    }

    public Vector3 EndPoint
    {
        get
        {
            if (!Codirectional)
            {
                return Source.WallPoints.LeftStart;
            }

            return Source.WallPoints.RightEnd;
        }
    }

    /// <summary>
    /// Points across the wall toward the chosen side and is not normalized. It is built from corner
    /// positions and offsets rather than FloorPoints, so its length is LeftOffset + RightOffset;
    /// offsets of 0.1 and 0.15 give 0.25.
    /// </summary>
    public Vector3 OutDirection
    {
        get
        {
            if (!Codirectional)
            {
                return Source.WallPoints.Default_LeftEnd - Source.WallPoints.Default_RightEnd;
            }

            return Source.WallPoints.Default_RightEnd - Source.WallPoints.Default_LeftEnd;
        }
    }

    public OrientedWall(Wall source, bool codirectional)
    {
        Source = source;
        Codirectional = codirectional;
    }
}
