// Replacement for ProceduralToolkit's LibTessDotNet plug-in: a polygon tessellator over Clipper2 2.0.0 (Union + Triangulate), projected on XY.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ProceduralToolkit
{
}

namespace ProceduralToolkit.LibTessDotNet
{
    public enum WindingRule { EvenOdd, NonZero, Positive, Negative, AbsGeqTwo }
    public enum ElementType { Polygons, ConnectedPolygons, BoundaryContours }
    public enum ContourOrientation { Original, Clockwise, CounterClockwise }

    public struct Vec3
    {
        public float X, Y, Z;

        public Vec3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;

        public ContourVertex(Vec3 position, object data = null)
        {
            Position = position;
            Data = data;
        }
    }

    public class Tess
    {
        private const double Scale = 1e6;
        private readonly List<ContourVertex[]> contours = new List<ContourVertex[]>();

        public ContourVertex[] Vertices { get; private set; }
        public int[] Elements { get; private set; }
        public int ElementCount { get; private set; }

        public void AddContour(IList<ContourVertex> vertices, ContourOrientation forceOrientation = ContourOrientation.Original)
        {
            var copy = new ContourVertex[vertices.Count];
            vertices.CopyTo(copy, 0);
            var area = SignedArea(copy);
            if ((forceOrientation == ContourOrientation.Clockwise && area > 0) || (forceOrientation == ContourOrientation.CounterClockwise && area < 0))
                Array.Reverse(copy);
            contours.Add(copy);
        }

        public void Tessellate(WindingRule windingRule = WindingRule.EvenOdd, ElementType elementType = ElementType.Polygons, int polySize = 3)
        {
            if (elementType != ElementType.Polygons || windingRule == WindingRule.AbsGeqTwo)
                throw new NotSupportedException("Only triangles of the EvenOdd, NonZero, Positive and Negative rules are supported.");
            Vertices = null;
            Elements = null;
            ElementCount = 0;
            var byPoint = new Dictionary<Point64, ContourVertex>();
            var paths = new Paths64();
            double total = 0, z = 0;
            foreach (var contour in contours)
            {
                total += SignedArea(contour);
                var path = new Path64(contour.Length);
                foreach (var v in contour)
                {
                    var p = ToPoint(v.Position);
                    byPoint.TryAdd(p, v);
                    path.Add(p);
                    z += v.Position.Z;
                }
                paths.Add(path);
            }
            if (byPoint.Count == 0)
                return;
            z /= byPoint.Count;
            var flip = total < 0;
            if (flip)
                foreach (var path in paths)
                    path.Reverse();
            var region = Clipper.Union(paths, (FillRule)windingRule);
            var vertices = new List<ContourVertex>();
            var elements = new List<int>();
            if (region.Count > 0 && Clipper.Triangulate(region, out var triangles, false) == TriangulateResult.success)
            {
                var index = new Dictionary<Point64, int>();
                foreach (var tri in triangles)
                {
                    if (tri.Count != 3)
                        continue;
                    var ids = new int[3];
                    for (var k = 0; k < 3; k++)
                    {
                        if (!index.TryGetValue(tri[k], out ids[k]))
                        {
                            ids[k] = vertices.Count;
                            index.Add(tri[k], ids[k]);
                            vertices.Add(byPoint.TryGetValue(tri[k], out var v) ? v : new ContourVertex(new Vec3((float)(tri[k].X / Scale), (float)(tri[k].Y / Scale), (float)z)));
                        }
                    }
                    if (Area(vertices[ids[0]], vertices[ids[1]], vertices[ids[2]]) > 0 == flip)
                        (ids[1], ids[2]) = (ids[2], ids[1]);
                    elements.AddRange(ids);
                }
            }
            Vertices = vertices.ToArray();
            Elements = elements.ToArray();
            ElementCount = elements.Count / 3;
        }

        private static Point64 ToPoint(Vec3 v) => new Point64((long)Math.Round(v.X * Scale), (long)Math.Round(v.Y * Scale));

        private static double Area(ContourVertex a, ContourVertex b, ContourVertex c) =>
            ((double)b.Position.X - a.Position.X) * ((double)c.Position.Y - a.Position.Y) - ((double)b.Position.Y - a.Position.Y) * ((double)c.Position.X - a.Position.X);

        private static double SignedArea(ContourVertex[] contour)
        {
            double area = 0;
            for (var i = 0; i < contour.Length; i++)
            {
                var a = contour[i].Position;
                var b = contour[(i + 1) % contour.Length].Position;
                area += (double)a.X * b.Y - (double)b.X * a.Y;
            }
            return area / 2;
        }
    }
}
