/*
 * Holds a corner's position, the walls meeting there and their angles. Every add or remove
 * re-sorts through WallAngleSorter and reassigns both lists together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// A point where walls meet. Walls stay sorted by angle, with Angles index-parallel to them.
    /// </summary>
    public class WallCorner : IMeshContainer
    {
        public Vector3 Position;
        public List<Wall> Walls;
        public List<float> Angles;
        public MeshFilter Mesh { get; set; }

        public WallCorner(Vector3 position)
        {
            Position = position;
            Walls = new List<Wall>();
            Angles = new List<float>();
        }

        public void AddWall(Wall wall)
        {
            // Adding a wall that is already present skips the add but still re-sorts.
            if (!Walls.Contains(wall))
            {
                Walls.Add(wall);
            }
            SortWalls();
        }

        public void RemoveWall(Wall wall)
        {
            Walls.Remove(wall);
            SortWalls();
        }

        public void SortWalls()
        {
            WallAngleSorter.SortWallByAngle(this, out var walls, out var angles);
            // Both fields are assigned from the same sorter call, which keeps Angles[i] matched to
            // Walls[i].
            Walls = walls;
            Angles = angles;
        }
    }
}
