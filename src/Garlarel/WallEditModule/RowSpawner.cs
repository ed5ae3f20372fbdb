/*
 * Adds a one-tile row to a nested window hierarchy on a wall: surface, black window, green window,
 * yellow window, row, tile. Any missing windows are created first. It then either reuses the last
 * yellow window or starts a new one when the row settings differ. Next it computes
 * orientation-dependent steps, shift and rotations, grows the yellow window's rectangle by one
 * row, and places the row relative to its neighbours. The three public overloads all funnel into
 * the green-window overload. Every orientation switch logs an error on an unknown value and falls
 * back to the N or Bottom case.
 */
using System;
using UnityEngine;
using Garlarel.Core;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using static Garlarel.Utils.Extensions.Vector3Extension;
using static Garlarel.Utils.Extensions.MonoBehaviourExtension;
using static Garlarel.Utils.Extensions.TransformExtensions;
using static Garlarel.Utils.WindowUtils;

namespace Garlarel.WallEditModule
{
    public static class RowSpawner
    {
        #region Correction calculation

        /// <summary>
        /// Axis-aligned orientations share the straight row type, and the two diagonal pairs map to
        /// the two oblique types.
        /// </summary>
        private static RowType CalculateRowType(DirectionDouble tileOrientation)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.E: case DirectionDouble.S: case DirectionDouble.W:
                    return RowType.X;

                case DirectionDouble.SE: case DirectionDouble.NW:
                    return RowType.XY;

                case DirectionDouble.NE: case DirectionDouble.SW:
                    return RowType.XMY;

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// Returns the step from one tile to the next within a row. With tile (2,1) and seam 0.1: N
        /// gives (2.1,0), E gives (1.1,0) because the tile is turned, NE gives (2.1,1.1) and SE
        /// gives (2.1,-1.1).
        /// </summary>
        private static Vector2 CalculateCellGrow(Vector2 tileSize, DirectionDouble tileOrientation, float seam)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.S:
                    return new Vector2(tileSize.x + seam, 0);

                case DirectionDouble.E: case DirectionDouble.W:
                    return new Vector2(tileSize.y + seam, 0);

                case DirectionDouble.NE: case DirectionDouble.SW:
                    return new Vector2(tileSize.x + seam, tileSize.y + seam);

                case DirectionDouble.SE: case DirectionDouble.NW:
                    return new Vector2(tileSize.x + seam, -(tileSize.y + seam));

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// Returns the step from one row to the next. With tile (2,1) and seam 0.1: N gives (0,1.1)
        /// and E gives (0,2.1). Diagonals step half the cell diagonal, so rows interleave: SE gives
        /// (1.05,0.55) and NE gives (-1.05,0.55).
        /// </summary>
        private static Vector2 CalculateRowGrow(Vector2 tileSize, DirectionDouble tileOrientation, float seam)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.S:
                    return new Vector2(0, tileSize.y + seam);

                case DirectionDouble.E: case DirectionDouble.W:
                    return new Vector2(0, tileSize.x+seam);

                case DirectionDouble.SE: case DirectionDouble.NW:
                    return new Vector2(tileSize.x + seam, tileSize.y + seam) / 2;

                case DirectionDouble.NE: case DirectionDouble.SW:
                    return new Vector2(-(tileSize.x + seam), tileSize.y + seam) / 2;

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// For axis orientations the result is the base shift, plus half a cell when seamOnCentre
        /// is set. Diagonal orientations ignore the base shift and offset odd rows by half of the
        /// tile diagonal plus the seam diagonal. For example, tile (3,4) with seam 1 gives (5 +
        /// 1.414) / 2 ≈ 3.21 on odd rows and 0 on even rows.
        /// </summary>
        private static float CalculateRowShift(Vector2 tileSize, int rowNumber, float baseShift, bool seamOnCentre, DirectionDouble tileOrientation, float seam)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.S:
                    return baseShift+(seamOnCentre ? (tileSize.x + seam) / 2 : 0);

                case DirectionDouble.E: case DirectionDouble.W:
                    return baseShift+(seamOnCentre ? (tileSize.y + seam) / 2 : 0);

                case DirectionDouble.NE: case DirectionDouble.SE:
                case DirectionDouble.SW: case DirectionDouble.NW:
                    return rowNumber%2 == 0 ? 0 : (tileSize.magnitude + Mathf.Sqrt(2 * seam * seam)) / 2;

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// Returns degrees: the northern diagonals share N's 0, and the southern ones share S's
        /// 180.
        /// </summary>
        private static float CalculateTileRotation(DirectionDouble tileOrientation)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.NE: case DirectionDouble.NW:
                    return 0f;

                case DirectionDouble.E:
                    return 90f;

                case DirectionDouble.SE: case DirectionDouble.S: case DirectionDouble.SW:
                    return 180f;

                case DirectionDouble.W:
                    return 270f;

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// Diagonal orientations turn the yellow window's pivot by the tile diagonal's angle,
        /// mirrored for the SE/NW pair. A (1,1) tile gives 45 for NE and -45 for SE.
        /// </summary>
        private static float CalculateYellowWindowPivotRotation(Vector2 tileSize, DirectionDouble tileOrientation)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.E: case DirectionDouble.S: case DirectionDouble.W:
                    return 0f;

                case DirectionDouble.NE: case DirectionDouble.SW:
                    return Mathf.Atan2(tileSize.y, tileSize.x) * Mathf.Rad2Deg;

                case DirectionDouble.SE: case DirectionDouble.NW:
                    return -Mathf.Atan2(tileSize.y, tileSize.x) * Mathf.Rad2Deg;

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// Top and Bottom set a correction of half the spare green height and then jump to the
        /// Middle case, which adds the green window offset and returns. For example, green height
        /// 10 and yellow height 4 give +3 for Top and -3 for Bottom.
        /// </summary>
        private static Vector2 CalculateYellowWindowOffset(float yellowWindowHeight, float greenWindowHeight, Vector2 greenWindowOffset, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            var correction = Vector2.zero;

            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    correction = new Vector2(0, (greenWindowHeight - yellowWindowHeight) / 2);
                    goto case VerticalAlignment.Middle;

                case VerticalAlignment.Bottom:
                    correction = new Vector2(0, -(greenWindowHeight - yellowWindowHeight) / 2);
                    goto case VerticalAlignment.Middle;

                default:
                    Debug.LogError($"Unsupported alignment: {verticalAlignment}, using {VerticalAlignment.Bottom}.");
                    goto case VerticalAlignment.Bottom;

                case VerticalAlignment.Middle:
                    return correction + greenWindowOffset;
            }
        }

        /// <summary>
        /// Expects the new row to be already parented, so a count of one means it is the only row.
        /// The first row is aligned inside the green window. Later rows are placed from a neighbour
        /// row.
        /// </summary>
        private static Vector2 CalculateRowPosition(YellowWindow yellowWindow, Tile tile, Vector2 greenWindowSize, float rowHeight, Polygon tilePolygon, Vector2 rowGrow, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            var rowPosition = new Vector2();

            if (yellowWindow.RowCount <= 1)
            {
                // The tile's width is measured in the green window's coordinate system, so a
                // turned tile reports its turned width.
                var tileSize = tilePolygon.CalculateTransformedBounds(tile.GetCoordinateSystem(), yellowWindow.GreenWindow.CoordinateSystem).size;

                switch (horizontalAlignment)
                {
                    // With green width 10 and tile width 2, Right gives x = 4 and Left gives x =
                    // -4.
                    case HorizontalAlignment.Right:
                        rowPosition.x = (greenWindowSize.x - tileSize.x) / 2;
                        break;

                    case HorizontalAlignment.Center:
                        rowPosition.x = 0;
                        break;

                    case HorizontalAlignment.Left:
                        rowPosition.x = -(greenWindowSize.x - tileSize.x) / 2;
                        break;

                    default:
                        Debug.LogError($"Unsupported alignment: {horizontalAlignment}, using {HorizontalAlignment.Left}.");
                        goto case HorizontalAlignment.Left;
                }

                switch (verticalAlignment)
                {
                    case VerticalAlignment.Top:
                        rowPosition.y = (greenWindowSize.y - rowHeight) / 2;
                        break;

                    case VerticalAlignment.Middle:
                        rowPosition.y = 0;
                        break;

                    case VerticalAlignment.Bottom:
                        rowPosition.y = -(greenWindowSize.y - rowHeight) / 2;
                        break;

                    default:
                        Debug.LogError($"Unsupported alignment: {verticalAlignment}, using {VerticalAlignment.Bottom}.");
                        goto case VerticalAlignment.Bottom;
                }

                // The offset is worked out in the yellow window's space and then mapped into its
                // pivot, where rows live.
                return yellowWindow.Pivot.InverseTransformPointFrom(rowPosition, yellowWindow.transform);
            }

            // The neighbour's own shift is removed first, because each row's shift is applied
            // after its base position is set. The step is the mean of both row grows, so rows with
            // different grows still meet.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    // With Top, the new row was moved to first sibling, so index 1 is the previous
                    // first (lowest) row and the new row steps down from it; the sibling's own
                    // shift is removed before stepping by the mean of both row grows.
                    var firstSibling = yellowWindow.GetRow(1);
                    return (Vector2)firstSibling.transform.localPosition - yellowWindow.CalculateRowShiftVector(firstSibling) - (rowGrow + firstSibling.RowGrow) / 2;

                case VerticalAlignment.Middle:
                    // Middle rows were moved down by half a row, so the new row, the last sibling,
                    // steps up from the previous last row, as with Bottom.
                    goto case VerticalAlignment.Bottom;

                case VerticalAlignment.Bottom:
                    // With Bottom, the new row is the last sibling and steps up from the previous
                    // last row.
                    var lastSibling = yellowWindow.GetRow(yellowWindow.RowCount - 2);
                    return (Vector2)lastSibling.transform.localPosition - yellowWindow.CalculateRowShiftVector(lastSibling) + (rowGrow + lastSibling.RowGrow) / 2;

                default:
                    Debug.LogError($"Unsupported alignment: {verticalAlignment}, using {VerticalAlignment.Bottom}.");
                    goto case VerticalAlignment.Bottom;
            }
        }

        /// <summary>
        /// Middle alignment keeps the stack centred as it grows: every row under the pivot, the new
        /// one included, moves down by half a row height. The new row's position is then
        /// overwritten by the caller.
        /// </summary>
        private static void CorrectRowsIfNeeded(YellowWindow yellowWindow, float rowHeight, VerticalAlignment verticalAlignment)
        {
            switch (verticalAlignment)
            {
                case VerticalAlignment.Middle:
                    foreach (Transform row in yellowWindow.Pivot)
                        row.Translate(yellowWindow.Pivot.InverseTransformPointFrom(new Vector3(0, -rowHeight / 2, 0), yellowWindow.transform), Space.Self);
                    break;

                case VerticalAlignment.Top:
                    break;

                case VerticalAlignment.Bottom:
                    break;

                default:
                    Debug.LogError($"Unsupported alignment: {verticalAlignment}, using {VerticalAlignment.Bottom}.");
                    break;
            }
        }

        /// <summary>
        /// Axis rows add a full row height plus seam to the yellow window. Diagonal rows
        /// interleave, so each adds only half a row height plus seam.
        /// </summary>
        private static float CalculateYellowWindowExtension(float rowHeight, DirectionDouble tileOrientation, float seam)
        {
            switch (tileOrientation)
            {
                case DirectionDouble.N: case DirectionDouble.E: case DirectionDouble.S: case DirectionDouble.W:
                    return rowHeight + seam;

                case DirectionDouble.NE: case DirectionDouble.SE: case DirectionDouble.SW: case DirectionDouble.NW:
                    return rowHeight / 2 + seam;

                default:
                    Debug.LogError($"Unsupported tile orientation: {tileOrientation}, using {DirectionDouble.N}.");
                    goto case DirectionDouble.N;
            }
        }

        /// <summary>
        /// A new yellow window is needed when the row direction or row type changes, or when seam
        /// or shift differs beyond the Epsilon.Get(3) tolerance. For oblique rows it is also needed
        /// when the tile size differs from the existing tiles. That check reads row 0 and the first
        /// tile of the last row.
        /// </summary>
        private static bool NeedToCreateNewWindow(YellowWindow yellowWindow, Vector2 tileSize, Direction rowDirection, float seam, float shift, DirectionDouble tileOrientation)
        {
            var need = yellowWindow.RowDirection != rowDirection;

            need |= Mathf.Abs(yellowWindow.Seam - seam) > Epsilon.Get(3);

            need |= Mathf.Abs(yellowWindow.Shift - shift) > Epsilon.Get(3);

            var needDimensionChanged = yellowWindow.RowType != CalculateRowType(tileOrientation);
            need |= needDimensionChanged;

            if (!needDimensionChanged && yellowWindow.GetRow(0).IsOblique)
            {
                var tileBounds = yellowWindow.GetRow(yellowWindow.RowCount-1).GetTile(0).CalculateLocalBounds().size;
                need |= Mathf.Abs(tileBounds.x - tileSize.x) > Epsilon.Get(3);
                need |= Mathf.Abs(tileBounds.y - tileSize.y) > Epsilon.Get(3);
            }

            return need;
        }

        #endregion

        #region Spawning

        /// <summary>
        /// Creates a black window covering the surface's local bounds if the surface has none, and
        /// a green window of the same size under its pivot if there is none. It then continues with
        /// the green-window overload.
        /// </summary>
        public static bool TrySpawnRowUsingTile(Surface surface, Material tileMaterial,
            Polygon tilePolygon, DirectionDouble tileOrientation, Direction rowDirection,
            HorizontalAlignment? horizontalAlignment, VerticalAlignment? verticalAlignment,
            float seam, float shift, bool shiftInPercent)
        {
            var surfaceSize = surface.Polygon.CalculateLocalBounds().size;

            var blackWindow = surface.BlackWindow;
            if (blackWindow == null)
            {
                var bwPolygon = new Polygon(ContourUtils.CreateRectangle(
                    surfaceSize, Vector2.zero, ContourType.Lines, UVType.Tile));
                blackWindow = CreateBlackWindow();
                InitWindow(blackWindow, CeramicIdProvider.NewId(), Guid.NewGuid(), null, Guid.Empty, Matrix4x4.identity, Matrix4x4.identity, bwPolygon);
                SpawnBlackWindow(blackWindow, surface, Vector3.zero);
            }

            var greenWindow = blackWindow.GreenWindowCount > 0 ? blackWindow.GetGreenWindow(0) : null;
            if (greenWindow == null) {
                var gwPolygon = new Polygon(ContourUtils.CreateRectangle(
                    surfaceSize, Vector2.zero, ContourType.Lines, UVType.Tile));
                greenWindow = CreateGreenWindow();
                InitWindow(greenWindow, CeramicIdProvider.NewId(), Guid.NewGuid(), blackWindow.CeramicId, blackWindow.Guid, Matrix4x4.identity, Matrix4x4.identity, gwPolygon);
                greenWindow.transform.SetParent(blackWindow.Pivot, false);
                // Runs after the green window is parented under the black window's pivot.
                blackWindow.Init();
            }

            return TrySpawnRowUsingTile(greenWindow, tileMaterial,
            tilePolygon, tileOrientation, rowDirection,
            horizontalAlignment, verticalAlignment,
            seam, shift, shiftInPercent);
        }

        /// <summary>
        /// Returns false without adding a row when the yellow window is already at least as tall as
        /// the green window. A freshly created yellow window may still remain in that case.
        /// </summary>
        public static bool TrySpawnRowUsingTile(GreenWindow greenWindow, Material tileMaterial,
            Polygon tilePolygon, DirectionDouble tileOrientation, Direction rowDirection,
            HorizontalAlignment? horizontalAlignment, VerticalAlignment? verticalAlignment,
            float seam, float shift, bool shiftInPercent)
        {
            var tileSize = tilePolygon.CalculateLocalBounds().size;

            var yellowWindow = greenWindow.YellowWindowCount > 0 ? greenWindow.GetYellowWindow(greenWindow.YellowWindowCount - 1) : null;
            if (yellowWindow == null || NeedToCreateNewWindow(yellowWindow, tileSize, rowDirection, seam, shift, tileOrientation))
            {
                // A new yellow window starts with a zero-sized rectangle, and its height grows by
                // one extension per row.
                var emptyPolygon = new Polygon(ContourUtils.CreateRectangle(
                    Vector2.zero, Vector2.zero, ContourType.Lines, UVType.Tile));
                yellowWindow = CreateYellowWindow();
                InitWindow(yellowWindow, CeramicIdProvider.NewId(), Guid.NewGuid(), greenWindow.CeramicId, greenWindow.Guid, Matrix4x4.identity, Matrix4x4.identity, emptyPolygon);
                (yellowWindow.RowDirection, yellowWindow.Seam, yellowWindow.Shift) = (rowDirection, seam, shift);
                yellowWindow.transform.SetParent(greenWindow.Pivot, false);
                greenWindow.Init();

                // East and west rows put the new yellow window last among its siblings, and other
                // directions put it first.
                if (rowDirection == Direction.W || rowDirection == Direction.E)
                    yellowWindow.transform.SetAsLastSibling();
                else
                    yellowWindow.transform.SetAsFirstSibling();

                greenWindow.Pivot.localPosition = Vector3.zero;
                greenWindow.BlackWindow.Pivot.localPosition = Vector3.zero;
            }

            var greenWindowSize = greenWindow.CalculateLocalBounds().size;

            var yellowWindowSize = yellowWindow.CalculateLocalBounds().size;
            if (yellowWindowSize.y >= greenWindowSize.y) return false;

            var rowType = CalculateRowType(tileOrientation);

            var cellGrow = CalculateCellGrow(tileSize, tileOrientation, seam);
            var rowGrow = CalculateRowGrow(tileSize, tileOrientation, seam);

            // RowCount is read before the new row is added, so it is the new row's index and
            // decides odd-row shifting for diagonals. A percent shift is taken of the cell-step
            // length: 50 with cell grow (2.1,0) gives 1.05.
            var rowShift = CalculateRowShift(tileSize, yellowWindow.RowCount, shiftInPercent ? shift * cellGrow.magnitude / 100 : shift, false, tileOrientation, seam);
            var tileRotation = CalculateTileRotation(tileOrientation);

            var yellowWindowRotation = CalculateYellowWindowPivotRotation(tileSize, tileOrientation);

            var row = CreateRow("Row");
            InitRow(row, CeramicIdProvider.NewId(), yellowWindow.CeramicId, Vector2.zero, rowType, rowGrow, rowShift, ObjectOrigin.Created);
            row.YellowWindow = yellowWindow;
            row.transform.SetParent(yellowWindow.Pivot, false);
            yellowWindow.Init();

            // With Top the new row becomes index 0, which is why CalculateRowPosition steps from
            // row 1.
            if (verticalAlignment == VerticalAlignment.Top)
                row.transform.SetAsFirstSibling();
        
            var tile = CreateTile("Tile");
            InitTile(tile, Vector3.zero, tileRotation, tileMaterial, cellGrow, rowGrow, tilePolygon, ObjectOrigin.Created);
            tile.transform.SetParent(row.transform, false);
            row.Init();

            // Row height is measured along the row-grow coordinate system, so diagonal rows report
            // their height across the rows.
            var rowGrowSystem = row.GetRowGrowCoordinateSystem();
            var rowGrowView = row.CalculateTransformedBounds(rowGrowSystem);
            var rowHeight = rowGrowView.size.y;
            var extension = CalculateYellowWindowExtension(rowHeight, tileOrientation, seam);

            var height = yellowWindowSize.y + extension;

            // Only the vertical gap between the green window's bounds centre and its pivot is
            // kept.
            var greenWindowOffset = (yellowWindow.GreenWindow.CalculateGlobalBounds().center - yellowWindow.GreenWindow.Pivot.position).With(x: 0);
            // Both alignments must have values here, because casting a null nullable throws.
            var yellowWindowOffset = CalculateYellowWindowOffset(height, greenWindowSize.y, greenWindowOffset, (HorizontalAlignment)horizontalAlignment, (VerticalAlignment)verticalAlignment);

            // The yellow window is rebuilt as a green-width rectangle of the new height at the
            // aligned offset, and its mesh is triangulated again to match.
            yellowWindow.Polygon = new Polygon(ContourUtils.CreateRectangle(new Vector2(greenWindowSize.x, height), yellowWindowOffset, ContourType.Lines, UVType.Tile));
            yellowWindow.gameObject.GetComponent<MeshFilter>().sharedMesh = yellowWindow.Polygon.Triangulate();
            yellowWindow.Rotation = yellowWindowRotation;

            // Runs after the resize and before the new row's position is set.
            CorrectRowsIfNeeded(yellowWindow, rowHeight, (VerticalAlignment)verticalAlignment);

            var position = CalculateRowPosition(yellowWindow, tile, greenWindowSize, rowHeight, tilePolygon, rowGrow, (HorizontalAlignment)horizontalAlignment, (VerticalAlignment)verticalAlignment);
            row.transform.localPosition = position;
            // The shift moves the row in world space along the direction of its first tile's cell
            // step, mapped through the yellow window's pivot.
            row.transform.position += row.Shift * yellowWindow.Pivot.TransformVector(row.GetTile(0).RealCellGrow).normalized;

            return true;
        }

        /// <summary>
        /// Uses the yellow window only to reach its green window. The row goes into that green
        /// window's last yellow window, or into a new one, and not necessarily into this one.
        /// </summary>
        public static bool TrySpawnRowUsingTile(YellowWindow yellowWindow, Material tileMaterial,
            Polygon tilePolygon, DirectionDouble tileOrientation, Direction rowDirection,
            HorizontalAlignment? horizontalAlignment, VerticalAlignment? verticalAlignment,
            float seam, float shift, bool shiftInPercent)
        {
            return TrySpawnRowUsingTile(yellowWindow.GreenWindow, tileMaterial,
                tilePolygon, tileOrientation, rowDirection,
                horizontalAlignment, verticalAlignment,
                seam, shift, shiftInPercent);
        }

        #endregion
    }
}
