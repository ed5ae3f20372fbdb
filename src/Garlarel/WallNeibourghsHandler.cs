/*
 * Finds the walls on either side of a given wall at a corner, using the order of the corner's
 * Walls list and the matching Angles list. The wall is found by its start and end positions. Its
 * right neighbour is the next entry and its left neighbour the previous one, both wrapping around.
 * Entries whose angle is within 0.1 of the wall's own angle are skipped, so overlapping walls are
 * passed over. With two walls, the other wall is both neighbours.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Garlarel
{
    //метод GetNeibourghs возвращает пару соседних стен для стены на вход. Стены определётся по часовой стрелке.
    public static class WallNeibourghsHandler
    {
        public static void GetNeibourghs(Wall except, WallCorner center, out Wall leftWall, out Wall rightWall)
        {
            leftWall = null;
            rightWall = null;
            if(center.Walls.Count == 0 || center.Walls.Count == 1)
            {
                leftWall = except;
                rightWall = except;
            }

            Vector3 fromStart = except.StartCorner.Position;
            Vector3 fromEnd = except.EndCorner.Position;

            List<Wall> walls = center.Walls;

            if (walls.Count == 2)
            {
                foreach (Wall wall in walls)
                {
                    if (wall.StartCorner.Position != fromStart || wall.EndCorner.Position != fromEnd)
                    {
                        leftWall = wall;
                        rightWall = wall;
                    }
                }
            }

            foreach (Wall wall in walls)
            {
                if(wall.StartCorner.Position == fromStart && wall.EndCorner.Position == fromEnd) //нашли стену
                {
                    int wallIndex = walls.IndexOf(wall);
                    int rightIndex = (wallIndex + 1) % walls.Count;
                    // When every other wall shares the angle, the search comes back to the wall
                    // itself and falls back to the plain next index. Example: angles [10, 10, 200]
                    // with the wall at index 0 give right index 2, and the left search wraps from
                    // -1 to index 2 as well.
                    while(Mathf.Abs(center.Angles[rightIndex] - center.Angles[wallIndex]) < 0.1f)
                    {
                        rightIndex = (rightIndex + 1) % walls.Count;
                        if(rightIndex == wallIndex)
                        {
                            rightIndex = (wallIndex + 1) % walls.Count;
                            break;
                        }
                    }
                    int leftIndex = wallIndex - 1;
                    if (leftIndex == -1) leftIndex = walls.Count - 1;//индексы по модулю
                    while (Mathf.Abs(center.Angles[leftIndex] - center.Angles[wallIndex]) < 0.1f)
                    {
                        leftIndex--;
                        if(leftIndex == -1) leftIndex = walls.Count - 1;
                        if (leftIndex == wallIndex)
                        {
                            leftIndex = wallIndex - 1;
                            if (leftIndex == -1) leftIndex = walls.Count - 1;
                            break;
                        }
                    }
                    leftWall = walls[leftIndex];
                    rightWall = walls[rightIndex];
                    return;
                }
            }
        }
    }
}
