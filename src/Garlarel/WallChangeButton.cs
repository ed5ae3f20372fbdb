/*
 * Lets the user drag a copy of an existing black window onto wall surfaces while tile edit mode is
 * on. The copy carries the black window's green windows, yellow windows and tiles. A pointer press
 * rebuilds the chosen area as a hidden template. Each frame after that, a raycast from the mouse
 * picks a surface, a fresh copy of the template is placed at the hit point, and one black window
 * already on that surface is hidden and held aside. Releasing the left button keeps the copy and
 * destroys the template and the held-aside window. If the ray hits no surface, the copy is
 * destroyed and the held-aside window is restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garlarel.SceneManagement.DTOs;
using Garlarel.SceneManagement.Loading;
using Garlarel.UI;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using Garlarel.WallBuilding;
using WindowsChanging;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Garlarel
{
    public class WallChangeButton : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Hidden template built on pointer down. Update does nothing while it is null. Once it is
        /// destroyed, Unity's overloaded null check treats it as null, so Update goes idle again.
        /// </summary>
        private BlackWindow _originalBlackWindow;
        private BlackWindow _currentBlackWindow;
        private SceneSelection.SelectableSurface _currentSelectableSurface;
        /// <summary>
        /// Black window taken off the hovered surface while the copy is shown there. It is restored
        /// when the cursor leaves that surface, or destroyed on release.
        /// </summary>
        private BlackWindow _oldBlackWindow;
        public string DraggingWindowGuid;
        public CeramicSceneLoader SceneLoader;
        public CeramicWindowLoader WindowLoader;

        public void OnPointerDown(PointerEventData eventData)
        {
            // Works only in tile edit mode, and only for the first area whose guid string matches
            // DraggingWindowGuid ignoring case. If no area matches, nothing is built.
            if (TileEditToggle.TileEditMode)
            {
                foreach (var (index, ceramicArea) in SceneLoader.CeramicScene.areas.Enumerate())
                {
                    if (ceramicArea.guid.Value.ToString().ToLower() == DraggingWindowGuid.ToLower())
                    {
                        var abstractWindows = new List<AbstractWindow>();
                        HierarchyBuilder hierarchyBuilder =
                            new HierarchyBuilder(SettingsProvider.Settings.PriorIdType);

                        // The window is loaded without being placed on surfaces, so the template
                        // exists only as a hidden object until Update copies it onto one.
                        var copyBlackWindow = WindowLoader.LoadBlackWindow(ceramicArea, shouldSetToSurfaces: false);
                        hierarchyBuilder.RegisterObject(copyBlackWindow.CeramicId, null, copyBlackWindow.Guid, null,
                            copyBlackWindow.gameObject, copyBlackWindow.Pivot.gameObject);

                        abstractWindows.Add(copyBlackWindow);

                        // Areas form a tree through parent_id. Direct children of the black area
                        // load as green windows, and their children load as yellow windows with
                        // tiles. Deeper levels are not loaded.
                        foreach (var ceramicAreaChild in FindAreaChildren(ceramicArea,
                            SceneLoader.CeramicScene.areas))
                        {
                            var greenWindow = WindowLoader.LoadGreenWindow(ceramicAreaChild, hierarchyBuilder);
                            abstractWindows.Add(greenWindow);

                            foreach (var areaChild in FindAreaChildren(ceramicAreaChild, SceneLoader.CeramicScene.areas))
                            {
                                var yellowWindow = WindowLoader.LoadYellowWindow(areaChild, hierarchyBuilder);
                                abstractWindows.Add(yellowWindow);
                                WindowLoader.LoadTiles(areaChild.id, SceneLoader.CeramicScene, hierarchyBuilder);
                            }
                        }

                        // Build runs after every object is registered, and Init runs only after
                        // Build.
                        hierarchyBuilder.Build();

                        foreach (var abstractWindow in abstractWindows)
                        {
                            abstractWindow.Init();
                        }
                        
                        _originalBlackWindow = copyBlackWindow;
                        _originalBlackWindow.gameObject.SetActive(false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields, in array order, every area whose parent_id equals the given area's id.
        /// Each call scans the whole array.
        /// </summary>
        private IEnumerable<CeramicArea> FindAreaChildren(CeramicArea ceramicArea, CeramicArea[] ceramicAreas)
        {
            foreach (var area in ceramicAreas)
            {
                if (area.parent_id == ceramicArea.id)
                {
                    yield return area;
                }
            }
        }

        private void Update()
        {
            if (_originalBlackWindow == null)
            {
                return;
            }
            
            var inputRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            // Only colliders on the Surface layer within 20 units of the camera count.
            if(Physics.Raycast(inputRay, out RaycastHit hit, 20f, LayerMask.GetMask("Surface")))
            {
                var selectableSurface  = hit.transform.GetComponent<SceneSelection.SelectableSurface>();

                // When the hovered surface changes, including from none, the previous surface
                // first gets its own black window back. The copy is then rebuilt for the new
                // surface.
                if (selectableSurface != _currentSelectableSurface)
                {
                    if (_oldBlackWindow != null)
                    {
                        if(_currentSelectableSurface != null)
                            _currentSelectableSurface.Surface.SetBlackWindow(_oldBlackWindow);
                        _oldBlackWindow.gameObject.SetActive(true);
                        _oldBlackWindow = null;
                    }
                
                    _currentSelectableSurface = selectableSurface;

                    var blackWindowsOnSurface = _currentSelectableSurface.GetComponentsInChildren<BlackWindow>();

                    // If several black windows are on the surface, the last one found that is
                    // neither the template nor the copy is the one held aside.
                    foreach (var blackWindow in blackWindowsOnSurface)
                    {
                        if (blackWindow != _originalBlackWindow && blackWindow != _currentBlackWindow)
                        {
                            _oldBlackWindow = blackWindow;
                        }
                    }
                    
                    if (_oldBlackWindow != null)
                    {
                        _oldBlackWindow.gameObject.SetActive(false);
                    }
                
                
                    if (_currentBlackWindow != null)
                    {
                        DestroyImmediate(_currentBlackWindow.gameObject);
                    }
                
                
                    // The template is active only while it is copied and the copy is initialised,
                    // then it is hidden again.
                    _originalBlackWindow.gameObject.SetActive(true);
                    _currentBlackWindow = _originalBlackWindow.CopyBlackWindow();
                
                    _currentBlackWindow.Init();
                
                
                    _originalBlackWindow.gameObject.SetActive(false);
                }
                
                // Moves the hit point into the copy's local space, then shifts it by the pivot
                // offset minus the bounds centre. For example, a pivot at (0,0,0) and a bounds
                // centre at (1,0.5,0) shift the point by (-1,-0.5,0).
                var newWindowPosition = _currentBlackWindow.transform.InverseTransformPoint(hit.point)+_originalBlackWindow.Pivot.localPosition-_originalBlackWindow.CalculateLocalBounds().center;
                
                WindowUtils.SpawnBlackWindow(_currentBlackWindow, selectableSurface.Surface, newWindowPosition);
                
                // The yellow window meshes are rebuilt after every move so their tiles follow the
                // new position.
                foreach (var yellowWindow in _currentBlackWindow.GetComponentsInChildren<YellowWindow>())
                {
                    WindowUpdater.Instance.UpdateCombinedMesh(yellowWindow);
                }
            }
            else
            {
                // With no surface under the cursor, the held-aside window goes back on the surface
                // it came from and the copy is destroyed.
                if (_oldBlackWindow != null)
                {
                    _currentSelectableSurface.Surface.SetBlackWindow(_oldBlackWindow);
                    _oldBlackWindow.gameObject.SetActive(true);
                    _oldBlackWindow = null;
                }
                
                _currentSelectableSurface = null;
                
                if (_currentBlackWindow != null)
                {
                    DestroyImmediate(_currentBlackWindow.gameObject);
                }
            }

            // On release, the copy stays where it was last placed. The window it replaced and the
            // template are destroyed, and the destroyed template makes later Update calls return
            // early.
            if (!Input.GetKey(KeyCode.Mouse0))
            {
                if(_oldBlackWindow != null)
                    DestroyImmediate(_oldBlackWindow.gameObject);
                DestroyImmediate(_originalBlackWindow.gameObject);
                _currentBlackWindow = null;
                _currentSelectableSurface = null;
            }
        }
    }
}
