/*
 * Splits walls where two of them cross, so that each crossing becomes a shared corner. HandleWalls
 * compares every pair in rawWalls. For a crossing pair it adds a corner at the intersection,
 * shortens both walls to end there, and creates a new wall from that corner to each old end. It
 * then updates the affected corners' wall lists to match. The new halves are appended to rawWalls,
 * and because both loops read Count on every pass, the halves are compared as well.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Garlarel
{
    //статический класс, разделяющий стены в случае, если где-то пересекаются
    public static class WallIntersectionHandler
    {
        public static void HandleWalls(List<Wall> rawWalls, CornerCollection cornerCollection)
        {
            for (int i = 0; i < rawWalls.Count; i++)
            {
                Wall wall = rawWalls[i];
                for (int j = 0; j < rawWalls.Count; j++)
                {
                    if (wall != rawWalls[j]) //если разные стены
                    {
                        Wall intersectedWall = rawWalls[j];
                        Vector3 thisStart = wall.StartCorner.Position;
                        Vector3 thisEnd = wall.EndCorner.Position;
                        Vector3 anotherStart = intersectedWall.StartCorner.Position;
                        Vector3 anotherEnd = intersectedWall.EndCorner.Position;

                        if (Geometry.CheckIntersectionOfTwoSegments(thisStart, thisEnd, anotherStart, anotherEnd, out Vector3 intersection))
                        { //если пересекаются
                            if (Vector3.Magnitude(thisEnd - thisStart) < 0.1f) //если стена слишком мала (нужно для корректной работы нейбргов)
                            {
                                continue;
                            }

                            WallCorner newCorner = new WallCorner(intersection);
                            cornerCollection.WallCorners.Add(newCorner);

                            // соединения непересечённых точек со новой
                            // это нужно для того, чтобы получать соседнии значения по углам
                            WallCorner thisStartCorner = cornerCollection.GetWallCornerOfPos(wall.StartCorner.Position);
                            WallCorner thisEndCorner = cornerCollection.GetWallCornerOfPos(wall.EndCorner.Position);
                            WallCorner anotherStartCorner = cornerCollection.GetWallCornerOfPos(intersectedWall.StartCorner.Position);
                            WallCorner anotherEndCorner = cornerCollection.GetWallCornerOfPos(intersectedWall.EndCorner.Position);

                            // Each end half keeps its source wall's left and right offsets, so the
                            // thickness stays the same on both sides of the split.
                            Wall thisEndHalf = new Wall(newCorner, thisEndCorner, wall.WallPoints.LeftOffset, wall.WallPoints.RightOffset, wall.Floor);
                            Wall anotherEndHalf = new Wall(newCorner, anotherEndCorner, intersectedWall.WallPoints.LeftOffset, intersectedWall.WallPoints.RightOffset, 
                                wall.Floor);

                            newCorner.AddWall(thisEndHalf); // соседство 1
                            thisEndCorner.AddWall(thisEndHalf);
                            newCorner.AddWall(anotherEndHalf); // соседство 2
                            anotherEndCorner.AddWall(anotherEndHalf);

                            // The old links are removed before EndCorner changes, because
                            // RemoveWallFromList matches by start and end positions, which would
                            // no longer match after the move.
                            RemoveWallFromList(thisStartCorner.Walls, wall); //удаление разорванных связей
                            RemoveWallFromList(thisEndCorner.Walls, wall);
                            RemoveWallFromList(anotherStartCorner.Walls, intersectedWall);
                            RemoveWallFromList(anotherEndCorner.Walls, intersectedWall);

                            // Both original walls keep their start corners and now end at the
                            // crossing, so they become the start halves.
                            wall.EndCorner = newCorner;
                            intersectedWall.EndCorner = newCorner;

                            thisStartCorner.AddWall(wall); //связь с новым углом пересечения
                            anotherStartCorner.AddWall(intersectedWall);
                            newCorner.AddWall(wall);
                            newCorner.AddWall(intersectedWall);

                            rawWalls.Add(thisEndHalf);
                            rawWalls.Add(anotherEndHalf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first wall whose start and end positions equal those of wallToRemove,
        /// matching by position rather than by reference; a wall stored with its ends swapped does
        /// not match. Returning right after Remove keeps the foreach from going on over the changed
        /// list.
        /// </summary>
        private static void RemoveWallFromList(List<Wall> walls, Wall wallToRemove)
        {
            foreach (Wall wall in walls)
            {
                if (wall.StartCorner.Position == wallToRemove.StartCorner.Position && wall.EndCorner.Position == wallToRemove.EndCorner.Position)
                {
                    walls.Remove(wall);
                    return;
                }
            }
        }
    }
}
