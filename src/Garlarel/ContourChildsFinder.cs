/*
 * Builds the room nesting for a floor. Every room contour is flattened into one shared floor
 * frame, its area is measured, and its old Parent and ChildContours are cleared before any links
 * are made. Each contour then takes as Parent the smallest larger counter-clockwise contour that
 * holds all of its vertices.
 */
using System.Collections.Generic;
using FloorEditing;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Nests contours: each contour's Parent is the smallest room (counter-clockwise contour) that
    /// holds all its points, and it is one of that room's ChildContours.
    /// </summary>
    public static class ContourChildsFinder
    {
        /// <summary>
        /// Local X is world X, local Y is world -Z and local Z is up, so the flattened contours lie
        /// in the local XY plane.
        /// </summary>
        private static readonly CoordinateSystem FloorPlane = new CoordinateSystem(Vector3.zero, Vector3.back, Vector3.right, Vector3.up);

        public static void SetChilds(List<RoomContour> contours)
        {
            var flat = new List<Contour>();
            var areas = new List<float>();
            foreach (var roomContour in contours)
            {
                RoomPointsGenerator.GetContourOfRoom(roomContour, FloorPlane, out var contour);
                flat.Add(contour);
                areas.Add(contour.CalculateArea());
                roomContour.Parent = null;
                roomContour.ChildContours = new List<RoomContour>();
            }

            // Example: with areas A 20, B 6 and C 2, and C inside B inside A, C first takes A and
            // then B replaces it as smaller, so C's Parent is B in any list order.
            for (var i = 0; i < contours.Count; i++)
            {
                var parent = -1;
                for (var j = 0; j < contours.Count; j++)
                {
                    // Skips the contour itself, clockwise contours, any not strictly larger (so
                    // equal areas never nest) and any not smaller than the best found so far.
                    if (i == j || contours[j].Clockwise || areas[j] <= areas[i] || (parent >= 0 && areas[j] >= areas[parent]))
                    {
                        continue;
                    }
                    if (IsInside(flat[i], flat[j]))
                    {
                        parent = j;
                    }
                }
                if (parent >= 0)
                {
                    contours[i].Parent = contours[parent];
                    contours[parent].ChildContours.Add(contours[i]);
                }
            }
        }

        private static bool IsInside(Contour inner, Contour outer)
        {
            // An empty contour counts as not inside, so it never gets a Parent.
            if (inner.Vertices.Count == 0)
            {
                return false;
            }
            foreach (var vertex in inner.Vertices)
            {
                if (!InsideContourChecker.Check(vertex.Position, outer))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
