/*
 * Builds a Unity scene from a JSON scene file in a fixed sequence of stages. LoadSceneAsync reads
 * and parses the file and keeps only the scene under SceneContainerKey. It preloads resources into
 * ObjectsStorage, then, as Settings allow, creates objects, windows and their tile rows, wallpaper
 * painters, wall containers, lights and reflections. Windows, tiles, painters and walls register
 * with one HierarchyBuilder, whose Build runs after all of them and before windows are
 * initialized. Progress goes through an optional ProgressNotifier in weighted sub-stages, events
 * fire after preloading, objects, windows and at the end, and IsLoading blocks a second load while
 * one runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Garlarel.Core;
using Garlarel.ContourManipulation;
using Garlarel.DataManagement;
using Garlarel.LightManagement;
using Garlarel.MeshBuilding;
using Garlarel.SceneManagement.DTOs;
using Garlarel.UI;
using Garlarel.Utils.Extensions;
using Garlarel.WallBuilding;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicSceneLoader : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake, so with several instances it points to the one whose Awake ran last.
        /// </summary>
        public static CeramicSceneLoader Instance;
        public CeramicMeshLoader MeshLoader;
        public CeramicContourLoader ContourLoader;
        public CeramicObjectLoader ObjectLoader;
        public CeramicWindowLoader WindowLoader;
        public CeramicWallpaperLoader WallpaperLoader;
        public CeramicLightLoader LightLoader;
        public CeramicReflectionLoader ReflectionLoader;
        /// <summary>
        /// Its LoadObjects, LoadTiles, LoadLights and LoadReflections flags switch whole stages of
        /// LoadSceneAsync on or off, and PriorIdType configures the hierarchy builder.
        /// </summary>
        public Settings Settings;

        /// <summary>
        /// Top-level key of the scene file's JSON object whose value is taken as the scene; a file
        /// without this key stops the load with a logged error.
        /// </summary>
        public string SceneContainerKey;
        /// <summary>
        /// Cleared and re-initialized with the data provider at the start of every load, then
        /// filled by PreloadResourcesAsync; the wallpaper loader is handed this storage to look up
        /// contours.
        /// </summary>
        public CeramicObjectsStorage ObjectsStorage;

        /// <summary>
        /// True from the start of a load until it finishes, fails, or stops on a parse error;
        /// guards against overlapping loads.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// Replaced on each successful parse and kept afterwards; the later stages read it directly
        /// rather than taking it as a parameter.
        /// </summary>
        public CeramicScene CeramicScene { get; private set; }
        public event Action<CeramicScene> SceneLoadedEvent;
        public event Action ObjectsLoadedEvent;

        /// <summary>
        /// A public delegate field rather than an event, invoked last with the notifier, after a
        /// final Down(0.25f) that has no matching Up in this class.
        /// </summary>
        public Action<ProgressNotifier> SceneBuildedEvent;
        /// <summary>
        /// Static, so handlers need no reference to an instance; raised after window initialization
        /// whenever LoadTiles is on, even if the scene had no areas.
        /// </summary>
        public static event Action WindowsLoaded;


        private void Awake()
        {
            Instance = this;
        
        }

        /// <summary>
        /// A call made while another load is running returns at once and does nothing. A failed
        /// load clears IsLoading, so later loads are not refused.
        /// </summary>
        public async Task LoadAsync(string scenePath, string resourcePath,
            IDataProvider dataProvider, ProgressNotifier progressNotifier = null)
        {
            try { await LoadSceneAsync(scenePath, resourcePath, dataProvider, progressNotifier); }
            catch { IsLoading = false; throw; }
        }

        /// <summary>
        /// Runs every stage in order on the calling context; it awaits only on parsing, preloading
        /// and the per-item yields inside object and tile loading, so the remaining stages run
        /// without yielding.
        /// </summary>
        private async Task LoadSceneAsync(string scenePath, string resourcePath,
            IDataProvider dataProvider, ProgressNotifier progressNotifier = null)
        {
            // A second call while loading returns a completed task without touching the running
            // load's state.
            if (IsLoading)
            {
                return;
            }
        
            IsLoading = true;

            var startTime = DateTime.Now;

            // The file name without extension names the root object, e.g. "rooms/kitchen.json"
            // gives "kitchen".
            var sceneName = Path.GetFileNameWithoutExtension(scenePath);

        
            var sceneRoot = new GameObject(sceneName);
            // One builder collects every window, tile, painter and wall registration of this load
            // until Build is called below.
            var hierarchyBuilder = new HierarchyBuilder(Settings.PriorIdType);

            // Storage is reset before the new data provider is attached, then filled by the
            // preload below.
            ObjectsStorage.Clear();
            ObjectsStorage.Init(dataProvider);


            // Static per-load record of created objects and lights paired with their source data,
            // filled by LoadObjectsAsync and LoadLights.
            LoadedSceneData.Clear();

            progressNotifier?.UpdateText("Loading jscene");

            try
            {
                CeramicScene = await ParseSceneAsync(scenePath, dataProvider);
            }
            catch (CeramicSceneLoadingException exception)
            {
                var lineData = exception.SceneContent.Split('\n')[exception.LineNumber - 1];
                Debug.LogError(exception.Message + ":\n" + lineData, gameObject);
                // Returns instead of rethrowing, so LoadAsync's catch is not reached and the
                // caller's task completes normally; the error shows only in the log.
                IsLoading = false;
                return;
            }

            // Progress weights: 0.01 here, then sub-stages of 0.25 (preload), 0.25 (objects) and
            // 0.24 (tiles), each opened by Down and closed by Up, plus a last 0.25 left open,
            // adding up to 1.0.
            progressNotifier?.UpdateProgress(0.01F);

            progressNotifier?.Down(0.25f);
            await ObjectsStorage.PreloadResourcesAsync(resourcePath, CeramicScene, progressNotifier);
            progressNotifier?.Up();

            // Raised once resources are preloaded and before any scene object is built, so
            // handlers see the parsed data but no instances yet.
            SceneLoadedEvent?.Invoke(CeramicScene);

            // The environment cubemap is loaded only when the scene has one.
            if (CeramicScene.environment != null)
                CubemapLoader.Instance.Load(resourcePath, CeramicScene.environment);

            if (Settings.LoadObjects)
            {
                progressNotifier?.Down(0.25f);
                await LoadObjectsAsync(progressNotifier);
                progressNotifier?.Up();

                // Raised only when LoadObjects is on, after every object has been created.
                ObjectsLoadedEvent.Invoke();
            }

            List<AbstractWindow> windows = null;
            if (Settings.LoadTiles)
            {
                // Windows are created and registered now, before the tile rows that name their
                // yellow window ids, but their Init waits until after Build.
                windows = LoadWindowsAndInsets(hierarchyBuilder);

                progressNotifier?.Down(0.24f);
                await LoadTilesAsync(hierarchyBuilder, progressNotifier);
                progressNotifier?.Up();
            }

            // Painters are loaded whenever present, independent of any setting; the wallpaper
            // loader also hides canvas surfaces.
            if (CeramicScene.painters != null)
            {
                WallpaperLoader.Load(CeramicScene.painters, ObjectsStorage, hierarchyBuilder);
            }

            // Runs after windows, tiles and painters are registered; adds a registered container
            // for each loaded surface that has a mesh.
            UseOverridedWalls(hierarchyBuilder);

            // Build runs once here, after every registration of this load.
            hierarchyBuilder.Build();

            if (Settings.LoadTiles)
            {
                // windows is null when the scene has no areas.
                if (windows != null)
                {
                    InitWindows(windows);
                }

                WindowsLoaded?.Invoke();
            }

            // Lights come after Build; each light's range is fitted to the room that contains it.
            if (Settings.LoadLights)
            {
                LoadLights();
            }

            if (Settings.LoadReflections)
            {
                LoadReflections();
            }

            Debug.Log($"Scene building finished in {DateTime.Now - startTime}.", gameObject);

            // Cleared before the final events, so a SceneBuildedEvent handler is not refused if it
            // starts another load.
            IsLoading = false;
            progressNotifier?.Down(0.25f);

            SceneBuildedEvent?.Invoke(progressNotifier);
        }

        /// <summary>
        /// Reads the whole stream as text, deserializes it as a map from container names to scenes,
        /// and turns JSON errors into CeramicSceneLoadingException carrying the text and error
        /// position for the caller's log.
        /// </summary>
        private async Task<CeramicScene> ParseSceneAsync(string scenePath, IDataProvider dataProvider)
        {
            var fs = await dataProvider.GetStreamAsync(scenePath);

            // The stream is disposed when reading ends, whether parsing succeeds or throws.
            using (fs)
            {
                using (var reader = new StreamReader(fs))
                {
                    var content = reader.ReadToEnd();
                    try
                    {
                        var loadedScenes = JsonConvert.DeserializeObject<Dictionary<string, CeramicScene>>(content);
                        // The file is a dictionary of scenes, and only the entry under
                        // SceneContainerKey is used. An empty or "null" document makes
                        // loadedScenes null, which is reported as a missing container.
                        if (loadedScenes != null && loadedScenes.TryGetValue(SceneContainerKey, out var loadedScene))
                        {
                            return loadedScene;
                        }
                        else
                        {
                            // Line and position 1 point at the file start, since this error
                            // concerns the whole document rather than one character.
                            throw new CeramicSceneLoadingException(
                                "Scene container has wrong name. Expected: " + SceneContainerKey + ".",
                                content,
                                1,
                                1);
                        }
                    }
                    catch (JsonReaderException exception)
                    {
                        // Malformed syntax from the JSON reader; its line and column go into both
                        // the message and the exception for LoadSceneAsync to quote.
                        throw new CeramicSceneLoadingException(
                            $"Scene parse error. Bad character on line {exception.LineNumber}, on position {exception.LinePosition}.",
                            exception, content, exception.LineNumber, exception.LinePosition);
                    }
                    catch (JsonSerializationException exception)
                    {
                        // Well-formed JSON whose values don't fit the CeramicScene types, e.g.
                        // text where a number is expected.
                        throw new CeramicSceneLoadingException(
                            $"Scene parse error. Wrong value on line {exception.LineNumber}, on position {exception.LinePosition}.",
                            exception, content, exception.LineNumber, exception.LinePosition);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one game object per scene object, records the pair in LoadedSceneData and yields
        /// after each; with no objects array it only sets the progress text.
        /// </summary>
        private async Task LoadObjectsAsync(ProgressNotifier progressNotifier = null)
        {
            progressNotifier?.UpdateText("Loading objects");
            if (CeramicScene.objects == null)
            {
                return;
            }

            foreach (var ceramicObject in CeramicScene.objects)
            {
                var gameObject = ObjectLoader.Load(ceramicObject, CeramicScene.materials);
                LoadedSceneData.Objects.Add((gameObject, ceramicObject));
                // Reports 1/N per object, e.g. 0.25 each for four objects.
                progressNotifier?.UpdateProgress(1F / CeramicScene.objects.Length);

                // Task.Yield hands control back between objects, so under Unity's synchronization
                // context the next object is built on a later frame and the notifier can redraw.
                await Task.Yield();
            }
        }

        /// <summary>
        /// Creates one window per area according to its type and returns the list in area order, or
        /// null when the scene has no areas.
        /// </summary>
        private List<AbstractWindow> LoadWindowsAndInsets(HierarchyBuilder hierarchyBuilder)
        {
            if (CeramicScene.areas == null)
            {
                return null;
            }

            var windows = new List<AbstractWindow>();
            foreach (var ceramicArea in CeramicScene.areas)
            {
                // Unsupported types, and insets (LoadInset returns null), still add a null entry,
                // which InitWindows skips. The list keeps one entry per area in order.
                AbstractWindow window = null;
                switch (ceramicArea.type)
                {
                    case CeramicAreaType.Black:
                        window = WindowLoader.LoadBlackWindow(ceramicArea, hierarchyBuilder);
                        break;
                    case CeramicAreaType.Green:
                        window = WindowLoader.LoadGreenWindow(ceramicArea, hierarchyBuilder);
                        break;
                    case CeramicAreaType.Yellow:
                        window = WindowLoader.LoadYellowWindow(ceramicArea, hierarchyBuilder);
                        break;
                    case CeramicAreaType.Inset:
                        window = WindowLoader.LoadInset(ceramicArea, hierarchyBuilder);
                        break;
                    default:
                        Debug.LogError($"Unsupported area type: {ceramicArea.type}", gameObject);
                        break;
                }

                windows.Add(window);
            }

            return windows;
        }

        private void InitWindows(List<AbstractWindow> windows)
        {
            foreach (var window in windows)
            {
                window?.Init();
            }
        }

        /// <summary>
        /// Builds the tile rows of each yellow window id found in rows, yielding after each id;
        /// progress advances 1/K per id, e.g. 0.5 each for two ids.
        /// </summary>
        private async Task LoadTilesAsync(HierarchyBuilder hierarchyBuilder, ProgressNotifier progressNotifier = null)
        {
            progressNotifier?.UpdateText("Loading tiles");
            foreach (var yellowWindowId in CeramicScene.rows.Keys)
            {
                WindowLoader.LoadTiles(yellowWindowId, CeramicScene, hierarchyBuilder);
                progressNotifier?.UpdateProgress(1F / CeramicScene.rows.Keys.Count);

                await Task.Yield();
            }
        }

        /// <summary>
        /// Gives each loaded surface with a mesh a child object named Container, parented without
        /// keeping world position and then set to the surface's world rotation, and registers the
        /// mesh and container under the surface's scene GUID.
        /// </summary>
        private void UseOverridedWalls(HierarchyBuilder hierarchyBuilder)
        {
            foreach (var surface in GuidDictionary.LoadedSurfaces)
            {
                if (surface.Value.Mesh == null)
                {
                    continue;
                }

                var container = new GameObject("Container");
                container.transform.SetParent(surface.Value.Mesh.transform, false);
                container.transform.rotation = surface.Value.Rotation;
                // Guid.Parse throws FormatException for a scene_guid that is not a GUID string,
                // which would end the load.
                hierarchyBuilder.RegisterObject(null, null, Guid.Parse(surface.Value.Ids.scene_guid), null, surface.Value.Mesh.gameObject, container);
            }
        }

        /// <summary>
        /// Creates every scene light and assigns it to the first room whose world bounds contain
        /// it, setting its range from those bounds, then hands each room with at least one light to
        /// LightManager. Lights outside every room keep the range LightLoader.Load gave them and
        /// join no room.
        /// </summary>
        private void LoadLights()
        {
            if (CeramicScene.lights == null)
            {
                return;
            }

            var roomsWithBounds = new List<(CeramicRoom, Bounds)>();
            var ceramicRoomToLight = new Dictionary<CeramicRoom, List<Light>>();

            // A missing plan counts as no floors, so lights are still created but none is fitted
            // to a room.
            foreach (var floor in CeramicScene.plan?.floors ?? new CeramicFloor[0])
            {
                if (floor.rooms == null)
                {
                    continue;
                }

                foreach (var room in floor.rooms.Values)
                {
                    // Rooms without world bounds can't hold lights and get no entry.
                    if (room.world_aabb == null)
                    {
                        continue;
                    }

                    // The bounds are shifted by the scene offset, as the lights are.
                    var bounds = room.world_aabb.ToUnityBounds();
                    bounds.center -= SceneLoader.SceneOffset;
                    roomsWithBounds.Add((room, bounds));
                    // Dictionary.Add throws ArgumentException if an equal room is added twice.
                    ceramicRoomToLight.Add(room, new List<Light>());
                }
            }

            foreach (var ceramicLight in CeramicScene.lights)
            {
                var light = LightLoader.Load(ceramicLight);
                LoadedSceneData.Lights.Add((light, ceramicLight));

                var lightPosition = light.transform.position;
                for (var i = 0; i < roomsWithBounds.Count; i++)
                {
                    var bounds = roomsWithBounds[i];
                    // The first containing room wins where bounds overlap, following floor and
                    // room order.
                    if (bounds.Item2.Contains(lightPosition))
                    {
                        // Range comes from the room bounds' FarthestPointDistance for the light's
                        // position.
                        light.range = roomsWithBounds[i].Item2.FarthestPointDistance(lightPosition);
                        // This lookup finds the room, since each room in roomsWithBounds got its
                        // list in the same step.
                        if (!ceramicRoomToLight.TryGetValue(roomsWithBounds[i].Item1, out var roomLights))
                        {
                            break;
                        }

                        roomLights.Add(light);
                        break;
                    }
                }
            }

            var lightManager = LightManager.Instance;
            foreach (var pair in ceramicRoomToLight)
            {
                // Rooms left without lights are not passed to LightManager.
                if (pair.Value.Count > 0)
                {
                    lightManager.AddRoom(pair.Key, pair.Value.ToArray());
                }
            }
        }

        /// <summary>
        /// Adds a volume reflection for every room of every floor, then a planar reflection on each
        /// loaded surface whose material is a scene material with reflectionLevel above zero and
        /// whose name contains one of the two mirror keywords, and finally activates planar
        /// reflections. With no plan or floors it returns before the surface pass as well.
        /// </summary>
        private void LoadReflections()
        {
            if (CeramicScene.plan == null || CeramicScene.plan.floors == null)
            {
                return;
            }

            foreach (var floor in CeramicScene.plan.floors)
            {
                if (floor.rooms == null)
                {
                    continue;
                }

                foreach (var room in floor.rooms.Values)
                {
                    ReflectionLoader.LoadVolumeReflection(room);
                }
            }

            foreach (var surface in GuidDictionary.LoadedSurfaces.Values)
            {
                if (CeramicScene.materials != null)
                {
                    var materialName = surface.Material?.name;
                    // Surfaces without a material, or whose material name is not a key of the
                    // scene's materials, get no planar reflection.
                    if (materialName != null &&
                        CeramicScene.materials.TryGetValue(surface.Material.name, out var ceramicMaterial))
                    {
                        if (ceramicMaterial != null && ceramicMaterial.reflectionLevel > 0)
                        {
                            // Names are lower-cased first, so the keyword match ignores case.
                            if (surface.Material.name.ToLower().Contains("зеркало") ||
                                surface.Material.name.ToLower().Contains("mirror"))
                            {
                                ReflectionLoader.LoadPlanarReflection(surface.Mesh.gameObject, 1);
                            }
                        }
                    }
                }
            }

            // Activation runs once, after every planar reflection has been added.
            ReflectionLoader.ActivatePlanarReflections();
        }
    }
}
