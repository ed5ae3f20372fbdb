/*
 * Builds the whole room designer scene in code. It sets the HDRP pipeline, layer names and one
 * collision rule, and fills the settings and preset pool. It then builds the loader object, whose
 * loaders reference each other, along with the camera, progress UI, panel list, VR rig and TCP
 * command handler. Objects are created inactive, their components get inspector fields through
 * reflection, and one loop activates the roots. After that loop, the three partial wiring methods
 * add the build, view and tile UI, reading the fields Build has stored on the RoomScene instance.
 */
using System;
using System.Collections.Generic;
using CameraScripts;
using Garlarel;
using Garlarel.CameraScripts;
using Garlarel.Core;
using Garlarel.DataManagement;
using Garlarel.LightManagement;
using Garlarel.Preview;
using Garlarel.Network;
using Garlarel.SceneLoading;
using Garlarel.SceneManagement;
using Garlarel.SceneManagement.Loading;
using Garlarel.UI;
using Highlighting;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    // The room designer's scene as the host builds it: the loader object with its loaders, the settings,
    // the progress UI, the camera, the TCP command server and the command-line loader.
    public partial class RoomScene
    {
        // The binary formats' inspector values (see README.md).
        public const string SceneContainerKey = "scene";
        /// <summary>
        /// These values are passed unchanged to the mesh and contour loaders, and both loaders
        /// share BufferSize.
        /// </summary>
        public const string MeshSignature = "CMESH";
        public static readonly byte[] MeshMagic = { 0xCE, 0x4D, 0x42, 0x4B };
        public const string ContourSignature = "CCONTOUR";
        public const string ContourLocalSignature = "CC";
        public static readonly int[] ContourVersions = { 1 };
        public const int BufferSize = 65536;

        /// <summary>
        /// Build sets these fields. The wiring files read Camera, Progress, PanelList and
        /// CeramicSceneLoader.
        /// </summary>
        public SceneLoader SceneLoader;
        public CeramicSceneLoader CeramicSceneLoader;
        public Settings Settings;
        public TCPCommandHandler CommandHandler;
        public Camera Camera;
        public GameObject Progress;
        public PanelListView PanelList;
        public HDRISky Sky;
        public Button DemoButton;

        /// <summary>
        /// Each call makes a new HDRP Lit material, so two materials with the same name are still
        /// separate objects. _BaseColor is the Lit shader's base colour property.
        /// </summary>
        public static Material NewMaterial(string name, Color color)
        {
            var material = new Material(Shader.Find("HDRP/Lit")) { name = name };
            material.SetColor("_BaseColor", color);
            return material;
        }

        /// <summary>
        /// tcpPort goes to the TCP command handler, and Program uses the default of 8800.
        /// </summary>
        public static RoomScene Build(int tcpPort = 8800)
        {
            var scene = new RoomScene();
            // The pipeline asset is a fresh default HDRP asset, set before any object below is
            // created.
            GraphicsSettings.renderPipelineAsset = ScriptableObject.CreateInstance<HDRenderPipelineAsset>();
            // Layers are named by index, so a lookup by name gets these numbers; for example, Wall
            // maps to 12.
            StandIn.Host.NameLayer(5, "UI");
            StandIn.Host.NameLayer(11, "SelectableObject");
            StandIn.Host.NameLayer(12, "Wall");
            StandIn.Host.NameLayer(13, "Surface");
            StandIn.Host.NameLayer(18, "Corner");
            StandIn.Host.NameLayer(20, "CombinedMesh");
            StandIn.Host.NameLayer(22, "Preview");
            // The project's physics settings: the ground (19) and the room light triggers (21) do not meet.
            StandIn.Host.IgnoreLayerCollision(19, 21);

            // One pool fills every material and texture slot, and the two textures are blank 2x2
            // textures.
            var pool = ScriptableObject.CreateInstance<PresetPool>();
            Set(pool, ("Default", NewMaterial("Default", Color.white)), ("DoubleSided", NewMaterial("DoubleSided", Color.white)),
                ("Layered2DoubleSided", NewMaterial("Layered2", Color.white)), ("Layered3DoubleSided", NewMaterial("Layered3", Color.white)),
                ("Layered4DoubleSided", NewMaterial("Layered4", Color.white)), ("Transparent", NewMaterial("Transparent", Color.clear)),
                ("ErrorMaterial", NewMaterial("Error", Color.magenta)), ("ErrorModelMaterial", NewMaterial("ErrorModel", Color.magenta)),
                ("PlanarReflectionMaterial", NewMaterial("PlanarReflection", Color.white)),
                ("ErrorTexture", new Texture2D(2, 2)), ("DefaultNormalMap", new Texture2D(2, 2)));
            var settings = ScriptableObject.CreateInstance<Settings>();
            // YellowWindowUpdateMode combines OnChange and Manual as flags. This one Settings
            // instance goes to SettingsProvider and to each loader below.
            Set(settings, ("RowInYellowWindowMaxCount", 100), ("TileInRowMaxCount", 200), ("LoadObjects", true), ("LoadTiles", true),
                ("LoadLights", true), ("LoadDirectionalLights", true), ("LoadReflections", true), ("BuildWalls", true),
                ("EnableShadowsHDRP", true), ("AddObjectColliders", true), ("PriorIdType", IdType.Guid), ("HandleMultiMaterials", true),
                ("ShadowNearPlane", 0.1f), ("PreferedNormalMapFormats", new[] { GraphicsFormat.R8G8B8A8_UNorm }),
                ("TileSurfaceZOffset", 0.001f), ("MaxMeshSize", 63000), ("MaxPlanarReflectionsCount", 4), ("FloatToIntCoef", 10000f),
                ("PresetPool", pool), ("EnableTileCutting", true),
                ("YellowWindowUpdateMode", YellowWindowUpdateMode.OnChange | YellowWindowUpdateMode.Manual));
            scene.Settings = settings;

            var settingsObject = Obj("Settings");
            Add<SettingsProvider>(settingsObject, ("_settings", settings));
            // The same pool serves all three pipeline slots.
            Add<PresetPoolChooser>(settingsObject, ("Builtin", pool), ("Universal", pool), ("HighDefenition", pool));
            Add<MaterialsContainer>(settingsObject,
                ("_defaultWallMaterialHDRP", NewMaterial("Wall", Color.white)), ("_defaultSurfaceMaterialHDRP", NewMaterial("Surface", Color.white)),
                ("_defaultCornerMaterialHDRP", NewMaterial("Corner", Color.grey)), ("_gridMaterialHDRP", NewMaterial("Grid", Color.grey)),
                ("_defaultWallMaterialURP", NewMaterial("Wall", Color.white)), ("_defaultSurfaceMaterialURP", NewMaterial("Surface", Color.white)),
                ("_defaultCornerMaterialURP", NewMaterial("Corner", Color.grey)), ("_gridMaterialURP", NewMaterial("Grid", Color.grey)));

            var cameraHolder = Obj("Main Camera");
            // The MainCamera tag lets Camera.main return this camera.
            cameraHolder.tag = "MainCamera";
            scene.Camera = Add<Camera>(cameraHolder);
            Add<RotateAroundCamera>(cameraHolder, ("Sensitivity", 90f));

            // Loaders are added in dependency order on the inactive loader object: the mesh and
            // contour loaders first, then the texture loader with its format selector, then the
            // storage that takes all three.
            var loaderObject = Obj("SceneLoader");
            var meshLoader = Add<CeramicMeshLoader>(loaderObject, ("Signature", MeshSignature), ("Magic", MeshMagic), ("BufferSize", BufferSize));
            var contourLoader = Add<CeramicContourLoader>(loaderObject, ("Signature", ContourSignature),
                ("LocalSignature", ContourLocalSignature), ("SupportedVersions", ContourVersions), ("BufferSize", BufferSize));
            var formatSelector = Add<GraphicsFormatSelector>(loaderObject, ("DefaultFormat", GraphicsFormat.R8G8B8A8_UNorm));
            var textureLoader = Add<TextureLoader>(loaderObject, ("Settings", settings), ("FormatSelector", formatSelector));
            var storage = Add<CeramicObjectsStorage>(loaderObject, ("ContourLoader", contourLoader), ("MeshLoader", meshLoader),
                ("TextureLoader", textureLoader), ("Settings", settings));
            var lightLoader = Add<CeramicLightLoader>(loaderObject, ("Settings", settings));
            var cubemapCamera = Obj("CubemapRenderer", loaderObject.transform);
            var cubemapRenderer = Add<CubmapRenderer>(cubemapCamera, ("Resolution", 64));
            // CeramicSceneLoader is added bare because the reflection loader needs a reference to
            // it, while its own fields need the object and window loaders made later. Set fills it
            // once they exist.
            var ceramicSceneLoader = loaderObject.AddComponent<CeramicSceneLoader>();
            var reflectionLoader = Add<CeramicReflectionLoader>(loaderObject, ("CubmapRenderer", cubemapRenderer),
                ("CeramicSceneLoader", ceramicSceneLoader), ("Settings", settings));
            var objectLoader = Add<CeramicObjectLoader>(loaderObject, ("ObjectsStorage", storage), ("Settings", settings),
                ("LightLoader", lightLoader), ("ReflectionLoader", reflectionLoader));
            var windowLoader = Add<CeramicWindowLoader>(loaderObject, ("ObjectsStorage", storage), ("Settings", settings));
            var wallpaperLoader = Add<CeramicWallpaperLoader>(loaderObject);
            Set(ceramicSceneLoader, ("MeshLoader", meshLoader), ("ContourLoader", contourLoader), ("ObjectLoader", objectLoader),
                ("WindowLoader", windowLoader), ("WallpaperLoader", wallpaperLoader), ("LightLoader", lightLoader),
                ("ReflectionLoader", reflectionLoader), ("Settings", settings), ("SceneContainerKey", SceneContainerKey),
                ("ObjectsStorage", storage));
            // The HDRI sky lives in a volume profile that is given to CubemapLoader, and the scene
            // keeps the sky itself in Sky.
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            var sky = ScriptableObject.CreateInstance<HDRISky>();
            sky.name = "HDRISky";
            profile.components.Add(sky);
            Add<CubemapLoader>(loaderObject, ("Vol", profile));
            scene.Sky = sky;
            Add<LightManager>(loaderObject);
            var demoButton = Obj("DemoButton");
            demoButton.AddComponent<Button>();
            // SceneLoader receives the demo button's GameObject, and a runtime listener routes the
            // click to its Demo method.
            scene.SceneLoader = Add<SceneLoader>(loaderObject, ("CeramicSceneLoader", ceramicSceneLoader), ("DemoButton", demoButton));
            scene.CeramicSceneLoader = ceramicSceneLoader;
            scene.DemoButton = demoButton.GetComponent<Button>();
            scene.DemoButton.onClick.AddListener(scene.SceneLoader.Demo);
            Add<WindowUpdater>(loaderObject, ("Settings", settings), ("SceneLoader", ceramicSceneLoader));

            var ui = Obj("UI");
            var progress = Obj("Progress", ui.transform);
            var bar = Obj("Bar", progress.transform);
            Obj("Current", bar.transform).SetActive(true);
            var caption = Add<TextMeshProUGUI>(Obj("Caption", progress.transform));
            caption.gameObject.SetActive(true);
            Add<UIController>(ui, ("UIObject", progress), ("CommonProgress", Add<PercentProgressBar>(bar)), ("Caption", caption));
            scene.Progress = progress;
            var floorText = Obj("FloorDisplayer", ui.transform);
            Add<FloorDisplayer>(floorText);
            Add<CameraModeHandler>(ui);
            var ground = Obj("GlobalGround");
            // GlobalGround is left out of the activation loop and stays inactive here.
            Add<GlobalGroundSwitcher>(ui, ("GlobalGround", ground));
            var highlighters = Obj("Highlighters");
            Add<CapsuleHighlighter>(highlighters, ("Material", NewMaterial("Highlight", Color.yellow)));

            RegisterObjectPrefabs();
            var panelList = Obj("PanelList", ui.transform);
            // The item template stays inactive here; the tile wiring later activates it and
            // registers it as PanelItem.
            var itemTemplate = Obj("Item", panelList.transform);
            Add<Image>(Obj("Image", itemTemplate.transform)).gameObject.SetActive(true);
            var previewObject = Obj("PreviewCamera");
            previewObject.AddComponent<Camera>();
            previewObject.AddComponent<Light>();
            Add<PreviewCache>(previewObject, ("CacheSizeLimit", 64));
            // The PreviewGenerator is added inside the argument list, on the object that also
            // holds the cache. The object-set view finds it later with FindObjectOfType.
            scene.PanelList = Add<PanelListView>(panelList, ("Content", Obj("Content", panelList.transform)), ("ItemTemplate", itemTemplate),
                ("PreviewGenerator", Add<PreviewGenerator>(previewObject)), ("SceneLoader", ceramicSceneLoader), ("WindowLoader", windowLoader));
            // Content was created inactive inside the argument list, so it is activated through
            // the view's own field.
            scene.PanelList.Content.SetActive(true);
            var vr = Obj("VR");
            // The VR player prefab: a rig whose head camera becomes the main camera while VR is on.
            var vrPlayer = new GameObject("VRPlayer");
            StandIn.Host.RegisterPrefab("VRPlayer", vrPlayer);
            var head = new GameObject("Head");
            head.transform.SetParent(vrPlayer.transform, false);
            head.tag = "MainCamera";
            head.AddComponent<Camera>();
            Add<VRModeSwticher>(vr, ("VRPlayerPrefab", vrPlayer));

            var network = Obj("Network");
            scene.CommandHandler = Add<TCPCommandHandler>(network, ("SceneLoader", scene.SceneLoader), ("Port", tcpPort));
            Add<LoadingTypeManager>(network, ("_commandHandler", scene.CommandHandler));

            // Only these roots are activated. Children made with Obj but left out, such as the
            // panel item template and GlobalGround, stay inactive.
            foreach (var go in new[] { settingsObject, cameraHolder, loaderObject, cubemapCamera, demoButton, ui, progress, bar, floorText, highlighters, panelList, previewObject, vr, network })
                go.SetActive(true);
            // Build mode goes first because it adds the SelectRaycaster that the later two find.
            // All three wiring methods rely on the fields set above.
            scene.WireBuildMode();
            scene.WireViewAndObjects();
            scene.WireTilesAndLights();
            return scene;
        }

        // A fresh player: no static event has subscribers yet and the loaded-scene registries are empty.
        // "ObjMove": the distance arrows and fields drawn around an object on its surface, loaded by name.
        static void RegisterObjectPrefabs()
        {
            var arrows = Obj("ObjMove");
            arrows.AddComponent<RectTransform>();
            // Collects the handler's field values. For the side Up, the entries are UpArrow (the
            // arrow's RectTransform) and UpField (its child's InputField), giving eight entries
            // for the four sides.
            var fields = new List<(string, object)>();
            foreach (var side in new[] { "Left", "Right", "Down", "Up" })
            {
                var arrow = Obj(side, arrows.transform);
                fields.Add((side + "Arrow", arrow.AddComponent<RectTransform>()));
                var field = Obj(side + "Field", arrow.transform);
                field.AddComponent<RectTransform>();
                fields.Add((side + "Field", field.AddComponent<InputField>()));
                arrow.SetActive(true);
                field.SetActive(true);
            }
            // The handler is added while ObjMove is still inactive, so it gets all eight values
            // before it wakes.
            Add<ObjectInputFieldHandler>(arrows, fields.ToArray());
            arrows.SetActive(true);
            StandIn.Host.RegisterPrefab(arrows.name, arrows);
        }

        // Each part of the scene's UI is wired in its own file, after the objects above are active.
        partial void WireBuildMode();
        /// <summary>
        /// If no file implements one of these partial methods, its call in Build compiles to
        /// nothing.
        /// </summary>
        partial void WireViewAndObjects();
        partial void WireTilesAndLights();
    }
}
