/*
 * A polygon made of contours whose vertices lie in a local plane at z = 0. It gives a signed area,
 * bounds in chosen coordinate systems, and triangulation through LibTessDotNet. GetMeshData
 * produces the raw arrays and Triangulate wraps them in a Mesh. Equality compares contours in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ProceduralToolkit.LibTessDotNet;
using UnityEngine;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using Newtonsoft.Json.Converters;
using Object = System.Object;

namespace Garlarel
{
    public class Polygon: IEquatable<Polygon>
    {
        /// <summary>
        /// Each contour is drawn closed: the modulo links the last vertex back to the first. Local
        /// (x, y) at z = 0 is mapped through the given matrix.
        /// </summary>
        public void DebugDraw(Color color, Matrix4x4 localToWorld, float duration = 10000, bool depthTest = false)
        {
            for (var j = 0; j < Contours.Count; j++)
            {
                var contour = Contours[j];
                for (var i = 0; i < contour.Vertices.Count; i++)
                {
                    var point = contour.Vertices[i].Position;
                    var nextPoint = contour.Vertices[(i + 1) % contour.Vertices.Count].Position;
                    Debug.DrawLine(
                        localToWorld.MultiplyPoint(new Vector3(point.x, point.y, 0)),
                        localToWorld.MultiplyPoint(new Vector3(nextPoint.x, nextPoint.y, 0)),
                        color,
                        duration,
                        depthTest);
                }
            }
        }

        /// <summary>
        /// List of contours
        /// </summary>
        public List<Contour> Contours { get;  private set;  }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show up in the polygon.
        /// </summary>
        public Polygon(List<Contour> contours)
        {
            Contours = contours;
        }

        /// <summary>
        /// Copies the arguments into a new list.
        /// </summary>
        public Polygon(params Contour[] contours)
        {
            Contours = new List<Contour>(contours);
        }

        public Polygon()
        {
            Contours = new List<Contour>();
        }

        public IEnumerable<Vector3> GetAllVertexPositions()
        {
            foreach (var contour in Contours)
            {
                foreach (var vertexPosition in contour.GetVertexPositions())
                {
                    yield return vertexPosition;
                }
            }
        }

        /// <summary>
        /// Each contour's area is added when the contour is clockwise and subtracted otherwise. A
        /// clockwise outline of 10 with a counter-clockwise contour of 2 gives 8.
        /// </summary>
        public float CalculateArea()
        {
            var area = 0f;
            
            foreach (var contour in Contours)
            {
                area += contour.CalculateArea() * (contour.IsClockwise() ? 1 : -1);
            }

            return area;
        }

        /// <summary>
        /// Uses the global system's LocalToGlobal matrix. Bounds.Expand grows the size, so expandZ
        /// 2 adds 1 on each side along z.
        /// </summary>
        public Bounds CalculateLocalBounds(float expandZ = 0)
        {
            var bounds = BoundsUtils.CalculateBounds(GetAllVertexPositions(), CoordinateSystem.Global.LocalToGlobal,
                new Bounds(Vector3.zero, Vector3.zero));
            bounds.Expand(expandZ * Vector3.forward);
            return bounds;
        }
        
        public Bounds CalculateGlobalBounds(CoordinateSystem coordinateSystem, float expandZ = 0)
        {
            var bounds = BoundsUtils.CalculateBounds(GetAllVertexPositions(), coordinateSystem.LocalToGlobal,
                new Bounds(Vector3.zero, Vector3.zero));
            bounds.Expand(expandZ * Vector3.forward);
            return bounds;
        }
        
        public Bounds CalculateTransformedBounds(CoordinateSystem sourceCoordinateSystem, CoordinateSystem targetCoordinateSystem, float expandZ = 0)
        {
            // The product applies source LocalToGlobal first and target GlobalToLocal second,
            // which maps vertices from source local space into target local space.
            var bounds = BoundsUtils.CalculateBounds(GetAllVertexPositions(), targetCoordinateSystem.GlobalToLocal * sourceCoordinateSystem.LocalToGlobal,
                new Bounds(Vector3.zero, Vector3.zero));
            bounds.Expand(expandZ * Vector3.forward);
            return bounds;
        }

        public void GetMeshData(out int[] triangles, out Vector3[] vertices, out Vector2[] uvs, bool careAboutClockWise = false) {
            Tess tess = new Tess();
            foreach (var contour in Contours) {
                List<ContourVertex> vertexes = new List<ContourVertex>();
                foreach (var vertex in contour.Vertices) {
                    vertexes.Add(new ContourVertex(new Vec3(vertex.Position.x, vertex.Position.y, 0), vertex.UV));
                }

                // When the flag is set, each contour's own winding is passed to Tess; otherwise
                // Tess is left to choose.
                if (careAboutClockWise)
                {
                    tess.AddContour(vertexes, contour.IsClockwise() ? ContourOrientation.Clockwise : ContourOrientation.CounterClockwise);
                }
                else
                {
                    tess.AddContour(vertexes);
                }
            }
            // Positive winding with polygons of 3 vertices yields triangles, so Elements holds
            // three vertex indices per triangle.
            tess.Tessellate(WindingRule.Positive, ElementType.Polygons, 3);
            
            // No tessellated vertices gives empty arrays rather than null.
            if(tess.Vertices == null)
            {
                vertices = new Vector3[0];
                uvs = new Vector2[0];
                triangles = new int[0];
                return;
            }
            vertices = new Vector3[tess.Vertices.Length];
            uvs = new Vector2[tess.Vertices.Length];
            foreach (var (i, v) in tess.Vertices.Enumerate()) {
                var flat = new Vector3(v.Position.X, v.Position.Y, v.Position.Z);
                vertices[i] = flat;
                // Vertices that carry no UV data take their x and y position as UV.
                uvs[i] = v.Data == null ? (Vector2) flat : (Vector2) v.Data;
            }

            triangles = tess.Elements;
        }
        public Mesh Triangulate() {
            int[] indices;
            Vector3[] vertices;
            Vector2[] uvs;

            // Called without careAboutClockWise, so contour orientation is left to Tess.
            GetMeshData(out indices, out vertices, out uvs);

            var mesh = new Mesh() { name = "Polygon" }; //resulting Mesh
            mesh.SetVertices(vertices);
            mesh.SetTriangles(indices, 0);
            mesh.SetUVs(0, uvs);

            return mesh;
        }
        /// <summary>
        /// XOR ignores order, so reordered contours hash alike. Equal polygons, which match contour
        /// by contour in order, always get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked {
                int hash = 173154;
                foreach (var contour in Contours)
                {
                    hash ^= 571933 * contour.GetHashCode();
                }
                return hash;
            }
        }

        public override bool Equals(object obj) => obj is Polygon polygon && Equals(polygon);
        public bool Equals(Polygon other)
        {
            // Contours are compared by index, so the same contours in another order are not equal.
            if (Contours.Count != other.Contours.Count)
                return false;
            for (int i = 0; i < Contours.Count; i++)
            {
                var myContour = Contours[i];
                var otherContour = other.Contours[i];
                if (!myContour.Equals(otherContour))
                    return false;
            }
            return true;
        }
    }
}
