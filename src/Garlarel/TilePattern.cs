/*
 * A composite tile whose direct children are Tile components. Init passes down itself as Pattern,
 * plus the Row it received from Row.Init. Both bounds methods gather every vertex of every child
 * polygon and grow a box around them. One uses the raw positions; the other moves them to world
 * space through each tile's transform and then into a given coordinate system.
 */
using System.Collections.Generic;
using UnityEngine;

using Garlarel.Utils.Extensions;

namespace Garlarel
{
    public class TilePattern : AbstractTile
    {
        public int TileCount => transform.childCount;

        public IEnumerable<Tile> GetTiles()
        {
            foreach (Transform child in transform)
            {
                Tile tile = child.GetComponent<Tile>();

                // Children are yielded without filtering, so every child is expected to carry a
                // Tile component.
                yield return tile;
            }
        }

        public Tile GetTile(int index)
        {
            return transform.GetChild(index).GetComponent<Tile>();
        }

        public override void Init()
        {
            foreach (Tile tile in GetTiles())
            {
                tile.Pattern = this;
                // Row must already be set on this pattern, as Row.Init does before calling Init
                // here.
                tile.Row = Row;
                tile.Init();
            }
        }


        public override Bounds CalculateGlobalBounds()
        {
            List<Vector3> vertices = new List<Vector3>();

            foreach (Tile tile in GetTiles())
            {
                // Positions are taken as stored in each polygon, with no transform applied.
                vertices.AddRange(tile.Polygon.GetAllVertexPositions());
            }

            // A nullable box lets the first vertex seed the bounds, which keeps the origin out.
            // Example: vertices (1,1,0) and (3,2,0) give center (2,1.5,0) and size (2,1,0).
            Bounds? bounds = null;

            foreach (Vector3 vertice in vertices)
            {
                if (!bounds.HasValue)
                    bounds = new Bounds(vertice, Vector3.zero);
                else
                {
                    // Bounds is a struct, so it is copied out, grown and written back; calling
                    // Encapsulate on bounds.Value would only change a temporary copy.
                    Bounds cBounds = bounds.Value;

                    cBounds.Encapsulate(vertice);

                    bounds = cBounds;
                }
            }

            if (bounds.HasValue)
                return bounds.Value;

            // With no tiles or no vertices, the result is a zero-size box at the pattern's world
            // position.
            return new Bounds(transform.position, Vector3.zero);
        }

        public override Bounds CalculateLocalBounds()
        {
            return CalculateTransformedBounds(this.GetCoordinateSystem());
        }

        public override Bounds CalculateTransformedBounds(CoordinateSystem coordinateSystem)
        {
            List<Vector3> vertices = new List<Vector3>();

            foreach (Tile tile in GetTiles())
            {
                foreach (Vector3 vertex in tile.Polygon.GetAllVertexPositions())
                {
                    // Each vertex is moved from its own tile's local space to world space; the
                    // loop below then maps it into coordinateSystem.
                    vertices.Add(tile.transform.TransformPoint(vertex));
                }
            }

            Bounds? bounds = null;

            foreach (Vector3 vertice in vertices)
            {
                Vector3 position = coordinateSystem.InverseTransformPoint(vertice);

                if (!bounds.HasValue)
                    bounds = new Bounds(position, Vector3.zero);
                else
                {
                    Bounds cBounds = bounds.Value;

                    cBounds.Encapsulate(position);

                    bounds = cBounds;
                }
            }

            if (bounds.HasValue)
                return bounds.Value;

            // The empty fallback sits at zero in the target coordinate system.
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        private void OnDrawGizmosSelected()
        {
            Color color = Color.blue;
            Vector3 start = transform.position;
            // Draws a blue arrow for RealCellGrow from the pattern. It needs Row to be set, since
            // the vector is mapped through the row's yellow window pivot.
            Vector3 end = start + Row.YellowWindow.Pivot.TransformVector(RealCellGrow);

            Garlarel.Utils.GizmoUtils.DrawGradientLine(start, end, color, color.With(a: 0.25f), 0.1f);
            Gizmos.color = color.With(a: 0.25f);
            Gizmos.DrawLine(end, end + 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
            Gizmos.DrawLine(end, end - 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
        }
    }
}
