/*
 * Holds a typed polygon contour as an ordered list of points with UVs, and derives its winding,
 * area and bounds from the point positions. Two contours are equal only when their points match in
 * the same order. The hash XORs the point hashes, so the same points in another order give the
 * same hash, and pairs of equal points cancel each other out.
 */
using System;
using System.Collections.Generic;
using Garlarel.Utils;
using UnityEngine;
using Vertex = ClipperLib.IntPoint;

namespace Garlarel
{
    /// <summary>
    /// Represents contour of polygon and it's UVs.
    /// </summary>
    public class Contour : IEquatable<Contour>
    {
        public ContourType Type { get; set; }

        public List<IPointWithUV> Vertices { get; set; }

        public Contour()
        {
            Vertices = new List<IPointWithUV>();
        }

        public IEnumerable<Vector3> GetVertexPositions()
        {
            foreach (var p in Vertices)
            {
                yield return p.Position;
            }
        }

        /// <summary>
        /// Determines if the Contour is clockwise.
        /// </summary>
        /// <returns>True if the vertices are ordered in a clockwise manner; otherwise, false.</returns>
        public bool IsClockwise()
        {
            float signedArea = 0;
            
            // Each vertex is paired with the one before it, and vertex 0 with the last. For
            // (0,0),(0,1),(1,1),(1,0) the terms are 0, 0, 2 and 0, and the sum of 2 means
            // clockwise.
            for (int i = 0; i < Vertices.Count; i++)
            {
                int next = (i == 0) ? Vertices.Count - 1 : i - 1;
                
                signedArea += (Vertices[i].Position.x - Vertices[next].Position.x) * (Vertices[i].Position.y + Vertices[next].Position.y);
            }
            
            // An empty or zero-area contour sums to zero and counts as not clockwise.
            return signedArea > 0.0f; // If the signed area is positive, the points are ordered clockwise
        }

        public float CalculateArea()
        {
            float area = 0;
            // Shoelace sum over each vertex and the next, wrapping to 0. The square above sums to
            // −2, which gives an area of 1; the absolute value makes winding irrelevant.
            for (int i = 0; i < Vertices.Count; i++)
            {
                int j = i < Vertices.Count - 1 ? i + 1 : 0;
                area += (Vertices[i].Position.x * Vertices[j].Position.y) -
                        (Vertices[i].Position.y * Vertices[j].Position.x);
            }
            return Mathf.Abs(area / 2);
        }
            
        public Bounds CalculateLocalBounds(float expandZ = 0)
        {
            // Positions go through CoordinateSystem.Global.LocalToGlobal and a zero-sized starting
            // box before the bounds are computed.
            var bounds = BoundsUtils.CalculateBounds(GetVertexPositions(), CoordinateSystem.Global.LocalToGlobal, new Bounds(Vector3.zero, Vector3.zero));
            // Expand grows the whole size by the amount, so the z extent gains expandZ/2 on each
            // side.
            bounds.Expand(expandZ * Vector3.forward);
            return bounds;
        }

        public override int GetHashCode()
        {
            var hash = 371638;
            foreach (var vert in Vertices)
            {
                hash ^= 188236 * vert.GetHashCode();
            }

            return hash;
        }

        public override bool Equals(object obj)
        {
            return obj is Contour other && Equals(other);
        }

        public bool Equals(Contour other)
        {
            // The counts are compared first so the index loop stays within both lists.
            if (Vertices.Count != other.Vertices.Count) return false;

            for (var i = 0; i < Vertices.Count; i++)
            {
                var p1 = Vertices[i];
                var p2 = other.Vertices[i];
                if (!p1.Equals(p2)) return false;
            }

            return true;
        }
    }
}
