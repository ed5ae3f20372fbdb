using System.Collections.Generic;
using UnityEngine;
using System.Linq;
namespace Garlarel
{
    //контекст: программа проходится по углам, начиная с первой точки. В последующей сортировке необходим угол, идущий на против часовой
    //стрелки, а не по часовой (как себя ведёт угол по умолчанию). Этот класт большинство таких углов исправляет.
    public static class WallAngleSorter
    {
        /// <summary>
        /// Returns the walls at the corner sorted by ascending angle in the range 0 to 360, with
        /// the matching angles in a parallel list. The angle is measured from world forward and
        /// turned to run the other way round.
        /// </summary>
        public static void SortWallByAngle(WallCorner center, out List<Wall> walls, out List<float> angles)
        {
            walls = center.Walls;
            Vector3 centerPos = center.Position;

            List<(float angle, Wall wall)> angleToWallPairs = new List<(float, Wall)>();
            for (int i = 0; i < walls.Count; i++)
            {
                WallCorner farCorner = walls[i].EndCorner == center ? walls[i].StartCorner : walls[i].EndCorner;
                // Points from the far corner toward the center, so the angle is that of the
                // reversed wall direction.
                Vector3 fromFarCorner = centerPos - farCorner.Position;

                float angle = Vector3.Angle(Vector3.forward, fromFarCorner);
                // Vector3.Angle only gives 0 to 180; a positive cross y marks the other half-turn,
                // so 90 becomes 270 there.
                if (Vector3.Cross(Vector3.forward, fromFarCorner).normalized.y > 0)
                {
                    angle = 360 - angle; //это исправление, о котором выше
                }
                angleToWallPairs.Add((angle, walls[i]));
            }

            walls = new List<Wall>();
            angles = new List<float>();
            // OrderBy is stable, so walls with equal angles keep their order from center.Walls.
            angleToWallPairs = angleToWallPairs.OrderBy((ang) => { return ang.angle; }).ToList();
            foreach (var pair in angleToWallPairs)
            {
                angles.Add(pair.angle);
                walls.Add(pair.wall);
            }
        }
    }
}
