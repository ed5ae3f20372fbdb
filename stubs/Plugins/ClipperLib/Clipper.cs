// Replacement for the ClipperLib (Clipper v6) plug-in: the v6 names the code calls, as a thin shim over Clipper2 2.0.0.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyType { ptSubject, ptClip }
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    public struct IntPoint : IEquatable<IntPoint>
    {
        public long X;
        public long Y;

        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }

        public bool Equals(IntPoint other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is IntPoint p && Equals(p);
        public override int GetHashCode() => System.HashCode.Combine(X, Y);
    }

    public class PolyNode
    {
        internal List<PolyNode> m_Childs = new List<PolyNode>();
    }

    internal class TEdge
    {
    }

    public class Clipper
    {
        private readonly Paths64 subjects = new Paths64();
        private readonly Paths64 openSubjects = new Paths64();
        private readonly Paths64 clips = new Paths64();

        public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            if (!closed && polyType == PolyType.ptClip)
                throw new ClipperException("AddPath: Open paths must be subject.");
            // Points are copied as they are, with no coordinate range check. ClipperLib v6 instead
            // throws ClipperException when a coordinate is outside its allowed range.
            var p = new Path64(path.Count);
            foreach (var pt in path)
                if (p.Count == 0 || p[p.Count - 1].X != pt.X || p[p.Count - 1].Y != pt.Y)
                    p.Add(new Point64(pt.X, pt.Y));
            if (closed && p.Count > 1 && p[0] == p[p.Count - 1])
                p.RemoveAt(p.Count - 1);
            if (p.Count < (closed ? 3 : 2))
                return false;
            (!closed ? openSubjects : polyType == PolyType.ptSubject ? subjects : clips).Add(p);
            return true;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType = PolyFillType.pftEvenOdd)
        {
            if (openSubjects.Count > 0)
                throw new ClipperException("Error: PolyTree struct is needed for open path clipping.");
            solution.Clear();
            var c = new Clipper64 { PreserveCollinear = false };
            c.AddSubject(subjects);
            c.AddClip(clips);
            var result = new Paths64();
            var ok = c.Execute((Clipper2Lib.ClipType)(clipType + 1), (FillRule)fillType, result);
            foreach (var path in result)
            {
                var list = new List<IntPoint>(path.Count);
                foreach (var pt in path)
                    list.Add(new IntPoint { X = pt.X, Y = pt.Y });
                solution.Add(list);
            }
            return ok;
        }
    }
}
