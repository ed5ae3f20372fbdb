/*
 * Moves one corner of a floor plan, then adjusts the nearby corners so the angles stored at each
 * corner stay as they were, and undoes everything when that fails. RestoreAngles snapshots all
 * corner positions and wall lengths into static state, moves the corner, and walks outward through
 * HandleCornerChange. At each corner, CompareAngles finds walls whose freshly sorted angle differs
 * from the stored one, HandleAngles turns or slides their far corners, and those far corners are
 * handled in turn. Restore puts every snapshotted corner back when the moved wall gets too short,
 * when a corner's angles stay wrong, or when a locked wall's length changed.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Garlarel
{
    public static class WallNeedAngleSetter
    { 
        //общий класс, работающий как: если при попытки изменения углов угол становится неверным,
        // отменяет изменения. Иначе - рекурсивно вызывает HandleCornerChange для соседей угла  (углов соседних стен)

        private static List<(Vector3 lastpos, WallCorner corner)> StartPositions = new List<(Vector3 lastpos, WallCorner corner)>();
        /// <summary>
        /// Length of each floor wall at the start of the call; locked walls are held to these
        /// values.
        /// </summary>
        private static Dictionary<Wall, float> WallsLength = new Dictionary<Wall, float>();
        /// <summary>
        /// World-aligned frame reused by RotateWallOnAngle; only its centre is moved before each
        /// rotation.
        /// </summary>
        private static CoordinateSystem Rotator = new CoordinateSystem(Vector3.zero, Vector3.up, Vector3.right, Vector3.forward);

        public static void RestoreAngles(Wall changedWall, WallCorner changedCorner, Vector3 newPos, Floor floor, Dictionary<Wall, bool> wallsLocked)
        {
            // Both stores are cleared first; otherwise WallsLength.Add would throw for a wall
            // already recorded by an earlier call.
            StartPositions.Clear();
            WallsLength.Clear();
            MakeBackup(floor.CornerCollection);
            CalculateWallsLengths(floor.Walls);

            ChangeCorner(changedCorner, newPos);
            if(!NormalLength(changedWall)) //если изменяемая стена слишком маленькая
            {
                Restore();
                return;
            }
            // The walk starts at the moved corner, and the changed wall is the one left alone
            // there.
            HandleCornerChange(changedWall, changedCorner);

            if (CheckWallLengths(floor.Walls)) //если какая-то стена не соответствует значению у заблокированной стены
            {
                Restore();
            }
        }

        /// <summary>
        /// Repairs the angles at one corner, then recurses into each far corner it handled, passing
        /// the wall just adjusted so that wall is skipped there. The recursion ends at corners
        /// whose angles already match.
        /// </summary>
        private static void HandleCornerChange(Wall wall, WallCorner changed)
        {
            List<(Wall wall, float angle)> wallAngles = CompareAngles(wall, changed, out bool sourceWallAngleWrong);

            List<(WallCorner, Wall)> nextCorners = HandleAngles(wall, changed, wallAngles);

            // Angles are compared again after the moves; a failure restores the snapshot and stops
            // this branch before its far corners are visited.
            if (!CheckIfAnglesCorrect(wall, changed)) //если что-то неверно, отменяем
            {
                Restore();
                return;
            }

            foreach (var pair in nextCorners)
            {
                HandleCornerChange(pair.Item2, pair.Item1);
            }
        }

        /// <summary>
        /// Turns the far corner of a free wall around the changed corner by angle. It then slides
        /// that corner to where the turned wall's line meets the line through the neighbour's far
        /// end and the corner's old position, so the neighbour keeps its direction. Example: with
        /// the locked corner at the origin, the neighbour along z = 5, and the turned corner at
        /// (3,0,6), the corner moves to (2.5,0,5).
        /// </summary>
        private static void HandleWithNonLockedWall(Wall wall, Wall neibourgh, WallCorner lockedCorner, WallCorner moveCorner, float angle)
        {
            if (neibourgh == null)
            {
                // A free far end has no neighbor line to slide along, so it is only turned.
                RotateWallOnAngle(lockedCorner, moveCorner, angle);
                return;
            }

            Vector3 neibourghLastPos = (neibourgh.EndCorner == moveCorner ? neibourgh.StartCorner : neibourgh.EndCorner).Position;
            Vector3 moveCornerLastPos = moveCorner.Position;

            RotateWallOnAngle(lockedCorner, moveCorner, angle);

            Vector3 lockedCornerPos = lockedCorner.Position;
            Vector3 moveCornerPos = moveCorner.Position;

            if (!Geometry.CheckIntersectionOfTwoLines(neibourghLastPos, moveCornerLastPos, lockedCornerPos, moveCornerPos,
                out Vector3 intersection))
            {
                // A neighbor running straight on from the wall is parallel to it and never crossed:
                // the corner stays where the turn put it, and the neighbor is turned when that
                // corner is handled.
                return;
            }

            if (Vector3.Distance(lockedCornerPos, intersection) < 0.1) //если новая сторона заблокированной стены слишком мала
            {
                Vector3 direction = (intersection - lockedCornerPos).normalized;
                // Example: an intersection 0.04 from the locked corner is pushed out to 0.1 along
                // the same direction; the neighbour clamp below runs last and wins if both apply.
                intersection = lockedCornerPos + direction * 0.1f;
            }

            if (Vector3.Distance(neibourghLastPos, intersection) < 0.1) //если новая сторона разблокированной стены слишком мала
            {
                Vector3 direction = (intersection - neibourghLastPos).normalized;
                intersection = neibourghLastPos + direction * 0.1f;
            }

            ChangeCorner(moveCorner, intersection);
        }

        /// <summary>
        /// Used when the wall or its neighbour at the far corner is locked. It first puts the far
        /// corner back at the recorded length along the wall's current direction, then turns it by
        /// angle around the changed corner.
        /// </summary>
        private static void HandleWithLockedWall(Wall wall, WallCorner lockedCorner, WallCorner moveCorner, float angle)
        {
            Vector3 lckingSidePos = lockedCorner.Position;
            Vector3 movSidePos = moveCorner.Position;
            float distance = Vector3.Distance(movSidePos, lckingSidePos);
            float needLength = WallsLength[wall];

            if (Mathf.Abs(needLength - distance) == 0) //уже растояния равны
            {
                return;
            }

            Vector3 direction = (movSidePos - lckingSidePos).normalized;
            ChangeCorner(moveCorner, lckingSidePos + direction * needLength);
            RotateWallOnAngle(lockedCorner, moveCorner, angle);
        }

        /// <summary>
        /// Re-sorts the corner's walls by their current angles and compares each wall's new angle
        /// with the one stored at the same index of corner.Angles. Each other wall whose angle
        /// moved by 0.0001 or more is returned with new minus old, which HandleAngles uses as its
        /// rotation. A change in changingWall's own angle is reported only through the out flag.
        /// </summary>
        private static List<(Wall wall, float angle)> CompareAngles(Wall changingWall, WallCorner corner, out bool sourceWallAngleWrong)
        {
            sourceWallAngleWrong = false; //это означает, что изменяемая стена имеет неправильный угол

            WallAngleSorter.SortWallByAngle(corner, out var walls, out var angles);

            var oldWalls = corner.Walls;
            var oldAngles = corner.Angles;

            int[] compareIndexBetweenWalls = new int[oldWalls.Count];

            // compareIndexBetweenWalls - это массив, хранящий индексы из новых листов, которые имеют соответвествующие старым
            // значения
            foreach (var wall in oldWalls)
            {
                // Maps stored order to sorted order; for example, stored [A, B, C] sorted as [B,
                // C, A] gives [2, 0, 1].
                int indOfOldList = oldWalls.IndexOf(wall);
                int indOfCompareList = walls.IndexOf(wall);

                compareIndexBetweenWalls[indOfOldList] = indOfCompareList;
            }

            var wallWithNotRealAngles = new List<(Wall wall, float angle)>();
            for (int i = 0; i < oldWalls.Count; i++)
            {
                //путём сравнения углов в одинаковых позициях двух массивов получаем исправленние углов у каждой стены кроме старой
                float realAngle = angles[compareIndexBetweenWalls[i]];
                float oldAngle = oldAngles[i];
                float dif = realAngle - oldAngle;

                if (!(Mathf.Abs(dif) < 0.0001f)) //если есть неправильный угол
                {
                    if (oldWalls[i] == changingWall)
                    {
                        sourceWallAngleWrong = true; //если это изменяемая нами стена, исключение
                    }
                    else
                    {
                        wallWithNotRealAngles.Add((oldWalls[i], dif));
                    }
                }
            }

            return wallWithNotRealAngles;
        }

        /// <summary>
        /// For each wall with a changed angle, takes its corner away from changed and, as the
        /// neighbour, the first wall at that corner other than the incoming wall and itself, then
        /// picks the locked or free handling. Every handled far corner is returned with its wall
        /// for the next step, whether or not it moved.
        /// </summary>
        private static List<(WallCorner, Wall)> HandleAngles(Wall wall, WallCorner changed, List<(Wall wall, float angle)> wallAngles)
        {
            var nextCorners = new List<(WallCorner, Wall)>();
            foreach (var pair in wallAngles)
            {
                Wall p_Wall = pair.wall;
                if (pair.wall == wall)
                {
                    continue;
                }

                float angle = pair.angle;

                WallCorner moveCorner = p_Wall.EndCorner == changed ? p_Wall.StartCorner : p_Wall.EndCorner;
                Wall neibourgh = null;
                foreach (Wall wall1 in moveCorner.Walls)
                {
                    if (wall1 != wall && wall1 != p_Wall)
                    {
                        neibourgh = wall1; //получение соседа, если есть
                        break;
                    }
                }

                // A wall missing from WallLockedDictionary.Locks counts as unlocked.
                bool lockedWall = WallLockedDictionary.Locks.TryGetValue(p_Wall, out bool wallLocked) && wallLocked;
                bool nextWallLocked = false;
                if (neibourgh != null)
                {
                    nextWallLocked = WallLockedDictionary.Locks.TryGetValue(neibourgh, out bool neibourghLocked) && neibourghLocked;
                }

                // With either wall locked, the corner is not slid along the neighbour, since
                // sliding would change the locked wall's length.
                if (lockedWall || nextWallLocked)
                {
                    HandleWithLockedWall(p_Wall, changed, moveCorner, angle);
                }
                else
                {
                    HandleWithNonLockedWall(p_Wall, neibourgh, changed, moveCorner, angle);
                }

                nextCorners.Add((moveCorner, p_Wall));
            }

            return nextCorners;
        }

        private static bool CheckIfAnglesCorrect(Wall wall, WallCorner corner)
        {
            List<(Wall wall, float angle)> wallAngles = CompareAngles(wall, corner, out var sourceWallAngleWrong);
            return wallAngles.Count == 0 && !sourceWallAngleWrong;
        }

        private static void ChangeCorner(WallCorner corner, Vector3 newPos)
        {
            corner.Position = newPos;
        }

        /// <summary>
        /// Records every corner's current position so Restore can put all of them back.
        /// </summary>
        private static void MakeBackup(CornerCollection collection)
        {
            foreach (var corner in collection.WallCorners)
            {
                StartPositions.Add((corner.Position, corner));
            }
        }

        private static void Restore()
        {
            foreach (var pair in StartPositions)
            {
                pair.corner.Position = pair.lastpos;
            }
        }

        private static void CalculateWallsLengths(List<Wall> walls)
        {
            foreach (var wall in walls)
            {
                Vector3 startPos = wall.StartCorner.Position;
                Vector3 endPos = wall.EndCorner.Position;
                float length = Vector3.Distance(startPos, endPos);
                WallsLength.Add(wall, length);
            }
        }

        /// <summary>
        /// Returns true at the first locked wall whose length differs from the recorded one by more
        /// than 0.0001, and RestoreAngles then undoes the change.
        /// </summary>
        private static bool CheckWallLengths(List<Wall> walls)
        {
            foreach (var wall in walls)
            {
                if (WallLockedDictionary.Locks.TryGetValue(wall, out bool value))
                {
                    if (value)
                    {
                        Vector3 pos1 = wall.StartCorner.Position;
                        Vector3 pos2 = wall.EndCorner.Position;
                        float newLength = Vector3.Distance(pos1, pos2);

                        if (Mathf.Abs(WallsLength[wall] - newLength) > 0.0001f)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private static bool NormalLength(Wall wall)
        {
            return Vector3.Distance(wall.StartCorner.Position, wall.EndCorner.Position) > 0.1f;
        }

        /// <summary>
        /// Turns rotate by angle degrees about the world up axis through around's position, working
        /// in Rotator's frame centred there.
        /// </summary>
        private static void RotateWallOnAngle(WallCorner around, WallCorner rotate, float angle)
        {
            Vector3 rotationCenter = around.Position;
            Rotator.SetCenter(rotationCenter);

            Vector3 localPos = Rotator.InverseTransformPoint(rotate.Position);
            localPos = Quaternion.AngleAxis(angle, Vector3.up) * localPos;
            ChangeCorner(rotate, Rotator.TransformPoint(localPos));
        }
    }
}
