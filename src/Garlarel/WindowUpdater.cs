/*
 * Keeps the tile meshes of yellow windows and painters in step with the scene. After a scene is
 * built, or after a wall move, object move or arrow field edit, UpdateAllWindowsAsync re-lays the
 * windows on every loaded surface. It then merges each yellow window's tiles into one CombinedMesh
 * child and builds each painter's CombinedMesh from the yellow windows of the surface it
 * references, reporting progress per cut tile. Each frame, Update can also grow and cut yellow
 * windows, depending on the settings and the Ctrl+W hotkeys. The static _manualStop flag and the
 * _updating flag let a new full update interrupt one in progress, and Stop sets the same request
 * from outside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garlarel.Core;
using Garlarel.DataManagement;
using Garlarel.SceneManagement.DTOs;
using Garlarel.SceneManagement.Loading;
using Selection;
using Garlarel.UI;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using Garlarel.WallBuilding;
using WindowsChanging;
using Garlarel.SceneManagement;
using UnityEngine;

namespace Garlarel
{
    public class WindowUpdater : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last instance to wake is the one other code reaches.
        /// </summary>
        public static WindowUpdater Instance;

        /// <summary>
        /// True while UpdateAllWindowsAsync is doing its work. A new call that finds it set asks
        /// the running update to stop.
        /// </summary>
        private bool _updating;

        /// <summary>
        /// Static stop request. A running update checks it after each yellow window, and clears it
        /// when it ends, which releases any call waiting on it.
        /// </summary>
        private static bool _manualStop;
        
        public Settings Settings;

        public CeramicSceneLoader SceneLoader;

        public static void Stop()
        {
            _manualStop = true;
        }

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            // Only the scene-built handler also clears the object storage and refreshes a panel
            // list view. The other three handlers create a new notifier wired to the UI progress
            // display.
            SceneLoader.SceneBuildedEvent += async (progressNotifier) =>
            {
                await UpdateAllWindowsAsync(progressNotifier);
                UIController.Instance.Hide();

                CeramicObjectsStorage.Instance.Clear();
                
                FindObjectOfType<PanelListView>()?.UpdateView();
            };

            ArrowInputFieldHandler.OnEndEdit += async () =>
            {
                var progressNotifier = new ProgressNotifier();
                progressNotifier.OnProgress += UIController.Instance.OnProgress;

                await UpdateAllWindowsAsync(progressNotifier);
                UIController.Instance.Hide();
            };

            WallMouseMover.OnEndEdit += async () =>
            {
                var progressNotifier = new ProgressNotifier();
                progressNotifier.OnProgress += UIController.Instance.OnProgress;

                await UpdateAllWindowsAsync(progressNotifier);
                UIController.Instance.Hide();
            };

            ObjectMouseMover.WindowUpdate += async () =>
            {
                var progressNotifier = new ProgressNotifier();
                progressNotifier.OnProgress += UIController.Instance.OnProgress;

                await UpdateAllWindowsAsync(progressNotifier);
                UIController.Instance.Hide();
            };
        }

        void Update()
        {
            // Without a hotkey, amount stays int.MaxValue and no direction is set. Each matching
            // hotkey below sets a single step. If several match in one frame, the last one checked
            // wins.
            int amount = int.MaxValue;
            Direction? growDirection = null;
            // && binds tighter than ||, so this is EveryFrame, or Manual together with Ctrl+W.
            bool shouldUpdate = Settings.YellowWindowUpdateMode.HasFlag(YellowWindowUpdateMode.EveryFrame)
                         || Settings.YellowWindowUpdateMode.HasFlag(YellowWindowUpdateMode.Manual)
                         && InputUtils.GetHotkeyDown(KeyCode.LeftControl, KeyCode.W);

            if (InputUtils.GetHotkeyDown(KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.W))
            {
                amount = 1;
            }

            if (InputUtils.GetHotkeyDown(KeyCode.LeftControl, KeyCode.UpArrow, KeyCode.W))
            {
                amount = 1;
                growDirection = Direction.N;
            }

            if (InputUtils.GetHotkeyDown(KeyCode.LeftControl, KeyCode.RightArrow, KeyCode.W))
            {
                amount = 1;
                growDirection = Direction.E;
            }

            if (InputUtils.GetHotkeyDown(KeyCode.LeftControl, KeyCode.DownArrow, KeyCode.W))
            {
                amount = 1;
                growDirection = Direction.S;
            }

            if (InputUtils.GetHotkeyDown(KeyCode.LeftControl, KeyCode.LeftArrow, KeyCode.W))
            {
                amount = 1;
                growDirection = Direction.W;
            }

            // Canvas surfaces still grow and cut their yellow windows, but get no combined mesh
            // here.
            if (shouldUpdate)
            {
                foreach (var surface in GuidDictionary.LoadedSurfaces.Values)
                {
                    if (surface.Mesh != null)
                    {
                        foreach (var yellowWindow in surface.Mesh.gameObject.GetComponentsInChildren<YellowWindow>())
                        {
                            yellowWindow.GrowAndCut(amount, growDirection);
                            if (surface.Type != CeramicSurfaceType.Canvas)
                            {
                                UpdateCombinedMesh(yellowWindow);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds a painter's CombinedMesh from yellow windows that usually belong to another
        /// surface. For each window, a temporary object takes the green window's pose and is
        /// shifted by the painter offset. Its pose is then re-expressed through the painter and
        /// black window pivot transforms, and the tiles are cut against it.
        /// </summary>
        public void UpdateCombinedMesh(IEnumerable<YellowWindow> yellowWindows, Painter painter, Surface surface)
        {
            var painterGo = new GameObject();
            List<IPolygonWithMaterial> tiles = new List<IPolygonWithMaterial>();
            
            foreach (var yellowWindow in yellowWindows)
            {
                painterGo.transform.position = yellowWindow.GreenWindow.transform.position;
                painterGo.transform.rotation = yellowWindow.GreenWindow.transform.rotation;
                // painterGo has no parent, so its local position is its world position and the
                // offset is added along world X and Y.
                painterGo.transform.localPosition += new Vector3(painter.Offset.x, painter.Offset.y, 0);

                // The matrices apply right to left. painterGo's space goes to world, the painter's
                // local-to-world is applied on top, and the result is taken into the black window
                // pivot's local space.
                var matrix = painter.BlackWindow.Pivot.transform.worldToLocalMatrix * painter.transform.localToWorldMatrix * painterGo.transform.localToWorldMatrix;
                painterGo.transform.SetFromMatrix(matrix);
                
                // The cut outline is the painter polygon intersected with its black window
                // polygon, each in its own transform. It does not depend on the yellow window.
                var polygon = painter.Polygon.ApplyBooleanOperation(painter.BlackWindow.Polygon, BooleanOperation.Intersection, painter.transform, painter.BlackWindow.transform);
                
                
                polygon.DebugDraw(Color.blue, painter.transform.localToWorldMatrix, 10000f);
                
                if (Settings.EnableTileCutting)
                {
                    tiles.AddRange(TileCutter.CutTilesOfWindow(yellowWindow, polygon, painterGo.transform));
                }
                else
                {
                    // Without tile cutting, the Tile components are used whole.
                    tiles.AddRange(new List<IPolygonWithMaterial>(yellowWindow.GetComponentsInChildren<Tile>()));
                }
            }
            
            DestroyImmediate(painterGo);
            
            if(tiles == null)
                return;
            
            // The CombinedMesh child is created once, with a filter, renderer, collider and
            // selectable, and is reused on later calls.
            var combinedMesh = painter.transform.Find("CombinedMesh");

            if (combinedMesh == null)
            {
                var combinedMeshGo = new GameObject("CombinedMesh")
                {
                    layer = LayerMask.NameToLayer("CombinedMesh")
                };
                
                combinedMesh = combinedMeshGo.transform;
                combinedMesh.SetParent(painter.transform, false);
                combinedMesh.Translate(0, 0, -Settings.TileSurfaceZOffset, Space.Self);

                combinedMeshGo.AddComponent<MeshFilter>();

                combinedMeshGo.AddComponent<MeshRenderer>();

                combinedMeshGo.AddComponent<MeshCollider>();

                combinedMeshGo.AddComponent<CombinedMeshSelectable>();
            }

            var involute = painter.Involute;
            // The rotation is the per-axis difference between the Euler angles of the surface's
            // and the involute's coordinate systems.
            combinedMesh.transform.rotation =
                Quaternion.Euler(surface.CoordinateSystem.Rotation.eulerAngles -
                                 involute.CoordinateSystem.Rotation.eulerAngles);

            // This is assigned on every call and replaces the whole local position, including the
            // z set by Translate when the child was created.
            combinedMesh.localPosition = new Vector3(-painter.Offset.x, -painter.Offset.y, -0.001f);

            // Vertices are expressed relative to the involute mesh transform, not the painter's.
            var combinedMeshHolder =
                SingleMeshCreator.Combine(tiles, out var materials, out var trianglesParents, painter.Involute.Mesh.transform, false);

            // The mesh of the previous build is no longer used once it is replaced.
            Destroy(combinedMesh.GetComponent<MeshFilter>().sharedMesh);
            // The same mesh feeds both the filter and the collider, so raycasts hit the drawn
            // tiles.
            combinedMesh.GetComponent<MeshFilter>().sharedMesh = combinedMeshHolder;
            combinedMesh.GetComponent<MeshRenderer>().materials = materials.ToArray();
            combinedMesh.GetComponent<MeshCollider>().sharedMesh = combinedMeshHolder;
            combinedMesh.GetComponent<CombinedMeshSelectable>().TriangleParents = trianglesParents;
        }

        /// <summary>
        /// Merges one yellow window's tiles into a CombinedMesh child of that window. The child
        /// sits TileSurfaceZOffset along the window's local -Z, and that offset is kept because the
        /// local position is not reassigned here.
        /// </summary>
        public void UpdateCombinedMesh(YellowWindow yellowWindow)
        {
            List<IPolygonWithMaterial> tiles;
            if (Settings.EnableTileCutting)
            {
                tiles = TileCutter.CutTilesOfWindow(yellowWindow);
            }
            else
            {
                tiles = new List<IPolygonWithMaterial>(yellowWindow.GetComponentsInChildren<Tile>());
            }
            
            // A null tile list leaves the existing combined mesh untouched.
            if(tiles == null)
                return;
            
            var combinedMeshHolder =
                SingleMeshCreator.Combine(tiles, out var materials, out var trianglesParents, yellowWindow.transform);

            var combinedMesh = yellowWindow.transform.Find("CombinedMesh");

            if (combinedMesh == null)
            {
                var combinedMeshGo = new GameObject("CombinedMesh")
                {
                    layer = LayerMask.NameToLayer("CombinedMesh")
                };
                
                combinedMesh = combinedMeshGo.transform;
                combinedMesh.SetParent(yellowWindow.transform, false);
                combinedMesh.Translate(0, 0, -Settings.TileSurfaceZOffset, Space.Self);

                combinedMeshGo.AddComponent<MeshFilter>();

                combinedMeshGo.AddComponent<MeshRenderer>();

                combinedMeshGo.AddComponent<MeshCollider>();

                combinedMeshGo.AddComponent<CombinedMeshSelectable>();
            }

            // The mesh of the previous build is no longer used once it is replaced.
            Destroy(combinedMesh.GetComponent<MeshFilter>().sharedMesh);
            combinedMesh.GetComponent<MeshFilter>().sharedMesh = combinedMeshHolder;
            combinedMesh.GetComponent<MeshRenderer>().materials = materials.ToArray();
            combinedMesh.GetComponent<MeshCollider>().sharedMesh = combinedMeshHolder;
            combinedMesh.GetComponent<CombinedMeshSelectable>().TriangleParents = trianglesParents;
        }

        public async Task UpdateAllWindowsAsync(ProgressNotifier progressNotifier = null)
        {
            int tileCount = 0;
            int tileNumber = 0;
            // Counts cut tiles and advances the progress by 1/tileCount each time. With 200 tiles,
            // each cut adds 0.005, and the 37th cut shows "Updating tiles 37/200.".
            void TileCuttedCallback()
            {
                tileNumber++;
                progressNotifier?.UpdateText($"Updating tiles {tileNumber}/{tileCount}.");
                progressNotifier?.UpdateProgress(1f/tileCount);
            }

            // A stop request left over from Stop, with no update running, is discarded first.
            if (_manualStop) _manualStop = false;

            // If another update is running, it is asked to stop. This call then yields until that
            // update clears the flag on its way out.
            if (_updating)
            {
                _manualStop = true;
            }

            while (_manualStop)
            {
                await Task.Yield();
            }

            _updating = true;

            try
            {
                var startTime = DateTime.Now;

                foreach (var surface in GuidDictionary.LoadedSurfaces.Values)
                {
                    if (surface.Mesh != null)
                    {
                        // Windows are re-laid on every surface before any tiles are counted or
                        // cut.
                        SurfaceWindowsChanger.Change(surface);
                    }
                }
            
                tileCount = 0;
    
                // tileCount is the number of Tile components under every surface mesh after the
                // re-lay.
                foreach (var surface in GuidDictionary.LoadedSurfaces.Values)
                {
                    if (surface.Mesh != null)
                    {
                        tileCount += surface.Mesh.GetComponentsInChildren<Tile>().Length;
                    }
                }

                TileCutter.TileCutted += TileCuttedCallback;

                foreach (var surface in GuidDictionary.LoadedSurfaces.Values)
                {
                    if (surface.Mesh != null)
                    {
                        if (surface.Type != CeramicSurfaceType.Canvas)
                        {
                            foreach (var yellowWindow in surface.Mesh.gameObject.GetComponentsInChildren<YellowWindow>())
                            {
                                UpdateCombinedMesh(yellowWindow);
                                // An interruption takes effect only between yellow windows. The
                                // painter pass of a surface does not check the flag.
                                if (_manualStop)
                                {
                                    Debug.Log($"Tile cutting interrupted and finished in {DateTime.Now - startTime}.",
                                        gameObject);
                                    _manualStop = false;
                                    _updating = false;
                                    TileCutter.TileCutted -= TileCuttedCallback;
                                    return;
                                }
                            }
                        }
                    
                        foreach (var painter in surface.Mesh.gameObject.GetComponentsInChildren<Painter>())
                        {
                            // A painter without an Involute gets it from LoadedSurfaces by
                            // InvoluteGuid. A painter with no guid is skipped.
                            if (painter.Involute == null)
                            {
                                if (painter.InvoluteGuid == null)
                                {
                                    continue;
                                }
                                painter.Involute = GuidDictionary.LoadedSurfaces[painter.InvoluteGuid];
                            }
                        
                            var windows = painter.Involute.Mesh.gameObject.GetComponentsInChildren<YellowWindow>();
                        
                            // Painters are processed on canvas surfaces too, using the yellow
                            // windows of the involute surface.
                            UpdateCombinedMesh(windows, painter, surface);
                        }
                    }
                }

                // The handler is unsubscribed on every exit so repeated updates do not count tiles
                // twice.
                TileCutter.TileCutted -= TileCuttedCallback;

                Debug.Log($"Tile cutting finished in {DateTime.Now - startTime}.", gameObject);

                _manualStop = false;
                _updating = false;
            }
            catch
            {
                // A failed update is ended as the others are, so a later update does not wait for it.
                TileCutter.TileCutted -= TileCuttedCallback;
                _manualStop = false;
                _updating = false;
                throw;
            }
        }
    }
}
