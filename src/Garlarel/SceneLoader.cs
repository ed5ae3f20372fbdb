/*
 * Loads a scene file on startup, from a demo button or by name. Start reads config.json beside the
 * executable into the two paths, and hides the demo button when the config or the scene file is
 * missing. Demo, LoadHandler and RunAsync pass the paths to CeramicSceneLoader, whose three events
 * go to SceneLoaded, ObjectsLoaded and SceneBuilded. SceneLoaded stores the scene, offset and
 * building in static fields. ObjectsLoaded and SceneBuilded then read the building from there, and
 * SceneBuilded also reads the scene.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Garlarel.DataManagement;
using ObjectsSets.Utils;
using Garlarel.SceneManagement.DTOs;
using Garlarel.SceneManagement.Loading;
using Garlarel.UI;
using Newtonsoft.Json;
using SceneLoading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel
{
    [RequireComponent(typeof(CeramicSceneLoader))]
    public class SceneLoader : MonoBehaviour
    {                           
        public string PathToJson;
        public string PathToResourcesFolder;
        /// <summary>
        /// Static, so other code can read the last loaded scene, its offset and building. Each new
        /// load overwrites Scene.
        /// </summary>
        public static CeramicScene Scene;
        public static Vector3 SceneOffset;
        public static Building LoadedBuilding;
        public CeramicSceneLoader CeramicSceneLoader;
        public GameObject DemoButton;
        private IDataProvider _dataProvider;
        
        private void Awake()
        {
            // Switching off and on fires the button's OnDisable and OnEnable.
            DemoButton.SetActive(false);
            DemoButton.SetActive(true);
        }

        private async void Start()
        {
            // Start creates the provider that Demo and LoadHandler reuse.
            _dataProvider = new WebRequestDataProvider();
            if (TryReadConfig()) // Конфигурация из json имеет наивысший приоритет и переопределяет значения в объекте
            {
                var jsonFound = await _dataProvider.ExistsAsync(PathToJson);
                if (!jsonFound) // Не удалось найти файл сцены, кнопка демо не будет активна
                {
                    DemoButton.SetActive(false);
                }
            }
            else // Файл конфига не найден, используются значения параметров в объекте
            {
                DemoButton.SetActive(false);
            }
        }

        /// <summary>
        /// Пытается прочитать конфигурацию из файла, если файл не найден пишет ошибку в лог. Файл
        /// конфигурации можно изменить вручную, он содержит параметры загрузки демо-сцены. Лежит в папке рядом с
        /// исполняемым файлом.
        /// </summary>
        private bool TryReadConfig()
        {
            try
            {
                var configText = File.ReadAllText("config.json", Encoding.UTF8);
                // Turning backslashes into slashes also keeps Windows paths such as C:\scenes from
                // being read as JSON escape sequences.
                configText = configText.Replace('\\', '/');  // заменяем для кроссплатформенности
                var config = JsonConvert.DeserializeObject<dynamic>(configText);
                PathToResourcesFolder = config["resource_path"];
                PathToJson = config["scene_path"];
                return true;
            }
            catch
            {
                // A missing file or malformed JSON ends here and returns false. Paths already
                // assigned before a failure keep their new value.
                Debug.LogError("Config not found, using editor values", gameObject);
                return false;
            }
        }

        /// <summary>
        /// Демо-запуск, считывает конфиг прямиком из файла и загружает никуда не сохраняя.
        /// </summary>
        public async void Demo()
        {
            // The result is ignored, so when the config is missing, the current paths stay in use.
            TryReadConfig();
            await RunAsync(_dataProvider);
        }

        // Создает слушатели событий и запускает подгрузку сцены
        public async Task RunAsync(IDataProvider dataProvider)
        {
            DemoButton.SetActive(false);
            // Handlers are removed before they are added, so repeated runs invoke them once.
            CeramicSceneLoader.SceneLoadedEvent -= SceneLoaded;
            CeramicSceneLoader.ObjectsLoadedEvent -= ObjectsLoaded;
            CeramicSceneLoader.SceneBuildedEvent -= SceneBuilded;
            CeramicSceneLoader.SceneLoadedEvent += SceneLoaded;
            CeramicSceneLoader.ObjectsLoadedEvent += ObjectsLoaded;
            CeramicSceneLoader.SceneBuildedEvent += SceneBuilded;
            var progressNotifier = new ProgressNotifier();
            progressNotifier.OnProgress += UIController.Instance.OnProgress;
            await CeramicSceneLoader.LoadAsync(PathToJson, PathToResourcesFolder, dataProvider, progressNotifier);
        }

        public async void LoadHandler(string name)
        {
            const int maxDirectoryUpDepths = 10;
            // Empty names, and the text null in any case or with surrounding spaces, are ignored.
            if (name == null || name == string.Empty || name.Trim().ToLower() == "null")
            {
                return;
            }

            string path = "./";
            // Looks for name.jscene in the working directory and up to nine parent directories:
            // ./scene.jscene, then ../scene.jscene, and so on. The resources folder is the same
            // path without the extension. If no file is found, the paths stay at the tenth and
            // deepest try, and the load still runs.
            for (int i = maxDirectoryUpDepths; i > 0; i--)
            {
                var fullPath = path + name;
                PathToResourcesFolder = fullPath;
                PathToJson = fullPath + ".jscene";
                if (await _dataProvider.ExistsAsync(PathToJson))
                {
                    break;
                }
                path += "../";
            }

            await RunAsync(_dataProvider);
        }

        private void SceneLoaded(CeramicScene scene)
        {
            Scene = scene;
            // Scene is stored even when it has no plan or world bounds; such scenes skip all
            // building.
            if (scene?.plan == null || scene?.plan?.world_aabb == null)
            {
                return;
            }

            // Surfaces, boxes and floors are built only when BuildWalls is on. Otherwise
            // LoadedBuilding keeps the value from any earlier load.
            if (SettingsProvider.Settings.BuildWalls)
            {
                SceneOffset = scene.plan.world_aabb != null
                    ? CeramicSceneOffsetCalculator.GetOffset(scene.plan.world_aabb)
                    : new Vector3(0, 0, 0);
                var groundY = scene.plan.world_aabb.min.ToUnityVector3(CoordinateSystemOrientation.ZUpRightHanded);
                // The ground height is the bottom of the world box, converted to Y-up and shifted
                // by the same offset as the scene.
                GlobalGroundSwitcher.Enable(groundY.y - SceneOffset.y);

                LoadedBuilding = new Building();
                CeramicSurfaceConvertor.LoadSurfaces(scene.surfaces, CeramicSceneLoader);
                // Boxes and floors receive the building by ref, so these calls can fill or replace
                // LoadedBuilding.
                CeramicBoxConvertor.LoadBoxes(scene.boxes, scene.surfaces, ref LoadedBuilding);
                CeramicFloorConverter.LoadFloors(scene.plan.floors, ref LoadedBuilding);
            }
        }

        private void ObjectsLoaded()
        {
            // Objects are placed before they are handled. Box hierarchy runs only when a building
            // with boxes exists.
            CeramicObjectHandler.LoadAndPlaceObjects(LoadedSceneData.Objects);
            CeramicObjectHandler.HandleObjects(LoadedSceneData.Objects);
            if (LoadedBuilding != null && LoadedBuilding.Boxes != null)
            {
                BoxHierachySetter.Set(LoadedBuilding.Boxes, LoadedSceneData.Objects);
            }
        }

        private void SceneBuilded(ProgressNotifier n)
        {
            CeramicSetHandler.HandleSets();
            if (LoadedBuilding != null)
            {
                foreach (var roomEditor in LoadedBuilding.FloorEditors)
                {
                    roomEditor.UpdateRoom();
                }
            }

            // Adds a 100 by 100 flat box collider on layer 19 at the ground position of the Scene
            // stored by SceneLoaded. The kinematic rigidbody keeps physics from moving it.
            var groundPlane = new GameObject
            {
                layer = 19
            };
            var collider = groundPlane.AddComponent<BoxCollider>();
            var rigidbody = groundPlane.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
            collider.size = new Vector3(100, 0.01f, 100);
            groundPlane.transform.position = Scene.ground_position.ToUnityVector3(CoordinateSystemOrientation.ZUpRightHanded);
        }
    }
}
