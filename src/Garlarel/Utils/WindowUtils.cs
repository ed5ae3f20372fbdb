/*
 * Builds, initialises, copies, renders and places the nested scene objects of a ceramic layout. A
 * black window holds green windows, each green window holds yellow windows, each yellow window
 * holds rows, and rows hold tiles or tile patterns, which may nest further tiles. Create methods
 * make a bare game object with its component, gizmo drawer and, for windows, a layer. Init methods
 * then fill in data and can register the object with a HierarchyBuilder. Copy methods clone with
 * Object.Instantiate and then walk source and clone in parallel by index to set fields.
 * RenderBlackWindow draws a whole black window for one frame, and SpawnBlackWindow attaches one to
 * a surface.
 */
using System.Collections.Generic;
using Garlarel.Core;
using Garlarel.Utils.Extensions;
using JetBrains.Annotations;
using SceneSelection;
using UnityEngine;

namespace Garlarel.Utils
{
    public static class WindowUtils
    {
        public static BlackWindow CreateBlackWindow()
        {
            // The three window kinds differ only in layer, gizmo color and WindowType, and a
            // yellow window also takes its row and tile limits from the settings.
            var window = CreateWindow<BlackWindow>();
            window.gameObject.layer = 15;
            AddGizmos(window.gameObject, Color.black.With(a: 0.5f));
            // SelectableWindow is always present here, because CreateWindow adds it.
            window.GetComponent<SelectableWindow>().WindowType = CeramicAreaType.Black;
            return window;
        }
        
        public static GreenWindow CreateGreenWindow()
        {
            var window = CreateWindow<GreenWindow>();
            window.gameObject.layer = 16;
            AddGizmos(window.gameObject, Color.green.With(a: 0.5f));
            window.GetComponent<SelectableWindow>().WindowType = CeramicAreaType.Green;
            return window;
        }

        public static YellowWindow CreateYellowWindow()
        {
            var window = CreateWindow<YellowWindow>();
            window.gameObject.layer = 17;
            AddGizmos(window.gameObject, Color.yellow.With(a: 0.5f));
            window.MaxRowCount = SettingsProvider.Settings.RowInYellowWindowMaxCount;
            window.MaxTileInRowCount = SettingsProvider.Settings.TileInRowMaxCount;
            window.GetComponent<SelectableWindow>().WindowType = CeramicAreaType.Yellow;
            return window;
        }

        /// <summary>
        /// Each call adds a new GizmoBoundsDrawer with the shared settings and the given color, so
        /// calling it twice on one object adds two drawers.
        /// </summary>
        private static void AddGizmos(GameObject gameObject, Color color)
        {
            var gizmoBoundsDrawer = gameObject.AddComponent<GizmoBoundsDrawer>();
            gizmoBoundsDrawer.Settings = SettingsProvider.Settings;
            gizmoBoundsDrawer.Color = color;
        }
        
        public static void InitWindow(
            AbstractWindow window,
            string ceramicId,
            System.Guid? guid,
            string parentCeramicId,
            System.Guid? parentGuid,
            Matrix4x4 matrix,
            Matrix4x4 pivotMatrix,
            Polygon polygon,
            HierarchyBuilder hierarchyBuilder = null)
        {
            // A null guid leaves the window's Guid as it was and adds nothing after the space in
            // the name.
            window.gameObject.name = $"{window.gameObject.name} {guid}";
            window.CeramicId = ceramicId;
            if (guid != null) window.Guid = (System.Guid) guid;
            // Both matrices are applied as local values: the window's relative to its parent, and
            // the pivot's relative to the window.
            window.transform.SetFromMatrix(matrix, Space.Self);
            // The window must come from CreateWindow, since Pivot is set only there.
            window.Pivot.SetFromMatrix(pivotMatrix, Space.Self);

            // Registration runs after the transforms are set and is skipped when no builder is
            // passed.
            hierarchyBuilder?.RegisterObject(ceramicId, parentCeramicId, guid, parentGuid, window.gameObject, window.Pivot.gameObject);

            window.Polygon = polygon;
            var windowMeshFilter = window.gameObject.AddComponent<MeshFilter>();
            // This runs once per window, because each call adds another MeshFilter, and the
            // polygon's triangulation becomes the filter's shared mesh.
            windowMeshFilter.sharedMesh = polygon.Triangulate();
        }

        private static TWindow CreateWindow<TWindow>() where TWindow : AbstractWindow
        {
            // The game object is named after the window's type, for example "BlackWindow", and
            // InitWindow later appends the guid to that name.
            var windowGameObject = new GameObject(typeof(TWindow).Name);

            var window = windowGameObject.AddComponent<TWindow>();
            // The collider and the SelectableWindow are linked both ways, so the window reaches
            // its collider and the selectable reaches its window.
            window.Collider = window.gameObject.AddComponent<MeshCollider>();
            window.Collider.convex = true;
            window.gameObject.AddComponent<SelectableWindow>().Window = window;
            
            var pivotGameObject = new GameObject("Pivot");
            // Passing false keeps the pivot's local values at identity, so it starts at the
            // window's origin.
            pivotGameObject.transform.SetParent(windowGameObject.transform, false);
            window.Pivot = pivotGameObject.transform;

            return window;
        }
        
        public static Row CreateRow(string name = "Row")
        {
            var rowGameObject = new GameObject(name);
            var row = rowGameObject.AddComponent<Row>();
            AddGizmos(rowGameObject, Color.magenta.With(a: 0.5f));
            return row;
        }
        
        public static void InitRow(Row row, string ceramicId, string parentCeramicId, Vector3 position, RowType type, Vector2 rowGrow, float shift, ObjectOrigin origin, HierarchyBuilder hierarchyBuilder = null)
        {
            // The row's position is set in world space. Rows register without guids and without a
            // pivot object, and the builder call is skipped when none is passed.
            row.transform.position = position;
            row.Type = type;
            row.RowGrow = rowGrow;
            row.Shift = shift;
            row.Origin = origin;
        
            hierarchyBuilder?.RegisterObject(ceramicId, parentCeramicId, null, null, row.gameObject, null);
        }
        
        public static Tile CreateTile(string name = "Tile")
        {
            var tileGameObject = new GameObject(name);
            var tile = tileGameObject.AddComponent<Tile>();
            AddGizmos(tileGameObject, Color.cyan.With(a: 0.5f));
            return tile;
        }
        
        public static void InitTile(Tile tile, Vector3 position, float rotation, Material material, Vector2 cellGrow, Vector2 rowGrow, Polygon polygon, ObjectOrigin origin)
        {
            // Tiles take a world-space position and, unlike windows and rows, are not registered
            // with a HierarchyBuilder here.
            tile.transform.position = position;
            tile.Rotation = rotation;
            tile.CellGrow = cellGrow;
            tile.RowGrow = rowGrow;
            tile.Material = material;
            tile.Polygon = polygon;
            tile.Origin = origin;
        }

        public static TilePattern CreateTilePattern(string name = "TilePattern")
        {
            var tilePatternGameObject = new GameObject(name);
            var tilePattern = tilePatternGameObject.AddComponent<TilePattern>();
            AddGizmos(tilePatternGameObject, Color.blue.With(a: 0.5f));
            return tilePattern;
        }

        public static BlackWindow CopyBlackWindow(this BlackWindow blackWindow)
        {
            // Instantiate clones the whole hierarchy, so the copy already has matching green
            // windows, yellow windows, rows and tiles, and the loops only copy fields onto them.
            // Each GetX(i) must return children in the same order on source and clone. No parent
            // is passed, so the copy lands at the scene root.
            var copy = Object.Instantiate(blackWindow.gameObject).GetComponent<BlackWindow>();
            CopyWindowProperties(blackWindow, copy);
            for (var i = 0; i < blackWindow.GreenWindowCount; i++)
            {
                var sourceGreenWindow = blackWindow.GetGreenWindow(i);
                var targetGreenWindow = copy.GetGreenWindow(i);
                CopyWindowProperties(sourceGreenWindow, targetGreenWindow);
                for (var j = 0; j < sourceGreenWindow.YellowWindowCount; j++)
                {
                    var sourceYellowWindow = sourceGreenWindow.GetYellowWindow(j);
                    var targetYellowWindow = targetGreenWindow.GetYellowWindow(j);
                    CopyWindowProperties(sourceYellowWindow, targetYellowWindow);
                    for (var k = 0; k < sourceYellowWindow.RowCount; k++)
                    {
                        var sourceRow = sourceYellowWindow.GetRow(k);
                        var targetRow = targetYellowWindow.GetRow(k);
                        CopyRowProperties(sourceRow, targetRow);
                        for (var l = 0; l < sourceRow.TileCount; l++)
                        {
                            var sourceTile = sourceRow.GetTile(l);
                            var targetTile = targetRow.GetTile(l);
                            CopyTileProperties(sourceTile, targetTile);
                        }
                    }
                }
            }
            return copy;
        }
        
        public static Row CopyRow(Row row)
        {
            // The clone is placed under the same parent as the source row, and its tiles are
            // matched to the source's by index.
            var copy = Object.Instantiate(row.gameObject, row.transform.parent).GetComponent<Row>();
            CopyRowProperties(row, copy);
            for (var i = 0; i < row.TileCount; i++)
            {
                var sourceTile = row.GetTile(i);
                var targetTile = copy.GetTile(i);
                CopyTileProperties(sourceTile, targetTile);
            }
            return copy;
        }
        
        public static AbstractTile CopyTile(AbstractTile abstractTile)
        {
            // The clone keeps the source's parent. For a pattern, CopyTileProperties fills in the
            // subtiles recursively.
            var copy = Object.Instantiate(abstractTile.gameObject, abstractTile.transform.parent).GetComponent<AbstractTile>();
            CopyTileProperties(abstractTile, copy);
            return copy;
        }
        
        public static void CopyWindowProperties(AbstractWindow sourceWindow, AbstractWindow targetWindow)
        {
            // The copy gets the source's Guid and CeramicId and shares its Polygon object, so
            // editing that polygon in place affects both windows.
            targetWindow.Polygon = sourceWindow.Polygon;
            targetWindow.CeramicId = sourceWindow.CeramicId;
            targetWindow.Guid = sourceWindow.Guid;
        }

        public static void CopyRowProperties(Row sourceRow, Row targetRow)
        {
            // Copying the name removes the "(Clone)" suffix that Instantiate adds to the root
            // object. Origin is always set to Replicated, not taken from the source.
            targetRow.name = sourceRow.name;
            targetRow.Origin = ObjectOrigin.Replicated;
            targetRow.CeramicId = sourceRow.CeramicId;
        }
        
        public static void CopyTileProperties<TTile>(TTile sourceTile, TTile targetTile) where TTile : AbstractTile
        {
            targetTile.name = sourceTile.name;
            targetTile.Origin = ObjectOrigin.Replicated;
            
            // A Tile gets the source's polygon and material. If source and target differ in kind,
            // only the name and origin are set.
            if (targetTile is Tile target && sourceTile is Tile source)
            {
                target.Polygon = source.Polygon;
                target.Material = source.Material;
            }
            else if (targetTile is TilePattern tilePattern && sourceTile is TilePattern sourceTilePattern)
            {
                // Recursion handles patterns nested in patterns to any depth, with subtiles
                // matched by index.
                for (var l = 0; l < tilePattern.TileCount; l++)
                {
                    var sourceSubtile = sourceTilePattern.GetTile(l);
                    var targetSubtile = tilePattern.GetTile(l);
                    CopyTileProperties(sourceSubtile, targetSubtile);
                }
            }
        }

        // The meshes RenderBlackWindow drew in the frame _drawnFrame; they are rendered by the
        // end of that frame.
        private static readonly List<Mesh> DrawnMeshes = new List<Mesh>();
        private static int _drawnFrame;

        /// <summary>
        /// Draws through Graphics.DrawMesh, which renders for one frame only, so this must be
        /// called every frame. A new mesh is triangulated per tile on each call, and the first call
        /// of a frame destroys those of an earlier frame.
        /// </summary>
        public static void RenderBlackWindow(BlackWindow blackWindow, int layer)
        {
            if (_drawnFrame != Time.frameCount)
            {
                // Calls later in the same frame keep adding to the list, so several black windows
                // can be drawn in one frame and their meshes are freed together on the next
                // frame's first call.
                DrawnMeshes.ForEach(Object.Destroy);
                DrawnMeshes.Clear();
                _drawnFrame = Time.frameCount;
            }

            // The queue flattens the hierarchy. Every row's tiles are enqueued, and each pattern
            // pushes its subtiles back onto the queue, so nested patterns are drawn at any depth
            // without recursion.
            var abstractTilesQueue = new Queue<AbstractTile>();
            foreach (var greenWindow in blackWindow.GetGreenWindows())
            {
                foreach (var yellowWindow in greenWindow.GetYellowWindows())
                {
                    foreach (var row in yellowWindow.GetRows())
                    {
                        foreach (var abstractTile in row.GetTiles())
                        {
                            abstractTilesQueue.Enqueue(abstractTile);
                        }
                    }
                }
            }

            while (abstractTilesQueue.Count > 0)
            {
                var abstractTile = abstractTilesQueue.Dequeue();
                if (abstractTile is Tile tile)
                {
                    var mesh = tile.Polygon.Triangulate();
                    DrawnMeshes.Add(mesh);
                    // Each tile is drawn with its own world matrix and material on the given
                    // layer, so a pattern holding two tiles produces two DrawMesh calls.
                    Graphics.DrawMesh(mesh, tile.transform.localToWorldMatrix, tile.Material, layer);
                }
                else if (abstractTile is TilePattern tilePattern)
                {
                    foreach (var subtile in tilePattern.GetTiles())
                    {
                        abstractTilesQueue.Enqueue(subtile);
                    }
                }
            }
        }

        public static void SpawnBlackWindow(BlackWindow blackWindow, Surface surface, Vector3 pivotPosition)
        {
            // The window is placed under the surface mesh's child named "Container". Passing false
            // keeps the window's local values.
            blackWindow.transform.SetParent(surface.Mesh.gameObject.transform.Find("Container"), false);
            surface.SetBlackWindow(blackWindow);
            // With(z: 0) keeps the pivot in the window's local XY plane, so (3, 4, 7) becomes (3,
            // 4, 0).
            blackWindow.Pivot.localPosition = pivotPosition.With(z: 0);
            
            // SurfaceWindowsChanger recalculates the surface's windows only when the surface has a
            // mesh.
            if (surface.Mesh != null)
            {
                WindowsChanging.SurfaceWindowsChanger.Change(surface);
            }
        }
    }
}
