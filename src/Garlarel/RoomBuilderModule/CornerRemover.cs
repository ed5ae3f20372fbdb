/*
 * Deletes a wall corner together with every wall attached to it. Each wall is detached from its
 * other corner, dropped from the floor and its mesh destroyed, and WallRemoved is raised for it.
 */
using System;

namespace Garlarel.RoomBuilderModule
{
    public static class CornerRemover
    {
        public static event Action<Wall> WallRemoved;

        public static void Remove(WallCorner wallCorner, Floor floor)
        {
            foreach (Wall wall in wallCorner.Walls)
            {
                WallCorner neighbourCorner = (wall.EndCorner == wallCorner)
                    ? wall.StartCorner
                    : wall.EndCorner;

                // Only the far corner's list is edited here, because wallCorner.Walls is being
                // enumerated; the corner itself is discarded at the end.
                neighbourCorner.Walls.Remove(wall);
                floor.Walls.Remove(wall);
                UnityEngine.Object.Destroy(wall.Mesh.gameObject);

                WallRemoved.Invoke(wall);
            }

            floor.CornerCollection.Remove(wallCorner);
            UnityEngine.Object.Destroy(wallCorner.Mesh.gameObject);
        }
    }
}
