/*
 * Loads and caches what a CeramicScene refers to: contour lists, textures, meshes and, last of
 * all, materials built with access to this storage. PreloadResourcesAsync starts one fetch per
 * referenced name through the IDataProvider given to Init. It groups those fetches per scene
 * element for progress reporting, waits for all of them, and then builds every scene material.
 * Caches are keyed by the name as written in the scene, while _requestedResources, keyed by the
 * combined path, prevents a second fetch of a path already in flight. Failed contour and texture
 * loads store placeholders, and failed meshes store null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Garlarel.Exceptions;
using Garlarel.SceneManagement.DTOs;
using Garlarel.SceneManagement.Loading;
using Garlarel.UI;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garlarel.DataManagement
{
    public class CeramicObjectsStorage : MonoBehaviour, IResourceStorage
    {
        /// <summary>
        /// Set to whichever instance ran Awake most recently; nothing else here assigns it.
        /// </summary>
        public static CeramicObjectsStorage Instance;


        private IDataProvider _dataProvider;


        /// <summary>
        /// Holds full combined paths already requested, so a name asked for again while it loads
        /// is fetched only once.
        /// </summary>
        private HashSet<string> _requestedResources;

        private int _memoryAllocated;
        /// <summary>
        /// Contour and texture caches are keyed by the scene's name for the resource, not by the
        /// combined path.
        /// </summary>
        private Dictionary<string, List<Contour>> _contours;
        private Dictionary<string, Texture> _textures;
        private Dictionary<string, Material> _materials;
        /// <summary>
        /// A value here is null when that mesh failed to load.
        /// </summary>
        private Dictionary<string, List<CeramicMultiMesh>> _meshes;

        public IReadOnlyDictionary<string, List<Contour>> Contours => _contours;
        public IReadOnlyDictionary<string, Texture> Textures => _textures;
        public IReadOnlyDictionary<string, Material> Materials => _materials;
        public IReadOnlyDictionary<string, List<CeramicMultiMesh>> Meshes => _meshes;

        public CeramicContourLoader ContourLoader;
        public CeramicMeshLoader MeshLoader;
        public TextureLoader TextureLoader;
        public IDataProvider DataProvider => _dataProvider;

        /// <summary>
        /// Supplies the preset pool used for fallback textures and materials, and the
        /// multi-material option passed to ToUnityMaterial.
        /// </summary>
        public Settings Settings;

        /// <summary>
        /// Creates the caches and the request set. Clear and the preload methods assume Awake has
        /// already run.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            _contours = new Dictionary<string, List<Contour>>();
            _textures = new Dictionary<string, Texture>();
            _materials = new Dictionary<string, Material>();
            _meshes = new Dictionary<string, List<CeramicMultiMesh>>();
            _requestedResources = new HashSet<string>();
        }

        /// <summary>
        /// Sets the provider that every fetch goes through. It must be set before
        /// PreloadResourcesAsync reaches its first load.
        /// </summary>
        public void Init(IDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// Destroys each Unity Mesh in the mesh cache, skipping the null lists left by failed
        /// loads. It then empties that cache and starts a fresh request set, so mesh paths can be
        /// fetched again. Contours, textures and materials stay in their dictionaries.
        /// </summary>
        public void Clear()
        {
            foreach (var ceramicMultiMeshes in _meshes.Values)
            {
                if (ceramicMultiMeshes == null)
                {
                    continue;
                }

                foreach (var ceramicMultiMesh in ceramicMultiMeshes)
                {
                    foreach (var mesh in ceramicMultiMesh.Meshes)
                    {
                        Object.Destroy(mesh);
                    }
                }
            }

            _meshes.Clear();
            _requestedResources = new HashSet<string>();
        }

        public async Task PreloadResourcesAsync(string resourcePath, CeramicScene ceramicScene,
            ProgressNotifier progressNotifier = null)
        {
            var startTime = DateTime.Now;

            // resourceAmount is the progress denominator: one unit per area, tile, box, surface
            // and object, and five per material. For example, 2 areas, 3 tiles and 1 material give
            // 2 + 3 + 5 = 10, so each finished group adds 1/10 to the progress.
            var resourceAmount = 0;
            if (ceramicScene.areas != null)
            {
                resourceAmount += ceramicScene.areas.Length;
            }

            if (ceramicScene.tiles != null)
            {
                resourceAmount += ceramicScene.tiles.Count;
            }

            if (ceramicScene.boxes != null)
            {
                resourceAmount += ceramicScene.boxes.Length;
            }

            if (ceramicScene.surfaces != null)
            {
                resourceAmount += ceramicScene.surfaces.Length;
            }

            if (ceramicScene.materials != null)
            {
                resourceAmount += ceramicScene.materials.Count * 5;
            }

            if (ceramicScene.objects != null)
            {
                resourceAmount += ceramicScene.objects.Length;
            }

            // A boxed counter is used because an iterator such as AtomicTask cannot take a ref
            // parameter. Every finished group increments the same box for the "n/total" text.
            var currentCount = new MutableBox<int>(0);

            // Each load method is called while its argument list is built, so all fetches start
            // here and run concurrently. The list only collects them for the single wait below.
            var preloadTasks = new List<Task>();
            // Areas, tiles, boxes and surfaces each contribute contour loads by their shape name.
            // A null shape becomes a completed task, so the group still reports progress.
            if (ceramicScene.areas != null)
            {
                foreach (var area in ceramicScene.areas)
                {
                    preloadTasks.AddRange(AtomicTask(progressNotifier, resourceAmount, currentCount,
                        area.cliped_shape != null ? LoadContoursAsync(resourcePath, area.cliped_shape) : Task.CompletedTask,
                        area.cliped_shape != null ? LoadContoursAsync(resourcePath, area.cliped_shape) : Task.CompletedTask
                        ));
                }
            }

            if (ceramicScene.tiles != null)
            {
                foreach (var tile in ceramicScene.tiles)
                {
                    preloadTasks.AddRange(AtomicTask(progressNotifier, resourceAmount, currentCount,
                        (tile.Value.shape != null) ? LoadContoursAsync(resourcePath, tile.Value.shape) : Task.CompletedTask));
                }
            }

            if (ceramicScene.boxes != null)
            {
                foreach (var box in ceramicScene.boxes)
                {
                    preloadTasks.AddRange(AtomicTask(progressNotifier, resourceAmount, currentCount,
                        (box.shape != null) ? LoadContoursAsync(resourcePath, box.shape) : Task.CompletedTask));
                }
            }

            if (ceramicScene.surfaces != null)
            {
                foreach (var surface in ceramicScene.surfaces)
                {
                    preloadTasks.AddRange(AtomicTask(progressNotifier, resourceAmount, currentCount,
                        (surface.shape != null) ? LoadContoursAsync(resourcePath, surface.shape) : Task.CompletedTask));
                }
            }

            if (ceramicScene.materials != null)
            {
                foreach (var ceramicMaterial in ceramicScene.materials.Values)
                {
                    // A material and each of its sub-materials form separate groups of three
                    // texture tasks. A null sub-material still yields three completed tasks.
                    preloadTasks.AddRange(
                        AtomicTask(progressNotifier, resourceAmount, currentCount, LoadMaterialDependencies(resourcePath, ceramicMaterial)));
                    foreach (var (_, mat) in ceramicMaterial.SubMaterials)
                    {
                        preloadTasks.AddRange(
                            AtomicTask(progressNotifier, resourceAmount, currentCount, LoadMaterialDependencies(resourcePath, mat)));
                    }
                }
            }

            if (ceramicScene.objects != null)
            {
                foreach (var ceramicObject in ceramicScene.objects)
                {
                    preloadTasks.AddRange(AtomicTask(progressNotifier, resourceAmount, currentCount,
                        ceramicObject.mesh != null ? LoadMeshesAsync(resourcePath, ceramicObject.mesh) : Task.CompletedTask));
                }
            }

            // Exceptions other than the network and loader errors caught inside the load methods
            // propagate from here. A duplicate request returns at once, but the original load is
            // also in this list, so every cache entry has been written when this await ends.
            await Task.WhenAll(preloadTasks);

            // Materials are built only after the wait, so all texture loads have finished before
            // ToUnityMaterial receives this storage.
            if (ceramicScene.materials != null)
            {
                foreach (var (key, mat) in ceramicScene.materials)
                {
                    LoadMaterial(key, mat);
                }
            }

            Debug.Log($"Resources preloaded in {DateTime.Now - startTime}", gameObject);
        }

        /// <summary>
        /// Returns three tasks, for the albedo, bump and weights maps in that order. Each missing
        /// map, or a null material, gives a completed task. The weights map is loaded with the
        /// Albedo type, which also decides its fallback texture.
        /// </summary>
        private Task[] LoadMaterialDependencies(string resourcePath, CeramicMaterial ceramicMaterial)
        {
            return new[]
            {
                (ceramicMaterial?.albedoMap != null)
                    ? LoadTextureAsync(resourcePath, ceramicMaterial.albedoMap.filename, TextureType.Albedo)
                    : Task.CompletedTask,
                (ceramicMaterial?.bumpMap != null)
                    ? LoadTextureAsync(resourcePath, ceramicMaterial.bumpMap.filename, TextureType.Normal)
                    : Task.CompletedTask,
                (ceramicMaterial?.WeightsMap != null)
                    ? LoadTextureAsync(resourcePath, ceramicMaterial.WeightsMap.filename, TextureType.Albedo)
                    : Task.CompletedTask,
            };
        }

        /// <summary>
        /// Yields the given subtasks so the caller's list waits on them, then one extra task. That
        /// task completes after all the subtasks, then adds 1/count to the progress and updates the
        /// counter text. The iterator is lazy, so the extra task exists only once the caller
        /// enumerates it, as AddRange does.
        /// </summary>
        private IEnumerable<Task> AtomicTask(ProgressNotifier progressNotifier, int count, MutableBox<int> currentCount,
            params Task[] subtasks)
        {
            foreach (var subtask in subtasks)
            {
                yield return subtask;
            }

            yield return InternalTask();

            async Task InternalTask()
            {
                await Task.WhenAll(subtasks);
                progressNotifier?.UpdateProgress((float) 1 / count);
                currentCount.Value++;
                progressNotifier?.UpdateText($"Preloading resources {currentCount.Value}/{count}");
            }
        }

        /// <summary>
        /// Builds one Unity material per name. A null name, or a name already present, logs an
        /// error and keeps the existing entry.
        /// </summary>
        private void LoadMaterial(string name, CeramicMaterial ceramicMaterial)
        {
            if (name == null)
            {
                Debug.LogError($"Material name is null");
                return;
            }
            if (_materials.ContainsKey(name))
            {
                Debug.LogError($"Material with name \"{name}\" already loaded.", gameObject);
                return;
            }

            _materials.Add(name,
                ceramicMaterial.ToUnityMaterial(name, Settings.PresetPool, this, Settings.HandleMultiMaterials));
        }

        /// <summary>
        /// Checks run in this order: a cached name returns; a name escaping the resource folder
        /// gets a placeholder; a path already requested returns while the first request finishes;
        /// only then is the stream fetched. A NetworkException or CeramicContourLoadingException is
        /// logged and replaced by the same placeholder, a unit rectangle at the origin, so lookups
        /// by this name still find a list.
        /// </summary>
        private async Task LoadContoursAsync(string resourcePath, string name)
        {
            if (_contours.ContainsKey(name))
            {
                Debug.LogError($"Contour with name \"{name}\" already loaded.", gameObject);
                return;
            }

            if (!IsRelativeResourceName(name))
            {
                Debug.LogError($"Contour name \"{name}\" points outside the resource path.", gameObject);
                _contours.Add(name, new List<Contour>
                {
                    ContourUtils.CreateRectangle(Vector2.one, Vector2.zero, ContourType.Lines, UVType.Tile,
                        true)
                });
                return;
            }

            var resourceName = System.IO.Path.Combine(resourcePath, name);
            if (_requestedResources.Contains(resourceName))
            {
                return;
            }

            // Marked before the await, so a call made while this fetch is pending sees the path
            // and returns instead of fetching again.
            _requestedResources.Add(resourceName);


            List<Contour> contours;
            try
            {
                var stream = await _dataProvider.GetStreamAsync(resourceName);
                contours = ContourLoader.Load(stream);
            }
            catch (Exception e) when (e is NetworkException || e is CeramicContourLoadingException)
            {
                Debug.LogException(e, gameObject);
                contours = new List<Contour>
                {
                    ContourUtils.CreateRectangle(Vector2.one, Vector2.zero, ContourType.Lines, UVType.Tile,
                        true)
                };
            }

            _contours.Add(name, contours);
        }

        /// <summary>
        /// Follows the same sequence as LoadContoursAsync, with fallbacks chosen by type: Albedo
        /// gets the pool's ErrorTexture and any other type gets its DefaultNormalMap. A null name
        /// or resource path logs and returns without adding any cache entry.
        /// </summary>
        private async Task LoadTextureAsync(string resourcePath, string name, TextureType type)
        {
            if (name == null || resourcePath == null)
            {
                Debug.LogError($"Texture name = null");
                return;
            }

            if (_textures.ContainsKey(name))
            {
                Debug.LogError($"Texture with name \"{name}\" already loaded.", gameObject);
                return;
            }

            if (!IsRelativeResourceName(name))
            {
                Debug.LogError($"Texture name \"{name}\" points outside the resource path.", gameObject);
                _textures.Add(name, type == TextureType.Albedo
                    ? Settings.PresetPool.ErrorTexture
                    : Settings.PresetPool.DefaultNormalMap);
                return;
            }

            var resourceName = System.IO.Path.Combine(resourcePath, name);
            if (_requestedResources.Contains(resourceName))
            {
                return;
            }

            _requestedResources.Add(resourceName);

            Texture2D texture;
            try
            {
                var stream = await _dataProvider.GetStreamAsync(resourceName);
                texture = TextureLoader.Load(stream, type);
            }
            catch (Exception e) when (e is NetworkException || e is TextureLoadingException)
            {
                Debug.LogException(e, gameObject);

                texture = type == TextureType.Albedo
                    ? Settings.PresetPool.ErrorTexture
                    : Settings.PresetPool.DefaultNormalMap;
            }

            _textures.Add(name, texture);
        }

        /// <summary>
        /// Accepts a name only if it is not rooted and none of its segments, split on either slash,
        /// is "..". For example, "walls/brick.png" passes, while "walls/../../x.png" and "/x.png"
        /// fail.
        /// </summary>
        private static bool IsRelativeResourceName(string name)
        {
            if (Path.IsPathRooted(name))
            {
                return false;
            }

            foreach (var part in name.Split('/', '\\'))
            {
                if (part == "..")
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only the file-name part of name is fetched from resourcePath, while the request set
        /// records the full combined name. For resourcePath "res" and name "a/b.mesh", the stream
        /// comes from "res/b.mesh" but "res/a/b.mesh" is marked as requested, with separators
        /// following the platform. A failed load stores null under the name, which Clear skips.
        /// </summary>
        private async Task LoadMeshesAsync(string resourcePath, string name)
        {
            if (_meshes.ContainsKey(name))
            {
                Debug.LogError($"Mesh with name \"{name}\" already loaded.", gameObject);
                return;
            }

            var fileName = System.IO.Path.GetFileName(name);
            var resourceName = System.IO.Path.Combine(resourcePath, fileName);
            if (_requestedResources.Contains(System.IO.Path.Combine(resourcePath, name)))
            {
                return;
            }

            _requestedResources.Add(System.IO.Path.Combine(resourcePath, name));

            List<CeramicMultiMesh> meshes;
            try
            {
                var stream = await _dataProvider.GetStreamAsync(resourceName);
                meshes = MeshLoader.Load(stream);
            }
            catch (Exception e) when (e is NetworkException || e is CeramicMeshLoadingException)
            {
                Debug.LogException(e, gameObject);
                meshes = null;
            }

            _meshes.Add(name, meshes);
        }
    }
}
