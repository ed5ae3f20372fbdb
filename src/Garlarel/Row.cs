/*
 * A row of tiles inside a yellow window. Its direct children are AbstractTiles, and Init hands
 * each one this row before initializing it. Bounds are unions of the tiles' bounds. The row's
 * coordinate system and its gizmos are built from pivot-space vectors that the yellow window's
 * pivot converts to world space.
 */
using System.Collections.Generic;
using UnityEngine;

using Garlarel.Core;
using Garlarel.Utils.Extensions;

namespace Garlarel
{
    public class Row : MonoBehaviour, ICeramicIdentifiable, IBounded
    {
        public ObjectOrigin Origin;

        /// <summary>
        /// The gizmo draws this as a distance behind the row position, along the direction of the
        /// first tile's RealCellGrow.
        /// </summary>
        public float Shift;

        public RowType Type;
        /// <summary>
        /// Given in the yellow window's pivot space; Pivot.TransformVector converts it, including
        /// scale, before it is used.
        /// </summary>
        public Vector2 RowGrow;

        public YellowWindow YellowWindow;


        public string CeramicId { get; set; }

        /// <summary>
        /// Between them, the two checks cover four RowType values; any other value makes both
        /// false.
        /// </summary>
        public bool IsStraight => Type == RowType.X || Type == RowType.Y;
        public bool IsOblique => Type == RowType.XY || Type == RowType.XMY;
        
        public int TileCount => transform.childCount;


        public CoordinateSystem GetRowGrowCoordinateSystem()
        {
            // The first tile's RealCellGrow supplies xAxis and RowGrow supplies yAxis. The origin
            // is the row's world position and the third axis is its forward. An empty row has no
            // tile 0, so GetTile(0) fails here.
            Vector3 xAxis = YellowWindow.Pivot.TransformVector(GetTile(0).RealCellGrow);
            Vector3 yAxis = YellowWindow.Pivot.TransformVector(RowGrow);

            return new CoordinateSystem(transform.position, yAxis, xAxis, transform.forward);
        }
        
        
        public IEnumerable<AbstractTile> GetTiles()
        {
            foreach (Transform child in transform)
            {
                AbstractTile tile = child.GetComponent<AbstractTile>();

                // Children are yielded without filtering, so every child is expected to carry an
                // AbstractTile.
                yield return tile;
            }
        }

        public AbstractTile GetTile(int index)
        {
            return transform.GetChild(index).GetComponent<AbstractTile>();
        }

        public void Init()
        {
            foreach (AbstractTile tile in GetTiles())
            {
                // Row is set before each tile's Init, because TilePattern.Init passes this Row on
                // to its own tiles.
                tile.Row = this;
                tile.Init();
            }
        }


        public Bounds CalculateGlobalBounds()
        {
            Bounds bounds;

            if (TileCount == 0)
            {
                bounds = new Bounds(transform.position, Vector3.zero);
            }
            else
            {
                // Seeding with the first tile keeps the world origin out of the union. The loop
                // then visits tile 0 again, which leaves the box unchanged.
                bounds = GetTile(0).CalculateGlobalBounds();

                foreach (AbstractTile tile in GetTiles())
                {
                    bounds.Encapsulate(tile.CalculateGlobalBounds());
                }
            }

            return bounds;
        }

        public Bounds CalculateLocalBounds()
        {
            // Routes through the transformed path, using the coordinate system taken from this
            // row.
            return CalculateTransformedBounds(this.GetCoordinateSystem());
        }

        public Bounds CalculateTransformedBounds(CoordinateSystem coordinateSystem)
        {
            Bounds bounds;

            if (TileCount == 0)
            {
                // A point's own position in its own local space is zero, so an empty row gets a
                // zero-size box at (0,0,0) whatever coordinateSystem is passed.
                bounds = new Bounds(transform.InverseTransformPoint(transform.position), Vector3.zero);
            }
            else
            {
                bounds = GetTile(0).CalculateTransformedBounds(coordinateSystem);

                foreach (AbstractTile tile in GetTiles())
                {
                    bounds.Encapsulate(tile.CalculateTransformedBounds(coordinateSystem));
                }
            }

            return bounds;
        }


        private void OnDrawGizmosSelected()
        {
            Vector3 start = transform.position;
            // Draws a magenta arrow for RowGrow. Each arrowhead is two 0.025-long strokes
            // perpendicular to the shaft in the XY plane, because the cast to Vector2 drops z.
            Vector3 end = start + YellowWindow.Pivot.TransformVector(RowGrow);

            Utils.GizmoUtils.DrawGradientLine(start, end, Color.magenta, Color.magenta.With(a: 0.25f), 0.1f);
            Gizmos.color = Color.magenta.With(a: 0.25f);
            Gizmos.DrawLine(end, end + 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
            Gizmos.DrawLine(end, end - 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);

            end = transform.position; 
            // Draws a red arrow of length Shift that ends at the row position. With no tiles,
            // GetTile(0) fails.
            start = end - Shift * YellowWindow.Pivot.TransformVector(GetTile(0).RealCellGrow).normalized;

            Utils.GizmoUtils.DrawGradientLine(start, end, Color.red, Color.red.With(a: 0.25f), 0.1f);
            Gizmos.color = Color.red.With(a: 0.25f);
            Gizmos.DrawLine(end, end + 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
            Gizmos.DrawLine(end, end - 0.025f * (Vector3)Vector2.Perpendicular(end - start).normalized);
        }
    }
}
