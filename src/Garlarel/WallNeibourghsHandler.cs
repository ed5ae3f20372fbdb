using System.Collections.Generic;
using UnityEngine;
namespace Garlarel
{
    //метод GetNeibourghs возвращает пару соседних стен для стены на вход. Стены определётся по часовой стрелке.
    public static class WallNeibourghsHandler
    {
        /// <summary>
        /// Returns the walls next to "except" on each side in the angle order at center, skipping
        /// walls whose angle is within 0.1 degrees. With a single wall at the corner, both sides
        /// are "except". Walls are matched by end positions, not by reference.
        /// </summary>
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
                    int fromWell = walls.IndexOf(wall);
                    int compWall = (fromWell + 1) % walls.Count;
                    // Steps forward past walls with nearly the same angle. A full loop falls back
                    // to the next index.
                    while(Mathf.Abs(center.Angles[compWall] - center.Angles[fromWell]) < 0.1f)
                    {
                        compWall = (compWall + 1) % walls.Count;
                        if(compWall == fromWell)
                        {
                            compWall = (fromWell + 1) % walls.Count;
                            break;
                        }
                    }
                    int another = fromWell - 1;
                    if (another == -1) another = walls.Count - 1;//индексы по модулю
                    // The same skip going backward, with the index wrapped by hand at -1.
                    while (Mathf.Abs(center.Angles[another] - center.Angles[fromWell]) < 0.1f)
                    {
                        another--;
                        if(another == -1) another = walls.Count - 1;
                        if (another == fromWell)
                        {
                            another = fromWell - 1;
                            if (another == -1) another = walls.Count - 1;
                            break;
                        }
                    }
                    leftWall = walls[another];
                    rightWall = walls[compWall];
                    return;
                }
            }
        }
    }
}
