/*
 * Decides a room contour's winding and stores it in its Clockwise flag. It works on a copy of the
 * wall list, first dropping adjacent wall pairs that share a Source. It then walks the remaining
 * walls cyclically, adding the cross-product magnitude of each pair of consecutive wall directions
 * with a sign taken from the loaded building's plane normal. A zero or positive total means
 * clockwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FindingRooms
{
    /// <summary>
    /// Setter of clockwise variable to room contours
    /// </summary>
    public static class ContourClockwiseSetter
    {
        /// <summary>
        /// Sets contour`s clockwise value
        /// </summary>
        /// <param name="roomContour">The contour to set clockwise value</param>
        public static void Set(ref RoomContour roomContour)
        {
            float area = 0;

            // The copy lets pairs be removed without changing roomContour.Walls itself.
            List<OrientedWall> roomContourWalls = new List<OrientedWall>(roomContour.Walls);

            for (int i = 0; i < roomContourWalls.Count; i++)
            {
                // The modulo wraps the last wall back to the first, so the contour is treated as
                // closed.
                int j = (i + 1) % roomContourWalls.Count;
                var wall1 = roomContourWalls[i];
                var wall2 = roomContourWalls[j];

                if (wall1.Source == wall2.Source)
                {
                    // Here i is the last index and j has wrapped to 0, so the pair is the last
                    // wall and the first one. Removing index i first keeps index 0 valid for the
                    // second removal.
                    if (i + 1 >= roomContourWalls.Count)
                    {
                        roomContourWalls.RemoveAt(i);
                        if(roomContourWalls.Count > 0)
                        roomContourWalls.RemoveAt(0);
                    }
                    else
                    {
                        roomContourWalls.RemoveRange(i, 2);
                    }
                }
            }

            for (int i = 0; i < roomContourWalls.Count; i++)
            {
                int j = (i + 1) % roomContourWalls.Count;
                OrientedWall wall1 = roomContourWalls[i];
                OrientedWall wall2 = roomContourWalls[j];

                // Normalising makes each term the sine of the turn angle, independent of wall
                // length; a right-angle turn adds exactly 1.
                Vector3 vector1 = (wall1.EndPoint - wall1.StartPoint).normalized;
                Vector3 vector2 = (wall2.EndPoint - wall2.StartPoint).normalized;

                Vector3 cross = Vector3.Cross(vector1, vector2);

                float crossMagnitude = cross.magnitude;

                // Parallel or opposite walls give a zero cross product and add nothing.
                if (crossMagnitude != 0)
                {
                    Vector3 buildingZ = Garlarel.SceneLoader.LoadedBuilding.BuildingPlane.normal;
                    if (Vector3.Dot(cross, buildingZ) > 0)
                    {
                        area += crossMagnitude;
                    }
                    else
                    {
                        area -= crossMagnitude;
                    }
                }
            }

            // An empty list or a total of exactly 0 also yields true.
            roomContour.Clockwise = area < 0 ? false : true;
        }
    }
}
