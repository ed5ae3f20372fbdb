/*
 * Maintains a grid of tiles inside a window: rows are the children of Pivot, and tiles are the
 * children of each row. GrowAndCut fits the grid to the window's bounds. North and south, it
 * copies the edge row outward while the copy would still overlap the window vertically, or removes
 * edge rows that lie outside. East and west, it does the same with the tiles of each row, and a
 * row's lone tile may instead jump toward the window. Overlap tests shrink the window bounds by
 * BoundsExtendsEpsilon, so merely touching an edge does not count. Max counts cap growing, and
 * cutting never goes below one or the min count.
 */
using System.Collections.Generic;
using Garlarel.Core;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using UnityEngine;
using Epsilon = Garlarel.Utils.Epsilon;
using Object = UnityEngine.Object;
using Plane = UnityEngine.Plane;
using static UnityEngine.Vector3;
using static UnityEngine.Mathf;

namespace Garlarel
{
    public class YellowWindow : AbstractWindow
    {
        /// <summary>
        /// The window bounds are shrunk by this amount before overlap tests; CanGrowSingleTile
        /// expands them back by it plus Epsilon.Get(3).
        /// </summary>
        public float BoundsExtendsEpsilon = Epsilon.Get(3);
        
        /// <summary>
        /// Cutting never goes below Max(1, MinRowCount) or Max(1, MinTileInRowCount); growing stops
        /// at MaxRowCount and MaxTileInRowCount.
        /// </summary>
        public int MinRowCount;
        public int MinTileInRowCount;
        public int MaxRowCount;
        public int MaxTileInRowCount;

        public Direction RowDirection;
        public float Seam;
        public float Shift;

        public GreenWindow GreenWindow;
        
        /// <summary>
        /// Looks only at the first row, so it throws when Pivot has no children.
        /// </summary>
        public bool IsStraight => GetRow(0).IsStraight &&
                                  Abs(Rotation) < Epsilon.Get(3);

        public RowType RowType => GetRow(0).Type;
        
        // - 1 - row functional
        public int RowCount => Pivot.childCount;

        // for (foreach) row in rows
        public IEnumerable<Row> GetRows()
        {
            // Yields rows in Pivot sibling order. Rows grown up are appended last and rows grown
            // down are inserted first, so index 0 is the far end downward.
            foreach (Transform pivotChild in Pivot)
            {
                var row = pivotChild.GetComponent<Row>();
                yield return row;
            }
        }

        // for (index) (if) need single row
        // not effective for plenty of rows
        // use GetRows for plenty
        public Row GetRow(int index)
        {
            // GetChild throws for an index outside 0..RowCount-1.
            return Pivot.GetChild(index).GetComponent<Row>();
        }

        public int GetTileCount()
        {
            var count = 0;
            foreach (var row in GetRows())
            {
                count += row.TileCount;
            }

            return count;
        }

        public IEnumerable<AbstractTile> GetTiles()
        {
            foreach (var row in GetRows())
            {
                foreach (var tile in row.GetTiles())
                {
                    yield return tile;
                }
            }
        }
        
        public AbstractTile GetTile(int rowIndex, int tileIndex)
        {
            return GetRow(rowIndex).GetTile(tileIndex);
        }

        /// <summary>
        /// Calls the base first, then points each row back at this window before that row's Init
        /// runs.
        /// </summary>
        public override void Init()
        {
            base.Init();
            foreach (var row in GetRows())
            {
                row.YellowWindow = this;
                row.Init();
            }
        }
        
        /// <summary>
        /// Runs N, then S, then E and W for each row. A cut happens in a direction only when
        /// nothing grew there, unless cutWhenSuccessfullyGrow is set. iterationLimit caps each grow
        /// call separately. For example, with specificDirection = E, only the east grow and cut
        /// run, for every row.
        /// </summary>
        public void GrowAndCut(int iterationLimit = int.MaxValue, Direction? specificDirection = null, bool cutWhenSuccessfullyGrow = false)
        {
            if (specificDirection == null || specificDirection == Direction.N)
            {
                if (!TryGrowRows(true, iterationLimit) || cutWhenSuccessfullyGrow)
                {
                    TryCutRows(true);
                }
            }
            
            if (specificDirection == null || specificDirection == Direction.S)
            {
                if (!TryGrowRows(false, iterationLimit) || cutWhenSuccessfullyGrow)
                {
                    TryCutRows(false);
                }
            }

            foreach (var row in GetRows())
            {
                if (specificDirection == null || specificDirection == Direction.E)
                {
                    if (!TryGrowTiles(row, true, iterationLimit) || cutWhenSuccessfullyGrow)
                    {
                        TryCutTiles(row, true);
                    }
                }

                if (specificDirection == null || specificDirection == Direction.W)
                {
                    if (!TryGrowTiles(row, false, iterationLimit) || cutWhenSuccessfullyGrow)
                    {
                        TryCutTiles(row, false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Rows are compared only on y, and the overlap includes the ends. For example, a row
        /// spanning y 0.9..1.2 is accepted against a window spanning 0..1.
        /// </summary>
        private bool IsAcceptableRowBounds(Bounds yellowWindowBounds, Bounds rowBounds)
        {
            // compare y projections
            return (rowBounds.min.y <= yellowWindowBounds.max.y)
                   && (rowBounds.max.y >= yellowWindowBounds.min.y);            
        }
        
        /// <summary>
        /// Tiles must overlap on both x and y, including the ends; z is ignored.
        /// </summary>
        private bool IsAcceptableTileBounds(Bounds yellowWindowBounds, Bounds tileBounds)
        {
          return (tileBounds.min.x <= yellowWindowBounds.max.x)
                 && (tileBounds.max.x >= yellowWindowBounds.min.x)
                 && (tileBounds.min.y <= yellowWindowBounds.max.y)
                 && (tileBounds.max.y >= yellowWindowBounds.min.y);
        }
        
        /// <summary>
        /// Both boxes are expressed in the row's grow coordinate system. The row box is moved by
        /// growShift steps of RowGrow, mapped from Pivot space into that system, so a candidate row
        /// can be tested before it is created.
        /// </summary>
        private (Bounds windowBounds, Bounds rowBounds) GetWindowAndRowBoundsToCompare(Row row, int growShift = 0)
        {
            var coordinateSystem = row.GetRowGrowCoordinateSystem();
            
            var windowBounds = CalculateTransformedBounds(coordinateSystem);
            var rowBounds = row.CalculateTransformedBounds(coordinateSystem);
            
            rowBounds.center += 
                coordinateSystem.InverseTransformVector(Pivot.TransformVector(row.RowGrow * growShift));
            
            windowBounds.Expand(-BoundsExtendsEpsilon);
            
            return (windowBounds, rowBounds);
        }
        
        /// <summary>
        /// The tile box is moved by growShift cell steps, mapped from Pivot space into the window
        /// transform's local space, and compared with the window's shrunken local bounds.
        /// </summary>
        private (Bounds windowBounds, Bounds tileBounds) GetWindowAndTileBoundsToCompare(AbstractTile tile, int growShift = 0)
        {
            var windowBounds = CalculateLocalBounds();
            var tileBounds = tile.CalculateTransformedBounds(CoordinateSystem);

            tileBounds.center += 
                transform.InverseTransformVector(Pivot.TransformVector(tile.RealCellGrow*growShift));
            
            windowBounds.Expand(-BoundsExtendsEpsilon);
            
            return (windowBounds, tileBounds);
        }
        
        /// <summary>
        /// Offset along the first tile's cell direction with length row.Shift; Shift 0.1 with a
        /// cell grow of (0.3, 0) gives (0.1, 0).
        /// </summary>
        public Vector2 CalculateRowShiftVector(Row row)
        {
            return row.Shift * row.GetTile(0).RealCellGrow.normalized;             
        }
        
        /// <summary>
        /// Returns a signed count: the test starts at offset 0, the row itself, and steps by +1 up
        /// or -1 down. When going down the count stays below MaxRowCount, so the loop ends only
        /// when a step leaves the window. For example, going up with offsets 0, 1 and 2 inside and
        /// 3 outside returns 3.
        /// </summary>
        public int CalculateFitRowCount(bool up, Row row)
        {
            var fitRows = 0;

            if (row.RowGrow.magnitude < float.Epsilon)
            {
                Debug.LogWarning("Zero RowGrow. Potential endless row grow.", gameObject);
            }
            
            while (fitRows < MaxRowCount)
            {
                // x-y projections
                var (yellowWindowBounds, rowBounds) = GetWindowAndRowBoundsToCompare(row, fitRows);

                if (IsAcceptableRowBounds(yellowWindowBounds, rowBounds))
                {
                    fitRows += up ? 1 : -1;
                }
                else
                {
                    break;
                }
            }
            
            if (RowCount == MaxRowCount)
            {
                Debug.LogWarning("Potential endless row grow.", gameObject);
            }

            return fitRows;
        }
        
        private Row GrowRow(Row row, bool up)
        {
            var newRow = WindowUtils.CopyRow(row);

            if (up)
            {
                newRow.transform.SetAsLastSibling();
            }
            else
            {
                newRow.transform.SetAsFirstSibling();
            }

            // Moves the copy one RowGrow step up or down, converted from Pivot space to world
            // space.
            newRow.transform.position += Pivot.TransformVector(newRow.RowGrow * (up ? 1 : -1));
            // Removes the source row's shift so the new row's own shift can be applied from an
            // unshifted base at 583.
            newRow.transform.position -= Pivot.TransformVector(CalculateRowShiftVector(row));
            
            // another normal option to save growing in cut mode is to reset shift during sweet growing and cutting
            if (newRow.IsOblique)
            {
                // An oblique row grown from one with almost no shift gets half a tile step, and one
                // grown from a shifted row gets none, giving alternate rows a staggered layout.
                newRow.Shift = row.Shift < Epsilon.Get(3) ? newRow.GetTile(0).RealCellGrow.magnitude / 2 : 0;
            }
            
            newRow.transform.position += Pivot.TransformVector(CalculateRowShiftVector(newRow));
            
            // Init runs only after the copy's position and shift are final.
            newRow.Init();
            
            return newRow;
        }
        
        /// <summary>
        /// Starts at the edge row and keeps testing one step beyond the newest row, copying it
        /// while the step still overlaps. It stops at MaxRowCount, at iterationLimit, or at the
        /// first step outside, and returns true if any row was added.
        /// </summary>
        private bool TryGrowRows(bool up, int iterationLimit = int.MaxValue)
        {
            if (RowCount == 0)
            {
                Debug.LogError("Must be at least one row in yellow window.");
                return false;
            }
            
            var growRowCount = 0;
            var isGrow = false;
            var currentRow = up ? GetRow(RowCount - 1) : GetRow(0);
            
            // With a zero RowGrow every step tests the same bounds, so growth continues until
            // MaxRowCount.
            if (currentRow.RowGrow.magnitude < float.Epsilon)
            {
                Debug.LogWarning("Zero RowGrow. Potential endless row grow.", gameObject);
            }

            while (RowCount < MaxRowCount && growRowCount < iterationLimit)
            {
                // x-y projections
                var (yellowWindowBounds, rowBounds) = 
                    GetWindowAndRowBoundsToCompare(currentRow, up ? 1 : -1);

                if (IsAcceptableRowBounds(yellowWindowBounds, rowBounds))
                {
                    currentRow = GrowRow(currentRow, up);
                    isGrow = true;
                    growRowCount++;
                }
                else
                {
                    break;
                }
            }
            
            if (RowCount == MaxRowCount)
            {
                Debug.LogWarning("Potential endless row grow.", gameObject);
            }

            return isGrow;
        }
        
        private bool TryCutRows(bool up)
        {
            var isCut = false;
            
            // Removes edge rows one by one until an edge row overlaps the window or the floor is
            // reached.
            while (RowCount > Mathf.Max(1, MinRowCount))
            {
                var currentRow = up
                    ? GetRow(RowCount - 1)
                    : GetRow(0);

                if (currentRow.RowGrow.magnitude < float.Epsilon)
                {
                    Debug.LogWarning("Zero RowGrow. Potential endless row cut.", gameObject);
                }
                
                // x-y projections
                var (yellowWindowBounds, rowBounds) = GetWindowAndRowBoundsToCompare(currentRow);
                
                if (IsAcceptableRowBounds(yellowWindowBounds, rowBounds))
                {
                    break;
                }
                
                // DestroyImmediate makes RowCount and GetRow reflect the removal on the next pass;
                // a deferred Destroy would pick the same row again.
                Object.DestroyImmediate(currentRow.gameObject);
                isCut = true;
            }

            return isCut;
        }
        
        /// <summary>
        /// Returns the number of tile steps that fit. A lone tile lying outside the window may
        /// first jump toward it, and the count then restarts at one step from the jump target.
        /// </summary>
        public int CalculateFitTileCount(Row row, AbstractTile tile, bool right)
        {
            // For a lone tile outside the window, the jump adds the rounded distance in whole cell
            // steps to alreadyGrowed. For example, going right with a 0.3 cell and a distance of
            // 0.95 gives RoundToInt(3.17) = 3, so alreadyGrowed becomes 3, fitTiles resets to 1,
            // and the next test is at offset 4.
            var fitTiles = 0;
            var alreadyGrowed = 0; // 0 or smallest count of growed

            if (tile.RealCellGrow.magnitude < float.Epsilon)
            {
                Debug.LogWarning("Zero CellGrow. Potential endless tile grow.", row);
            }
            
            while (fitTiles < MaxTileInRowCount)
            {
                // x-z projections
                var (yellowWindowBounds, tileBounds) = GetWindowAndTileBoundsToCompare(tile, alreadyGrowed + fitTiles);

                if (IsAcceptableTileBounds(yellowWindowBounds, tileBounds))
                {
                    fitTiles += right ? 1 : -1;
                }
                else if (CanGrowSingleTile(
                             tile, row, tileBounds, yellowWindowBounds, right, out var distance))
                {
                    var cellGrow = tile.RealCellGrow;
                    var fitShift = RoundToInt(distance / cellGrow.magnitude);
                    // A jump always moves at least one step, even when the distance rounds to 0.
                    if (fitShift < 1)
                    {
                        fitShift = 1;
                    } 
                    
                    fitTiles = right ? 1 : -1;
                    alreadyGrowed += fitShift * (right ? 1 : -1);
                }
                else
                {
                    break;
                }
            }
            
            if (row.TileCount == MaxTileInRowCount)
            {
                Debug.LogWarning("Potential endless tile grow.", row);
            }
            
            return fitTiles;
        }

        /// <summary>
        /// Works like GrowRow but without shift: the copy goes at the row's end on the side it
        /// grows, moved one RealCellGrow step.
        /// </summary>
        private AbstractTile GrowTile(AbstractTile tile, bool right)
        {
            var newTile = WindowUtils.CopyTile(tile);

            if (right)
            {
                newTile.transform.SetAsLastSibling();
            }
            else
            {
                newTile.transform.SetAsFirstSibling();
            }

            newTile.transform.position += 
                Pivot.TransformVector(newTile.RealCellGrow * (right ? 1 : -1));
            
            newTile.Init();

            return newTile;
        }

        /// <summary>
        /// Moves the tile itself rather than a copy, by whole cell steps of at least 1. A distance
        /// of 0.1 with a 0.3 cell rounds to 0 and is raised to 1.
        /// </summary>
        private void TeleportTile(AbstractTile tile, bool right, float distance)
        {
            var direction = right ? 1 : -1;
            
            var cellGrow = tile.RealCellGrow;
            var fitShift = RoundToInt(distance / cellGrow.magnitude);
            if (fitShift < 1)
            {
                fitShift = 1;
            } 
            
            tile.transform.position += 
                Pivot.TransformVector(tile.RealCellGrow * direction * fitShift);
        }
        
        /// <summary>
        /// Each pass either copies the edge tile one step further or, for a lone tile outside the
        /// window, teleports it toward the window. Both count toward iterationLimit, and the method
        /// returns true if either happened.
        /// </summary>
        private bool TryGrowTiles(Row row, bool right, int iterationLimit = int.MaxValue)
        {
            if (row.TileCount == 0)
            {
                Debug.LogError("Must be at least one tile in row.");
                return false;
            }
            
            var growTileCount = 0;
            var isGrow = false;
            var currentTile = right ? row.GetTile(row.TileCount - 1) : row.GetTile(0);
            
            if (currentTile.RealCellGrow.magnitude < float.Epsilon)
            {
                Debug.LogWarning("Zero CellGrow. Potential endless tile grow.", row);
            }

            while (row.TileCount < MaxTileInRowCount && growTileCount < iterationLimit)
            {
                // x-z projections
                var (yellowWindowBounds, tileBounds) = 
                    GetWindowAndTileBoundsToCompare(currentTile, right ? 1 : -1);

                if (IsAcceptableTileBounds(yellowWindowBounds, tileBounds))
                {
                    currentTile = GrowTile(currentTile, right);
                    isGrow = true;
                }
                else if (CanGrowSingleTile(
                             currentTile, row, currentTile.CalculateTransformedBounds(CoordinateSystem), yellowWindowBounds, right, out var distance))
                {
                    TeleportTile(currentTile, right, distance);
                    isGrow = true;
                }
                else
                {
                    break;
                }

                growTileCount++;
            }
            
            if (row.TileCount == MaxTileInRowCount)
            {
                Debug.LogWarning("Potential endless tile grow.", row);
            }

            if (isGrow)
            {
                Debug.LogError("Growed"); // why
            }

            return isGrow;
        }
        
        private bool TryCutTiles(Row row, bool right)
        {
            var isCut = false;
            
            // The loop needs more than Max(1, MinTileInRowCount) tiles, so the last tile of a row
            // is never cut.
            while (row.TileCount > Mathf.Max(1, MinTileInRowCount))
            {
                var currentTile = right
                    ? row.GetTile(row.TileCount - 1)
                    : row.GetTile(0);

                if (currentTile.RealCellGrow.magnitude < float.Epsilon)
                {
                    Debug.LogWarning("Zero CellGrow. Potential endless tile cut.", row);
                }
                
                // Potential endless cutting
                // x-z projections
                var (yellowWindowBounds, tileBounds) = GetWindowAndTileBoundsToCompare(currentTile);
                    
                if (IsAcceptableTileBounds(yellowWindowBounds, tileBounds) ||
                    CanGrowSingleTile(currentTile, row, tileBounds, yellowWindowBounds, right, out _))
                {
                    break;
                }
                
                // DestroyImmediate keeps TileCount and GetTile current for the next pass.
                Object.DestroyImmediate(currentTile.gameObject);
                isCut = true;
            }

            return isCut;
        }
        
        // row shift, seam and other possible additional manual tile offsets are allowed.
        private bool CanGrowSingleTile(
            AbstractTile tile, Row row, Bounds tileBounds, Bounds windowBounds, 
            bool right, out float distance)
        {
            distance = 0;
            
            // Rows with more than one tile are never teleported.
            if (row.TileCount != 1)
            {
                return false;
            }

            // A tile that already overlaps needs no jump.
            if (IsAcceptableTileBounds(windowBounds, tileBounds))
            {
                return false;
            }

            // projections
            var cellGrow = transform.InverseTransformVector(
                Pivot.TransformVector(tile.RealCellGrow * (right ? 1 : -1)));
            
            var lowerLeftRay = new Ray(tileBounds.min, cellGrow);
            var upperRightRay = new Ray(tileBounds.max, cellGrow);
            
            var lowerRightRay = new Ray(tileBounds.min.With(x: tileBounds.max.x), cellGrow);
            var upperLeftRay = new Ray(tileBounds.max.With(x: tileBounds.min.x), cellGrow);
            
            // Undoes the earlier shrink and adds Epsilon.Get(3), so rays that only graze the
            // window edge still count as hits.
            windowBounds.Expand(Epsilon.Get(3) + BoundsExtendsEpsilon);
            
            return windowBounds.IntersectRay(lowerLeftRay, out distance) ||
                   windowBounds.IntersectRay(upperRightRay, out distance) ||
                   windowBounds.IntersectRay(lowerRightRay, out distance) ||
                   windowBounds.IntersectRay(upperLeftRay, out distance);
        }
    }
}
