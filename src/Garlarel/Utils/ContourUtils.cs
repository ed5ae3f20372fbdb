/*
 * Builds and tests 2D contours. Rectangles and regular polygons are made as lists of PointWithUV
 * vertices with UVs. The predicates check vertex counts, right angles or equal edges against the
 * shared Epsilon tolerance. The tolerant comparison walks both vertex lists in step and can skip
 * near-duplicate vertices, ignore UVs or try cyclic rotations of the second list.
 * GetDifferentVertexCount collapses runs of repeated points for both the predicates and the
 * comparison. UpdateUVs recomputes every UV from the positions, and CreateRegular calls it once
 * all vertices are placed.
 */
using System.Collections.Generic;
using Garlarel.Utils.Extensions;
using UnityEngine;

namespace Garlarel.Utils
{
    public static class ContourUtils
    {
        public static Contour CreateRectangle(Vector2 size, Vector2 center, ContourType type,
            UVType uvType = UVType.Tile, bool clockwise = true)
        {
            // vertex1 is the min corner and vertex3 the max corner; vertex2 and vertex4 are the
            // other two corners, built from the size with x negated. For size (2,4) at the origin,
            // vertex1 is (-1,-2) and vertex3 is (1,2).
            Vector2 vertex1 = center - size / 2f;
            Vector2 vertex2 = center - size.With(x: -size.x) / 2f;
            Vector2 vertex3 = center + size / 2f;
            Vector2 vertex4 = center + size.With(x: -size.x) / 2f;
            // min is the same point as vertex1 and serves as the UV origin, so under Fill vertex1
            // gets UV (0,0) and vertex3 gets UV (1,1).
            Vector2 min = center - size / 2f;

            List<IPointWithUV> vertices = new List<IPointWithUV>
            {
                new PointWithUV(vertex1, UVUtils.CalculateUV(vertex1, uvType, min, size)),
                new PointWithUV(vertex4, UVUtils.CalculateUV(vertex4, uvType, min, size)),
                new PointWithUV(vertex3, UVUtils.CalculateUV(vertex3, uvType, min, size)),
                new PointWithUV(vertex2, UVUtils.CalculateUV(vertex2, uvType, min, size))
            };
            // The fixed order vertex1, vertex4, vertex3, vertex2 is kept when clockwise is true
            // and reversed otherwise.
            if (!clockwise)
                vertices.Reverse();

            return new Contour { Type = type, Vertices = vertices };
        }

        public static Contour CreateRegular(int vertexCount, Vector2 edge, Vector2 center, ContourType type,
            UVType uvType = UVType.Tile, bool clockwise = true)
        {
            // Four vertices give 90 degree steps. With a count of zero or less the loop never
            // runs, so the contour is empty.
            float deltaAngle = 360f / vertexCount;
            List<IPointWithUV> vertices = new List<IPointWithUV>();

            for (int index = 0; index < vertexCount; index++)
            {
                // Reversing the index reverses the winding without changing the set of points.
                // With 4 vertices, edge (1,0) and center (0,0), the order is
                // (1,0),(0,1),(-1,0),(0,-1), or the reverse when clockwise is false.
                int correctedIndex = clockwise ? index : vertexCount - 1 - index;
                PointWithUV vertex = new PointWithUV(center + (Vector2)(Quaternion.Euler(0, 0, deltaAngle * correctedIndex) * (Vector3)edge));
                vertices.Add(vertex);
            }

            Contour contour = new Contour { Type = type, Vertices = vertices };
            // UVs are assigned only after every position exists, because Fill needs the bounds of
            // the whole vertex set.
            ContourUtils.UpdateUVs(contour, uvType);
            return contour;
        }

        /// <summary>
        /// Requires exactly four vertices, or four distinct ones when skipping duplicates. Each
        /// vertex's corner between its wrapped neighbours must then be within Epsilon degrees of
        /// 90. With skipSimilarVertices, any vertex lying on a near-duplicate neighbour is left out
        /// of the angle check.
        /// </summary>
        public static bool IsRectangle(this Contour contour, bool skipSimilarVertices = false)
        {
            if ((skipSimilarVertices ? GetDifferentVertexCount(contour) : contour.Vertices.Count) != 4)
                return false;

            foreach ((int index, IPointWithUV vertex) in contour.Vertices.Enumerate())
            {
                IPointWithUV next = index < contour.Vertices.Count - 1 ? contour.Vertices[index + 1] : contour.Vertices[0];
                IPointWithUV prev = index > 0 ? contour.Vertices[index - 1] : contour.Vertices[^1];
                if ((Vector2.Distance(vertex.Position, next.Position) < Epsilon.Get() ||
                     Vector2.Distance(vertex.Position, prev.Position) < Epsilon.Get()) && skipSimilarVertices)
                    continue;
                if (Mathf.Abs(Vector2.Angle(next.Position - vertex.Position, prev.Position - vertex.Position) - 90f) > Epsilon.Get())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Every vertex must keep the first vertex's distance to the local bounds center and the
        /// first vertex's edge length to its successor. The NegativeInfinity sentinel marks that
        /// first vertex, whose values become the reference. An empty contour returns true.
        /// </summary>
        public static bool IsRegular(this Contour contour, bool skipSimilarVertices = false)
        {
            float distanceFromCenter = float.NegativeInfinity;
            float edgeLength = float.NegativeInfinity;
            Bounds bounds = contour.CalculateLocalBounds();
            foreach ((int index, IPointWithUV vertex) in contour.Vertices.Enumerate())
            {
                float currentDistanceFromCenter = Vector2.Distance(vertex.Position, bounds.center);
                IPointWithUV next = index < contour.Vertices.Count - 1 ? contour.Vertices[index + 1] : contour.Vertices[0];
                float currentEdgeLength = Vector2.Distance(vertex.Position, next.Position);

                if (distanceFromCenter == float.NegativeInfinity)
                {
                    distanceFromCenter = currentDistanceFromCenter;
                    edgeLength = currentEdgeLength;
                }
                else
                {
                    // With skipSimilarVertices, a later vertex whose edge to its successor is
                    // degenerate is skipped instead of being compared.
                    if (currentEdgeLength < Epsilon.Get() && skipSimilarVertices)
                        continue;
                    if (Mathf.Abs(currentDistanceFromCenter - distanceFromCenter) > Epsilon.Get() ||
                        Mathf.Abs(currentEdgeLength - edgeLength) > Epsilon.Get())
                        return false;
                }
            }

            return true;
        }

        public static bool EqualsWithCondition(Contour contour1, Contour contour2,
            float epsilon = 0.001f, bool skipSimilarVertices = false, bool ignoreUVs = false, bool allowShift = false)
        {
            // With zero tolerance and every option off, the check falls back to Contour.Equals.
            if (epsilon == 0f && !skipSimilarVertices && !ignoreUVs && !allowShift)
                return contour1.Equals(contour2);

            if (skipSimilarVertices && GetDifferentVertexCount(contour1) != GetDifferentVertexCount(contour2))
                return false;
            if (!skipSimilarVertices && contour1.Vertices.Count != contour2.Vertices.Count)
                return false;

            // shiftCount is the offset into contour2 currently being tried, and wasTrue marks a
            // run of matches in progress. The for header wraps index2 modulo contour2's count
            // after every pass, including passes that skip.
            int shiftCount = 0;
            bool wasTrue = false;
            IPointWithUV lastTrue1 = null, lastTrue2 = null;

            for (int index1 = 0, index2 = 0; index1 < contour1.Vertices.Count; index2 %= contour2.Vertices.Count)
            {
                IPointWithUV vertex1 = contour1.Vertices[index1];
                IPointWithUV vertex2 = contour2.Vertices[index2];

                // A vertex equal to the last matched vertex of its own contour is a repeat, so
                // only that contour's index advances.
                if (skipSimilarVertices)
                {
                    if (index1 > 0 && PointWithUVUtils.EqualsWithCondition(vertex1, lastTrue1, epsilon, ignoreUVs))
                    {
                        index1++;
                        continue;
                    }

                    if (index2 > 0 && PointWithUVUtils.EqualsWithCondition(vertex2, lastTrue2, epsilon, ignoreUVs))
                    {
                        index2++;
                        continue;
                    }
                }

                // For contour1 A,B,C and contour2 C,A,B with allowShift: A and C mismatch, so
                // index2 becomes 1 and shiftCount 1. A, B and C then match, with index2 wrapping
                // to 0 for C, and the method returns true.
                if (!PointWithUVUtils.EqualsWithCondition(vertex1, vertex2, epsilon, ignoreUVs))
                {
                    // A mismatch after partial matches restarts contour1 from its first vertex and
                    // puts contour2 back at the current offset before trying the next offset.
                    if (wasTrue)
                    {
                        index1 = 0;
                        index2 = shiftCount;
                        wasTrue = false;
                    }

                    if (allowShift)
                    {
                        // Offsets 0 to count-1 are tried; for 3 vertices that is offsets 0, 1 and
                        // 2, and the next mismatch returns false.
                        if (shiftCount >= contour2.Vertices.Count - 1)
                            return false;
                        index2++;
                        shiftCount++;
                    }
                    else
                        return false;
                }
                else
                {
                    wasTrue = true;
                    index1++;
                    index2++;
                    lastTrue1 = vertex1;
                    lastTrue2 = vertex2;
                }
            }

            return true;
        }

        /// <summary>
        /// Counts vertices that are farther than Epsilon from the vertex before them. The last
        /// vertex is not compared with the first, so (0,0),(1,0),(0,0) counts 3, while
        /// (0,0),(0,0),(1,0) counts 2.
        /// </summary>
        public static int GetDifferentVertexCount(this Contour contour)
        {
            int count = 0;
            Vector2? last = null;
            foreach (IPointWithUV vertex in contour.Vertices)
            {
                if (!last.HasValue || Vector2.Distance(last.Value, vertex.Position) > Epsilon.Get())
                    count++;
                last = vertex.Position;
            }

            return count;
        }

        /// <summary>
        /// Positions are copied into an array so UVUtils can work out Fill bounds over the whole
        /// set. The results are then written back into the existing vertex objects in the same
        /// order.
        /// </summary>
        public static void UpdateUVs(Contour contour, UVType type)
        {
            Vector2[] vertices = new Vector2[contour.Vertices.Count];
            for (int index = 0; index < vertices.Length; index++)
                vertices[index] = contour.Vertices[index].Position;
            Vector2[] uvs = UVUtils.CalculateUVs(vertices, type);
            for (int index = 0; index < uvs.Length; index++)
                contour.Vertices[index].UV = uvs[index];
        }
    }
}
