/*
 * Finds closed room outlines in a set of walls. Each wall becomes two directed half-walls, and a
 * walk from a half-wall moves to a neighbour at its far corner until it comes back to where it
 * began. Find builds the half-walls, AddInRoomList starts a walk from each of them in order, and
 * the recursive GetCycle marks half-walls as used as it walks them. Each closed walk is oriented
 * clockwise and added to the result. A failed walk can release its marks so that later starts may
 * use those half-walls.
 */
using System.Collections.Generic;
namespace Garlarel
{


    public static class ContoursFinder
    {
        public static List<RoomContour> Find(List<Wall> walls)
        {
            List<RoomContour> roomContours = new List<RoomContour>();

            List<OrientedWall> orientedWalls = new List<OrientedWall>();

            foreach (var wall in walls)
            {
                // False means the half-wall runs from EndCorner to StartCorner, and true means
                // from StartCorner to EndCorner, so four walls give eight walk starts.
                orientedWalls.Add(new OrientedWall(wall, false));
                orientedWalls.Add(new OrientedWall(wall, true));
            }

            // The same list serves both as the starts to try and as the pool the next half-wall is
            // picked from.
            AddInRoomList(orientedWalls, ref roomContours, orientedWalls);

            return roomContours;
        }

        static void AddInRoomList(List<OrientedWall> walls, ref List<RoomContour> contours, List<OrientedWall> orientedWalls)
        {
            // Marks are shared by every walk in this call, so a half-wall kept by a found room or
            // by a failed walk stops any later walk that reaches it.
            List<OrientedWall> usedWalls = new List<OrientedWall>();
            foreach (var wall in walls)
            {
                RoomContour current = null;
                // Records where this walk's marks begin, so a failed walk can drop only its own
                // marks.
                int usedCount = usedWalls.Count;

                // GetCycle always creates the contour first, so current is not null in the failure
                // branch below, which reads its walls.
                if (GetCycle(wall, ref current, orientedWalls, ref usedWalls))
                {
                    FindingRooms.ContourClockwiseSetter.Set(ref current);
                    contours.Add(current);
                }
                else if (!current.Walls.Exists(w => w.Source.StartCorner.Position == w.Source.EndCorner.Position))
                {
                    // A failed walk frees the walls it marked, so a cycle it ran into can still
                    // be found from one of its own walls. One that passed a zero-length wall (a
                    // point clicked twice) keeps them marked, as that cycle bounds no room.
                    usedWalls.RemoveRange(usedCount, usedWalls.Count - usedCount);
                }
            }
        }

        private static bool GetCycle(OrientedWall wall, ref RoomContour contour, List<OrientedWall> orientedWalls, ref List<OrientedWall> usedWalls)
        {
            return GetCycle(true, wall, wall, ref contour, orientedWalls, ref usedWalls);
        }

        /// <summary>
        /// Adds the half-wall to the contour and gets the walls that meet it at its far corner. It
        /// then continues with the orientation of the first neighbour that leaves that corner.
        /// Returns true on reaching origin again, and false on reaching a used half-wall or finding
        /// no next one. Recursion depth grows with the number of walls in the contour.
        /// </summary>
        private static bool GetCycle(bool justStarted, OrientedWall wall, OrientedWall origin, ref RoomContour contour, List<OrientedWall> orientedWalls, ref List<OrientedWall> usedWalls)
        {
            if (justStarted)
                contour = new RoomContour();
            else
            {
                // Compares by reference. Reaching the starting half-wall closes the loop without
                // adding it a second time.
                if (wall == origin)
                    return true;
                // Running into a half-wall already marked, by this walk or an earlier one, ends
                // the walk as failed.
                if (usedWalls.Contains(wall))
                    return false;
            }
            // Walls are marked used as they are walked; the caller frees them if the walk fails.
            usedWalls.Add(wall);
            contour.Walls.Add(wall);

            Wall nextWall1, nextWall2;

            OrientedWall next = null;

            // A codirectional half-wall ends at EndCorner, so its neighbours are sought there; a
            // reversed one ends at StartCorner.
            if (wall.Codirectional)
            {
                WallNeibourghsHandler.GetNeibourghs(wall.Source, wall.Source.EndCorner, out nextWall1, out nextWall2);
            }
            else
            {
                WallNeibourghsHandler.GetNeibourghs(wall.Source, wall.Source.StartCorner, out nextWall1, out nextWall2);
            }

            // Only nextWall1 is followed; nextWall2 is not used in the choice.
            foreach (var posWall in orientedWalls)
            {
                if (posWall.Source == nextWall1)
                {
                    // Picks the half of nextWall1 that leaves the shared corner. For example, if
                    // the current half ends at corner C and nextWall1 runs from C to D, its
                    // codirectional half is taken; if nextWall1 runs from D to C, its reversed
                    // half is taken.
                    if (wall.Codirectional)
                    {
                        if (nextWall1.StartCorner == wall.Source.EndCorner)
                        {
                            if (posWall.Codirectional)
                            {
                                next = posWall;
                                break;
                            }
                        }
                        else
                        {
                            if (!posWall.Codirectional)
                            {
                                next = posWall;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (nextWall1.StartCorner == wall.Source.StartCorner)
                        {
                            if (posWall.Codirectional)
                            {
                                next = posWall;
                                break;
                            }
                        }
                        else
                        {
                            if (!posWall.Codirectional)
                            {
                                next = posWall;
                                break;
                            }
                        }
                    }
                }
            }

            // With no matching half-wall, the walk is a dead end and fails.
            return next != null && GetCycle(false, next, origin, ref contour, orientedWalls, ref usedWalls);
        }
    }
}
