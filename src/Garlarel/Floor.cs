using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// One storey: its walls, corners and rooms. Height is the room height, PlaneHeight the level of
    /// the floor plane.
    /// </summary>
    public class Floor
    {
        public List<Wall> Walls;
        public List<Room> Rooms;
        public CornerCollection CornerCollection;
        public float Height;
        public float Slab;
        public Plane Plane;
        public float PlaneHeight;

        public Floor(float height = 2.75f, float slab = 0.2f)
        {
            Walls = new List<Wall>();
            Rooms = new List<Room>();
            CornerCollection = new CornerCollection();
            Height = height;
            Slab = slab;
            SetHeight(0);
        }

        /// <summary>
        /// Moves the floor plane, and the corners with it, to the given level.
        /// </summary>
        public void SetHeight(float planeHeight)
        {
            PlaneHeight = planeHeight;
            Plane = new Plane(Vector3.up, new Vector3(0, planeHeight, 0));
            foreach (var corner in CornerCollection.WallCorners)
            {
                corner.Position.y = planeHeight;
            }
        }
    }
}
