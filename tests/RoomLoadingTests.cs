using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Garlarel;
using Garlarel.DataManagement;
using Garlarel.LightManagement;
using Garlarel.WallBuilding;
using StandIn;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class RoomLoadingTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        // Builds the room scene and loads a scene file through SceneLoader.RunAsync, as Demo and LoadHandler do.
        public static RoomScene Load(string jscene)
        {
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            Host.Step(2);
            scene.SceneLoader.PathToJson = jscene;
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(jscene, null);
            var run = scene.SceneLoader.RunAsync(new WebRequestDataProvider());
            // A load stopped by a scene-file error leaves the progress panel up, so only its end is waited for.
            Assert.True(Host.RunUntil(() => run.IsCompleted && (SceneLoader.LoadedBuilding == null || !scene.Progress.activeSelf), 3000));
            return scene;
        }

        private static string Folder() => Directory.CreateTempSubdirectory("room").FullName;

        private const string OtherCubeGuid = "C0000000-0000-0000-0000-000000000005";

        [Fact]
        public void SampleSceneIsBuilt()
        {
            // A second cube names its mesh with a folder; meshes are read by file name from the resource folder.
            var scene = Load(SampleScene.Write(Folder(), doc =>
            {
                var other = (Newtonsoft.Json.Linq.JObject)doc["objects"][0].DeepClone();
                other["id"] = "O2";
                other["guid"] = OtherCubeGuid;
                other["mesh"] = "parts/cube.cmesh";
                ((Newtonsoft.Json.Linq.JArray)doc["objects"]).Add(other);
            }));
            var floor = SceneLoader.LoadedBuilding.Floors.Single();
            Assert.Single(SceneLoader.LoadedBuilding.FloorEditors);
            Assert.Equal(4, floor.Walls.Count);
            Assert.Single(floor.Walls.SelectMany(w => w.Doorways));
            Assert.Equal(4f, Vector3.Distance(floor.Walls[0].StartCorner.Position, floor.Walls[0].EndCorner.Position), 3);
            Assert.Equal(3.8f, floor.Walls[0].Front.Mesh.sharedMesh.bounds.size.x, 3);
            var room = floor.Rooms.Single(r => !r.Ground.Clockwise);
            Assert.Equal(SampleScene.FloorGuid, room.Ground.Surface.Guid);
            var ground = room.Ground.Surface.Mesh.sharedMesh.bounds.size;
            Assert.Equal(3.8f * 2.8f, ground.x * ground.z, 3);
            var cube = GuidDictionary.LoadedObjects[SampleScene.ObjectGuid].GetComponentInChildren<MeshFilter>().sharedMesh;
            Assert.Equal(new Bounds(new Vector3(0, 0.25f, 0), Vector3.one * 0.5f), cube.bounds);
            Assert.Equal(cube.bounds, GuidDictionary.LoadedObjects[OtherCubeGuid].GetComponentInChildren<MeshFilter>().sharedMesh.bounds);
            var lamp = LoadedSceneData.Lights.Single().Item1;
            Assert.Equal(Mathf.Sqrt(12.5f), lamp.range, 3);
            Assert.Single(Object.FindObjectsOfType<ReflectionProbe>());
            Assert.Equal(4, scene.Sky.hdriSky.value.width);
            Assert.Single(GuidDictionary.LoadedSets[SampleScene.ObjectGuid]);
        }

        [Fact]
        public void PlanOffTheOriginKeepsWallsRoomsAndLightsOnTheirFaces()
        {
            Load(SampleScene.Write(Folder(), SampleScene.Shift));
            var floor = SceneLoader.LoadedBuilding.Floors.Single();
            var ground = floor.Rooms.Single(r => !r.Ground.Clockwise).Ground.Surface.Mesh.GetComponent<MeshRenderer>().bounds;
            var centre = (floor.Walls[0].StartCorner.Position + floor.Walls[2].StartCorner.Position) / 2;
            Assert.Equal(0f, Vector3.Distance(ground.center, centre), 3);
            // The offset centres the plan on the origin, its ground at y 0.
            Assert.Equal(0f, ground.center.magnitude, 3);
            var trigger = Object.FindObjectOfType<RoomLightTrigger>().GetComponent<BoxCollider>().bounds;
            var lamp = LoadedSceneData.Lights.Single().Item1;
            Assert.True(trigger.Contains(lamp.transform.position) && trigger.Contains(ground.center + Vector3.up));
            Assert.Equal(Mathf.Sqrt(12.5f), lamp.range, 3);
        }

        [Fact]
        public void PostBuildPassCutsTilesAtTheYellowWindowEdge()
        {
            var scene = Load(SampleScene.Write(Folder()));
            var blackWindow = Object.FindObjectsOfType<BlackWindow>().Single();
            Assert.Equal(3.8f, blackWindow.GetComponent<MeshFilter>().sharedMesh.bounds.size.x, 3);
            var yellow = Object.FindObjectsOfType<YellowWindow>().Single();
            Assert.Equal(16, yellow.GetComponentsInChildren<Tile>().Length);
            var cut = TileCutter.CutTilesOfWindow(yellow).Cast<CuttedTile>().Single(t => t.Tile.transform.parent.GetComponent<Row>() != null
                && t.Tile.transform.localPosition.x > 2f);
            Assert.Equal(0.2f, cut.Polygon.CalculateLocalBounds(0).size.x, 3);
            var combined = yellow.transform.Find("CombinedMesh").GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(64, combined.vertexCount);
            Assert.Equal(2f, combined.bounds.max.x, 3);
            Assert.NotNull(Object.FindObjectsOfType<Painter>().Single().transform.Find("CombinedMesh"));
            Assert.False(scene.Progress.activeSelf);
            Assert.Equal(1, scene.PanelList.Content.transform.childCount);
        }
    
        [Theory]
        [InlineData("broken", "Scene parse error. Bad character on line 3")]
        [InlineData("renamed", "Scene container has wrong name. Expected: scene.")]
        public void SceneFileErrorIsReportedAndStopsTheLoad(string fault, string message)
        {
            var path = SampleScene.Write(Folder());
            var lines = File.ReadAllLines(path);
            if (fault == "broken")
                lines[2] = lines[2].Replace(":", "");
            else
                lines[1] = lines[1].Replace("\"scene\"", "\"room\"");
            File.WriteAllLines(path, lines);
            var scene = Load(path);
            var error = Host.Logs.Single(l => l.Type == LogType.Error && l.Message.Contains(message)).Message;
            Assert.EndsWith(lines[fault == "broken" ? 2 : 0], error);
            Assert.Null(SceneLoader.LoadedBuilding);
            Assert.False(scene.CeramicSceneLoader.IsLoading);
        }
    
        [Fact]
        public void DemoButtonLoadsTheSceneNamedInConfigJson()
        {
            var folder = Folder();
            var jscene = SampleScene.Write(folder);
            var saved = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                var scene = RoomScene.Build(RoomStartTests.FreePort());
                Host.Step(2);
                Assert.False(scene.DemoButton.gameObject.activeSelf);
                Host.Reset();
                // A scene on a host that does not answer is not found.
                var url = $"http://127.0.0.1:{RoomStartTests.FreePort()}/{SampleScene.Name}.jscene";
                File.WriteAllText("config.json", new Newtonsoft.Json.Linq.JObject
                {
                    ["scene_path"] = url, ["resource_path"] = Path.ChangeExtension(url, null)
                }.ToString());
                scene = RoomScene.Build(RoomStartTests.FreePort());
                Assert.True(Host.RunUntil(() => Host.Logs.Any(l => l.Message.StartsWith(url + " ")), 3000));
                Assert.False(scene.DemoButton.gameObject.activeSelf);
                Host.Reset();
                File.WriteAllText("config.json", new Newtonsoft.Json.Linq.JObject
                {
                    ["scene_path"] = jscene, ["resource_path"] = Path.ChangeExtension(jscene, null)
                }.ToString());
                scene = RoomScene.Build(RoomStartTests.FreePort());
                Assert.True(Host.RunUntil(() => Host.Logs.Any(l => l.Message.StartsWith(jscene + " found")), 3000));
                Assert.True(scene.DemoButton.gameObject.activeSelf);
                scene.DemoButton.onClick.Invoke();
                Assert.True(Host.RunUntil(() => SceneLoader.LoadedBuilding != null && !scene.Progress.activeSelf, 30000));
                Assert.Equal(4, SceneLoader.LoadedBuilding.Floors.Single().Walls.Count);
            }
            finally
            {
                Directory.SetCurrentDirectory(saved);
            }
        }

        [Fact]
        public void CommandLineSceneIsLoadedThroughTheCommandServer()
        {
            var jscene = SampleScene.Write(Folder(), SampleScene.Shift);
            var args = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
            var saved = args.GetValue(null);
            args.SetValue(null, new[] { "app", jscene });
            try
            {
                RoomScene.Build(RoomStartTests.FreePort());
                Assert.True(Host.RunUntil(() => CameraScripts.VRModeSwticher.VREnabled, 30000));
                Assert.Equal(4, SceneLoader.LoadedBuilding.Floors.Single().Walls.Count);
                var ground = SceneLoader.LoadedBuilding.Floors[0].Rooms.Single(r => !r.Ground.Clockwise).Ground.Surface.Mesh.GetComponent<MeshRenderer>().bounds;
                var observer = Object.FindObjectOfType<Garlarel.CameraScripts.RoomObserver>().transform.position;
                Assert.True(ground.Contains(new Vector3(observer.x, ground.center.y, observer.z)), $"{observer}");
                // The VR player is placed at the origin, which is now the plan's centre, on the room's floor.
                var player = Object.FindObjectsOfType<Transform>().Single(t => t.name == "VRPlayer(Clone)").position;
                Assert.True(ground.Contains(player), $"{player}");
            }
            finally
            {
                args.SetValue(null, saved);
            }
        }
    }
}
