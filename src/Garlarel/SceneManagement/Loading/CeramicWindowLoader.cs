/*
 * Builds windows and their tile rows from scene data. The three window methods each create a
 * window through WindowUtils, derive its matrix, pivot and polygon with ExtractWindowData, and
 * initialize it with its ids and the hierarchy builder; black windows are also attached to their
 * parent surface. LoadTiles walks the rows stored under one yellow window id. LoadRow creates each
 * row, then builds its cells in index order as single tiles or as pattern objects holding several
 * tiles, registering each under the row. Contours and materials come from ObjectsStorage, so it
 * must be preloaded first.
 */
using System;
using System.Collections.Generic;
using Garlarel.Core;
using Garlarel.DataManagement;
using Garlarel.SceneManagement.DTOs;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using Garlarel.WallBuilding;
using UnityEngine;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicWindowLoader : MonoBehaviour
    {
        public CeramicObjectsStorage ObjectsStorage;
        public Settings Settings;

        /// <summary>
        /// With shouldSetToSurfaces, the window is passed to SetBlackWindow of every loaded surface
        /// whose GUID key equals the area's parent_guid ignoring case.
        /// </summary>
        public BlackWindow LoadBlackWindow(CeramicArea ceramicArea, HierarchyBuilder hierarchyBuilder = null, bool shouldSetToSurfaces = true)
        {
            var window = WindowUtils.CreateBlackWindow();

            ExtractWindowData(ceramicArea, ObjectsStorage, out var matrix,
                out var pivotMatrix, out var polygon);
            WindowUtils.InitWindow(window, ceramicArea.id, ceramicArea.guid, ceramicArea.parent_id,ceramicArea.parent_guid, matrix, pivotMatrix, polygon, hierarchyBuilder);

            if (shouldSetToSurfaces)
            {
                foreach (var surface in GuidDictionary.LoadedSurfaces)
                {
                    // Both sides are lower-cased, so keys stored in upper case still match the
                    // Guid's string form.
                    if (surface.Key.ToLower() == ceramicArea.parent_guid.ToString().ToLower())
                    {
                        surface.Value.SetBlackWindow(window);
                    }
                }
            }
            
            return window;
        }

        public GreenWindow LoadGreenWindow(CeramicArea ceramicArea, HierarchyBuilder hierarchyBuilder = null)
        {
            var window = WindowUtils.CreateGreenWindow();

            ExtractWindowData(ceramicArea, ObjectsStorage, out var matrix,
                out var pivotMatrix, out var polygon);
            WindowUtils.InitWindow(window, ceramicArea.id, ceramicArea.guid, ceramicArea.parent_id, ceramicArea.parent_guid, matrix, pivotMatrix, polygon, hierarchyBuilder);

            return window;
        }

        public YellowWindow LoadYellowWindow(CeramicArea ceramicArea, HierarchyBuilder hierarchyBuilder = null)
        {
            var window = WindowUtils.CreateYellowWindow();

            ExtractWindowData(ceramicArea, ObjectsStorage, out var matrix,
                out var pivotMatrix, out var polygon);
            WindowUtils.InitWindow(window, ceramicArea.id, ceramicArea.guid, ceramicArea.parent_id, ceramicArea.parent_guid, matrix, pivotMatrix, polygon, hierarchyBuilder);

            return window;
        }

        public Inset LoadInset(CeramicArea ceramicArea, HierarchyBuilder hierarchyBuilder = null)
        {
            return null;
        }

        /// <summary>
        /// Matrices are converted from Y-up left-handed data; polygon is null when the clipped
        /// shape is missing, and that null goes on to InitWindow.
        /// </summary>
        public void ExtractWindowData(CeramicArea ceramicArea, IResourceStorage resourceStorage, out Matrix4x4 matrix,
            out Matrix4x4 pivotMatrix, out Polygon polygon)
        {
            matrix = ceramicArea.local_matrix.ToUnityMatrix(CoordinateSystemOrientation.YUpLeftHanded);
            pivotMatrix = ceramicArea.pivot.ToUnityMatrix(CoordinateSystemOrientation.YUpLeftHanded);
            polygon = GetWindowPolygon(ceramicArea, resourceStorage);
        }

        /// <summary>
        /// Builds a polygon from the contours stored under the area's cliped_shape, each passed
        /// through Copier.CopyContour; logs and returns null when the name isn't found.
        /// </summary>
        public static Polygon GetWindowPolygon(CeramicArea ceramicArea, IResourceStorage resourceStorage)
        {
            if (!resourceStorage.Contours.TryGetValue(ceramicArea.cliped_shape, out var contours))
            {
                Debug.LogError("Can't find contour " + ceramicArea.cliped_shape + ".");
                return null;
            }

            var newContours = new List<Contour>();
            for (var i = 0; i < contours.Count; i++)
            {
                var contour = contours[i];
                newContours.Add(Copier.CopyContour(contour));
            }

            return new Polygon(newContours);
        }

        /// <summary>
        /// Creates one row and its cells. Every cell from every collection of row_content is paired
        /// with the sample of that collection's key, and the pairs are sorted by cell index, so
        /// objects are built and registered in index order. Each cell becomes one of three shapes:
        /// an Ungrouped Pattern when the sample has children, a single tile when its master tile
        /// has no pattern, or a Pattern holding one tile per pattern child.
        /// </summary>
        public void LoadRow(CeramicRow ceramicRow, string yellowWindowId, CeramicScene ceramicScene, HierarchyBuilder hierarchyBuilder)
        {
            var row = WindowUtils.CreateRow("Row");
            // Row position in Y-up left-handed coordinates; every tile position below is taken
            // relative to it.
            var position = ceramicRow.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);
            var rowGrow = ceramicRow.rowGrow.ToUnityVector2();
            var rowType = ceramicRow.type;
            // Swaps XY and XMY, so each maps to the other.
            if (rowType == RowType.XY)
            {
                rowType = RowType.XMY;
            }
            else if (rowType == RowType.XMY)
            {
                rowType = RowType.XY;
            }

            WindowUtils.InitRow(row, ceramicRow.id, yellowWindowId, position, rowType, rowGrow, ceramicRow.shift,
                ObjectOrigin.Imported, hierarchyBuilder);

            var cells = new List<(CeramicSample, CeramicCell)>();

            foreach (var collectionKey in ceramicRow.row_content.Keys)
            {
                var cellCollection = ceramicRow.row_content[collectionKey];
                // The collection key names its sample; the indexer throws KeyNotFoundException if
                // that sample is absent.
                var sample = ceramicScene.samples[collectionKey];

                foreach (var cell in cellCollection.instances)
                {
                    cells.Add((sample, cell));
                }
            }

            // List.Sort is not stable, so cells with equal index may come out in any order.
            cells.Sort((a, b) => a.Item2.index.CompareTo(b.Item2.index));

            foreach (var cellTuple in cells)
            {
                var sample = cellTuple.Item1;
                var cell = cellTuple.Item2;

                if (sample.children != null && sample.children.Length > 0)
                {
                    // Sample with children: the pattern object sits at the cell position, turned
                    // about its own Z axis by the cell rotation, and gets one tile per child.
                    var ungroupedPattern = WindowUtils.CreateTilePattern("Ungrouped Pattern");
                    ungroupedPattern.transform.position =
                        cell.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);
                    ungroupedPattern.transform.Rotate(0, 0, cell.rotation, Space.Self);
                    ungroupedPattern.CellGrow = sample.cellGrow.ToUnityVector2();
                    ungroupedPattern.RowGrow = sample.rowGrow.ToUnityVector2();
                    ungroupedPattern.Origin = ObjectOrigin.Imported;

                    foreach (var masterTile in sample.children)
                    {
                        if (!ceramicScene.tiles.TryGetValue(masterTile.master_id, out var ceramicTile))
                        {
                            Debug.LogError($"Tile with id \"{masterTile.master_id}\" not found.", gameObject);
                        }

                        // TryGetValue leaves material null when nothing is stored under the tile
                        // id, and the tile is created with that null.
                        ObjectsStorage.Materials.TryGetValue(masterTile.master_id, out var material);

                        // Child position minus row position, e.g. a child at (3, 1, 0) and a row
                        // at (1, 1, 0) give (2, 0, 0).
                        var tilePosition =
                            masterTile.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded) -
                            ceramicRow.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);

                        var tile = WindowUtils.CreateTile("Tile");

                        var polygon = CeramicTileLoader.GetTilePolygon(ceramicTile, ceramicScene.tiles, ObjectsStorage);

                        // Rotation adds the sample's master_rotation to the child's own, e.g. 30 +
                        // 90 = 120.
                        WindowUtils.InitTile(tile, tilePosition, masterTile.rotation + sample.master_rotation, material,
                            sample.cellGrow.ToUnityVector2(), sample.rowGrow.ToUnityVector2(), polygon,
                            ObjectOrigin.Imported);
                        // Parented with worldPositionStays false, so tilePosition and rotation are
                        // read in the pattern's local space.
                        tile.transform.SetParent(ungroupedPattern.transform, false);
                    }

                    // Registered under the row id with the cell id; no GUIDs are passed for tiles
                    // or patterns.
                    hierarchyBuilder.RegisterObject(cell.id, ceramicRow.id, null, null, ungroupedPattern.gameObject);
                }
                else
                {
                    // Single-master sample: an unknown master id logs an error and skips the cell.
                    if (!ceramicScene.tiles.TryGetValue(sample.master_id, out var tileModel))
                    {
                        Debug.LogError($"Tile with id \"{sample.master_id}\" not found.", gameObject);
                        continue;
                    }

                    if (tileModel.pattern == null)
                    {
                        ObjectsStorage.Materials.TryGetValue(sample.master_id, out var material);

                        // Single tiles have no pattern parent, so the cell position relative to
                        // the row is used directly.
                        var tilePosition = cell.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded) -
                                           ceramicRow.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);

                        var tile = WindowUtils.CreateTile("Tile");

                        var polygon = CeramicTileLoader.GetTilePolygon(tileModel, ceramicScene.tiles, ObjectsStorage);

                        // Cell rotation plus master rotation, e.g. 90 + 45 = 135.
                        WindowUtils.InitTile(tile, tilePosition, cell.rotation + sample.master_rotation, material,
                            sample.cellGrow.ToUnityVector2(), sample.rowGrow.ToUnityVector2(), polygon,
                            ObjectOrigin.Imported);

                        hierarchyBuilder.RegisterObject(cell.id, ceramicRow.id, null, null, tile.gameObject);
                    }
                    else
                    {
                        // Master tile with a pattern: built like the ungrouped case, but tiles
                        // come from the master's pattern children, and unknown child ids are
                        // logged and skipped.
                        var tilePattern = WindowUtils.CreateTilePattern("Pattern");
                        tilePattern.transform.position =
                            cell.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);
                        tilePattern.transform.Rotate(0, 0, cell.rotation, Space.Self);
                        tilePattern.CellGrow = sample.cellGrow.ToUnityVector2();
                        tilePattern.RowGrow = sample.rowGrow.ToUnityVector2();
                        tilePattern.Origin = ObjectOrigin.Imported;

                        foreach (var tileData in tileModel.pattern.children)
                        {
                            var masterName = tileData.id;
                            if (!ceramicScene.tiles.TryGetValue(masterName, out var tilePatternTile))
                            {
                                Debug.LogError($"Tile with name {masterName} not found.", gameObject);
                                continue;
                            }

                            ObjectsStorage.Materials.TryGetValue(tileData.id, out var material);

                            var tilePosition =
                                tileData.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded) -
                                ceramicRow.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);

                            var tile = WindowUtils.CreateTile("Tile");

                            var polygon = CeramicTileLoader.GetTilePolygon(tilePatternTile, ceramicScene.tiles,
                                ObjectsStorage);

                            // Cell grow comes from the master tile's pattern, while row grow still
                            // comes from the sample.
                            WindowUtils.InitTile(tile, tilePosition, tileData.rotation + sample.master_rotation, material,
                                tileModel.pattern.cellGrow.ToUnityVector2(), sample.rowGrow.ToUnityVector2(), polygon,
                                ObjectOrigin.Imported);
                            tile.transform.SetParent(tilePattern.transform, false);
                        }

                        hierarchyBuilder.RegisterObject(cell.id, ceramicRow.id, null, null, tilePattern.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the rows listed under yellowWindowId in list order; the scene loader passes only
        /// ids taken from rows.Keys, so the lookup finds them.
        /// </summary>
        public void LoadTiles(string yellowWindowId, CeramicScene ceramicScene, HierarchyBuilder hierarchyBuilder)
        {
            foreach (var ceramicRow in ceramicScene.rows[yellowWindowId])
            {
                LoadRow(ceramicRow, yellowWindowId, ceramicScene, hierarchyBuilder);
            }
        }
    }
}
