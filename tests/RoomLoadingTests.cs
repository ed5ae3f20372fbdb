/*
 * Tests what loading a scene file builds: walls, rooms, windows, tiles, objects, lights, sky and
 * materials, and how bad input is reported. Most tests write the sample scene through a callback
 * that edits its JSON first, and then load it with Load, which builds the room scene on a free
 * port and waits for SceneLoader.RunAsync to end. Some tests run the loader by hand so they can
 * change Settings first. Others start the load from config.json or from the command line. Dispose
 * resets Host after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Garlarel;
using Garlarel.DataManagement;
using Garlarel.LightManagement;
using Garlarel.WallBuilding;
using Newtonsoft.Json.Linq;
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
            // Path.ChangeExtension with null drops the extension, so "dir/name.jscene" gives
            // "dir/name", the folder that holds the scene's resources.
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(jscene, null);
            var run = scene.SceneLoader.RunAsync(new WebRequestDataProvider());
            // A load stopped by a scene-file error leaves the progress panel up, so only its end is waited for.
            Assert.True(Host.RunUntil(() => run.IsCompleted && (SceneLoader.LoadedBuilding == null || !scene.Progress.activeSelf), 3000));
            return scene;
        }

        private static string Folder() => Directory.CreateTempSubdirectory("room").FullName;

        /// <summary>
        /// This is the guid given to the second cube in SampleSceneIsBuilt, and the test looks the
        /// cube up by it in GuidDictionary.LoadedObjects.
        /// </summary>
        private const string OtherCubeGuid = "C0000000-0000-0000-0000-000000000005";

        [Fact]
        public void SampleSceneIsBuilt()
        {
            // A second cube names its mesh with a folder; meshes are read by file name from the resource folder.
            var scene = Load(SampleScene.Write(Folder(), doc =>
            {
                // The copy starts from the first object, so it keeps every field except the id,
                // guid and mesh set below.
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
            // Wall 0 measures 4 m from corner to corner, while its front mesh is 3.8 m wide.
            Assert.Equal(4f, Vector3.Distance(floor.Walls[0].StartCorner.Position, floor.Walls[0].EndCorner.Position), 3);
            Assert.Equal(3.8f, floor.Walls[0].Front.Mesh.sharedMesh.bounds.size.x, 3);
            // Of the floor's rooms, this picks the one whose ground is not clockwise; Single fails
            // if there is not exactly one.
            var room = floor.Rooms.Single(r => !r.Ground.Clockwise);
            Assert.Equal(SampleScene.FloorGuid, room.Ground.Surface.Guid);
            var ground = room.Ground.Surface.Mesh.sharedMesh.bounds.size;
            // Only the product of x and z is checked, 3.8 × 2.8 = 10.64, so the test holds
            // whichever axis carries which side.
            Assert.Equal(3.8f * 2.8f, ground.x * ground.z, 3);
            var cube = GuidDictionary.LoadedObjects[SampleScene.ObjectGuid].GetComponentInChildren<MeshFilter>().sharedMesh;
            // A centre of (0, 0.25, 0) with size 0.5 puts the cube's lowest point at y 0.
            Assert.Equal(new Bounds(new Vector3(0, 0.25f, 0), Vector3.one * 0.5f), cube.bounds);
            // The second cube, whose mesh path includes a folder, gets the same bounds as the
            // first.
            Assert.Equal(cube.bounds, GuidDictionary.LoadedObjects[OtherCubeGuid].GetComponentInChildren<MeshFilter>().sharedMesh.bounds);
            var lamp = LoadedSceneData.Lights.Single().Item1;
            // √12.5 ≈ 3.536.
            Assert.Equal(Mathf.Sqrt(12.5f), lamp.range, 3);
            Assert.Single(Object.FindObjectsOfType<ReflectionProbe>());
            // The sky built from the sample's images is 4 pixels wide;
            // SecondSceneLoadedGetsItsOwnSky compares against this value.
            Assert.Equal(4, scene.Sky.hdriSky.value.width);
            Assert.Single(GuidDictionary.LoadedSets[SampleScene.ObjectGuid]);
        }

        // A box the scene gives no parent (here one whose single face is a copy of the floor) stays at the root.
        [Fact]
        public void BoxWithoutAParentStaysAtTheRoot()
        {
            // The new face's parent_guid names this box, and the box itself gets no parent.
            const string boxGuid = "BB000000-0000-0000-0000-000000000001";
            Load(SampleScene.Write(Folder(), s =>
            {
                // The box carries only an id.
                s["boxes"] = new JArray(new JObject { ["id"] = boxGuid });
                var face = s["surfaces"][0].DeepClone();
                face["guid"] = "BB000000-0000-0000-0000-000000000002";
                face["parent_guid"] = boxGuid;
                ((JArray)s["surfaces"]).Add(face);
            }));
            Assert.Null(SceneLoader.LoadedBuilding.Boxes.Single().Mesh.transform.parent);
        }

        // A layered material without its second layer ("Material 1"): the layers present fill the preset's slots in turn.
        [Fact]
        public void LayeredMaterialFillsItsSlotsWithThePresentLayersInTurn()
        {
            // With "Material 1" absent, "Material 0" fills slot 0 and "Material 2" fills slot 1.
            // Roughness becomes smoothness as 1 − roughness, so 0.5 gives 0.5 and 0.25 gives 0.75,
            // which is the pair asserted below.
            var scene = Load(SampleScene.Write(Folder(), s => s["materials"]["layered"] = new JObject
            {
                ["Material 0"] = new JObject { ["base"] = new JObject { ["pbr_roughness"] = 0.5 } },
                ["Material 2"] = new JObject { ["top"] = new JObject { ["pbr_roughness"] = 0.25 } },
                ["WeightsMap"] = new JObject { ["filename"] = "wall.png" }
            }));
            // The material is read from the ceramic loader's storage under the key "layered".
            var layered = scene.CeramicSceneLoader.ObjectsStorage.Materials["layered"];
            Assert.Equal((0.5f, 0.75f), (layered.GetFloat("_Smoothness0"), layered.GetFloat("_Smoothness1")));
        }

        // The sky's faces follow the tags in the image file names, not the one in the folder's name; an image listed
        // twice (+z in place of -z) leaves the face not listed empty.
        [Fact]
        public void SkyFacesFollowTheImageFileNames()
        {
            // The scene goes into a folder named "sky+x"; that tag in the folder name must not
            // decide any face.
            var folder = Directory.CreateDirectory(Path.Combine(Folder(), "sky+x")).FullName;
            var images = SampleScene.CubemapImages.ToArray();
            // Entry 5 now repeats entry 4, so the list names one image twice and leaves out the
            // sixth.
            images[5] = images[4];
            var jscene = SampleScene.Write(folder, s => s["environment"]["cubemap_images"] = new JArray(images));
            for (var i = 0; i < 6; i++)
                File.WriteAllBytes(Path.Combine(folder, SampleScene.Name, SampleScene.CubemapImages[i]), SampleScene.Png(4, 4, (byte)(40 * i + 40), 0, 0));
            var sky = (Cubemap)Load(jscene).Sky.hdriSky.value;
            // Each face's first pixel is read back as red × 255. Face 4 shows 200, from image 4
            // listed twice, and face 5 stays 0.
            Assert.Equal(new[] { 40, 80, 120, 160, 200, 0 },
                Enumerable.Range(0, 6).Select(face => (int)MathF.Round(sky.GetPixels((CubemapFace)face)[0].r * 255)));
        }

        // A second scene loaded on the same run, here one holding only a sky and the ground, gets its own sky of its own size.
        [Fact]
        public void SecondSceneLoadedGetsItsOwnSky()
        {
            var scene = Load(SampleScene.Write(Folder()));
            var second = SampleScene.Write(Folder(), s =>
            {
                // Every top-level property except environment and ground_position is removed.
                // ToArray copies the names first, so the removals do not change the sequence being
                // enumerated.
                foreach (var part in s.Properties().Select(p => p.Name).Except(new[] { "environment", "ground_position" }).ToArray())
                    s.Remove(part);
                // rows is put back as an empty object.
                s["rows"] = new JObject();
            });
            foreach (var image in SampleScene.CubemapImages)
                File.WriteAllBytes(Path.Combine(Path.ChangeExtension(second, null), image), SampleScene.Png(8, 8, 120, 170, 230));
            // The loader of the scene already built is used again, so this is a second load in the
            // same run.
            scene.SceneLoader.PathToJson = second;
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(second, null);
            var run = scene.SceneLoader.RunAsync(new WebRequestDataProvider());
            Assert.True(Host.RunUntil(() => run.IsCompleted && !scene.Progress.activeSelf, 3000));
            // The sky is 8 pixels wide, not the 4 of the first scene.
            Assert.Equal(8, scene.Sky.hdriSky.value.width);
        }

        // The black window's parent named only in the id type the settings prefer, and matching nothing.
        [Theory]
        [InlineData(IdType.Guid)]
        [InlineData(IdType.CeramicId)]
        public void MissingParentOfAWindowIsReported(IdType priorIdType)
        {
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            // PriorIdType is set before the two start-up frames, once for each IdType value of the
            // theory.
            Inspector.Set(scene.Settings, ("PriorIdType", priorIdType));
            Host.Step(2);
            scene.SceneLoader.PathToJson = SampleScene.Write(Folder(), s =>
            {
                var black = s["areas"][0];
                // Only the id of the preferred type is filled, with a value that matches nothing;
                // the other id is set to JSON null.
                black["parent_id"] = priorIdType == IdType.CeramicId ? "missing" : null;
                black["parent_guid"] = priorIdType == IdType.Guid ? "B0000000-0000-0000-0000-0000000000FF" : null;
            });
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(scene.SceneLoader.PathToJson, null);
            var run = scene.SceneLoader.RunAsync(new WebRequestDataProvider());
            Assert.True(Host.RunUntil(() => run.IsCompleted && !scene.Progress.activeSelf, 3000));
            // The expected message names the black window with its guid lower-cased.
            Assert.Contains(Host.Logs, l => l.Type == LogType.Error
                && l.Message.StartsWith($"Parent of object \"BlackWindow {SampleScene.BlackGuid.ToLower()}\""));
        }

        [Fact]
        public void SceneWithoutAPlanStillLoadsItsLights()
        {
            // With "plan" removed, no building is made, but the single light still loads and the
            // loader leaves its loading state.
            var scene = Load(SampleScene.Write(Folder(), s => s.Remove("plan")));
            Assert.Null(SceneLoader.LoadedBuilding);
            Assert.Single(LoadedSceneData.Lights);
            Assert.False(scene.CeramicSceneLoader.IsLoading);
        }

        [Fact]
        public void PlanOffTheOriginKeepsWallsRoomsAndLightsOnTheirFaces()
        {
            Load(SampleScene.Write(Folder(), s =>
            {
                // SampleScene.Shift first moves the scene off the origin; the room's matrix and
                // box are then replaced.
                SampleScene.Shift(s);
                // The room's own axes a quarter turn about the vertical.
                var room = s["plan"]["floors"][0]["rooms"].Values().Single();
                // Rows (0,1,0) and (-1,0,0) turn x into y and y into −x, and (0,0,1) keeps z. The
                // fourth tuple places the room at the shift offset.
                room["matrix"] = SampleScene.Matrix((0, 1, 0), (-1, 0, 0), (0, 0, 1), (SampleScene.ShiftX, SampleScene.ShiftY, 0));
                // The local box runs from −1.5 to 1.5 and from −2 to 2, which is 3 by 4, and up to
                // the wall height.
                room["local_aabb"] = new JObject { ["min"] = new JArray(-1.5, -2, 0), ["max"] = new JArray(1.5, 2, SampleScene.Height) };
            }));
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
            var probe = Object.FindObjectOfType<ReflectionProbe>().transform.position;
            Assert.Equal(0f, Vector3.Distance(ground.center + Vector3.up * SampleScene.Height / 2, probe), 3);
        }

        [Fact]
        public void PostBuildPassCutsTilesAtTheYellowWindowEdge()
        {
            // The first row's type written as a number (0, X), as the scene format allows.
            var scene = Load(SampleScene.Write(Folder(), s => s["rows"][SampleScene.YellowId][0]["type"] = (int)RowType.X));
            var blackWindow = Object.FindObjectsOfType<BlackWindow>().Single();
            Assert.Equal(3.8f, blackWindow.GetComponent<MeshFilter>().sharedMesh.bounds.size.x, 3);
            var yellow = Object.FindObjectsOfType<YellowWindow>().Single();
            Assert.Equal(16, yellow.GetComponentsInChildren<Tile>().Length);
            // Of the tiles cut for the window, this picks the single one that sits in a Row and
            // lies beyond local x = 2; its polygon must be 0.2 wide.
            var cut = TileCutter.CutTilesOfWindow(yellow).Cast<CuttedTile>().Single(t => t.Tile.transform.parent.GetComponent<Row>() != null
                && t.Tile.transform.localPosition.x > 2f);
            Assert.Equal(0.2f, cut.Polygon.CalculateLocalBounds(0).size.x, 3);
            var combined = yellow.transform.Find("CombinedMesh").GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(64, combined.vertexCount);
            // The combined mesh ends at x = 2, so no tile reaches past that edge.
            Assert.Equal(2f, combined.bounds.max.x, 3);
            // The painter also gets a CombinedMesh child.
            Assert.NotNull(Object.FindObjectsOfType<Painter>().Single().transform.Find("CombinedMesh"));
            Assert.False(scene.Progress.activeSelf);
            Assert.Equal(1, scene.PanelList.Content.transform.childCount);
        }

        [Fact]
        public void InsetsPaintersKnownByIdDiagonalRowsAndMissingTilesLoadWithTheRest()
        {
            var scene = Load(SampleScene.Write(Folder(), s =>
            {
                ((JArray)s["areas"]).Add(new JObject { ["id"] = "I1", ["type"] = 3 });
                ((JObject)s["painters"][0]).Remove("guid");
                ((JObject)s["painters"][0]).Remove("parent_guid");
                // Row 1's type written as "XY" is read as RowType.XMY, as the assertion below
                // expects.
                s["rows"][SampleScene.YellowId][1]["type"] = "XY";
                // Sample S3 has master T9, which names no tile. It is placed below as instance
                // R1C4 in row 0, and loading logs the missing tile and goes on.
                s["samples"]["S3"] = new JObject { ["master_id"] = "T9" };
                s["rows"][SampleScene.YellowId][0]["row_content"]["S3"] = new JObject { ["instances"] = new JArray(new JObject { ["id"] = "R1C4", ["index"] = 4 }) };
            }));
            // The progress panel closes despite that error.
            Assert.False(scene.Progress.activeSelf);
            Assert.Contains(Host.Logs, l => l.Type == LogType.Error && l.Message.StartsWith("Tile with id \"T9\" not found."));
            var rows = Object.FindObjectsOfType<YellowWindow>().Single().GetComponentsInChildren<Row>();
            // Row 0 keeps 4 tiles even with the extra instance.
            Assert.Equal(4, rows[0].GetComponentsInChildren<Tile>().Length);
            Assert.Equal(new[] { RowType.X, RowType.XMY }, rows.Take(2).Select(r => r.Type));
            // With its guids removed, the painter is matched by id and still ends up under the one
            // black window.
            Assert.Equal(Object.FindObjectsOfType<BlackWindow>().Single(), Object.FindObjectsOfType<Painter>().Single().GetComponentInParent<BlackWindow>());
        }
    
        /// <summary>
        /// The error message must end with the text of line at, as it is after the fault is
        /// written.
        /// </summary>
        [Theory]
        [InlineData("broken", "Scene parse error. Bad character on line 3")]
        [InlineData("renamed", "Scene container has wrong name. Expected: scene.")]
        [InlineData("null", "Scene container has wrong name. Expected: scene.")]
        [InlineData("mistyped", "Scene parse error. Wrong value on line")]
        public void SceneFileErrorIsReportedAndStopsTheLoad(string fault, string message)
        {
            var path = SampleScene.Write(Folder());
            var lines = File.ReadAllLines(path);
            var at = fault == "broken" ? 2 : fault == "mistyped" ? Array.FindIndex(lines, l => l.Contains("\"boxes\"")) : 0;
            if (fault == "broken")
                lines[2] = lines[2].Replace(":", "");
            else if (fault == "mistyped")
                lines[at] = lines[at].Replace("[]", "\"none\"");
            else if (fault == "null")
                lines = new[] { "null" };
            else
                lines[1] = lines[1].Replace("\"scene\"", "\"room\"");
            File.WriteAllLines(path, lines);
            var scene = Load(path);
            var error = Host.Logs.Single(l => l.Type == LogType.Error && l.Message.Contains(message)).Message;
            // lines is the array that was written back, so the comparison uses the text after the
            // fault.
            Assert.EndsWith(lines[at], error);
            Assert.Null(SceneLoader.LoadedBuilding);
            // The loader leaves its loading state after the error.
            Assert.False(scene.CeramicSceneLoader.IsLoading);
        }
    
        [Fact]
        public void DemoButtonLoadsTheSceneNamedInConfigJson()
        {
            var folder = Folder();
            var jscene = SampleScene.Write(folder);
            // config.json is written relative to the current directory, which is the temp folder
            // here; the saved directory comes back in finally.
            var saved = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                var scene = RoomScene.Build(RoomStartTests.FreePort());
                Host.Step(2);
                // With no config.json, the demo button stays hidden.
                Assert.False(scene.DemoButton.gameObject.activeSelf);
                Host.Reset();
                // A scene on a host that does not answer is not found.
                var url = $"http://127.0.0.1:{RoomStartTests.FreePort()}/{SampleScene.Name}.jscene";
                File.WriteAllText("config.json", new Newtonsoft.Json.Linq.JObject
                {
                    ["scene_path"] = url, ["resource_path"] = Path.ChangeExtension(url, null)
                }.ToString());
                scene = RoomScene.Build(RoomStartTests.FreePort());
                // The test waits for a log line that starts with the url and a space before it
                // checks the button.
                Assert.True(Host.RunUntil(() => Host.Logs.Any(l => l.Message.StartsWith(url + " ")), 3000));
                Assert.False(scene.DemoButton.gameObject.activeSelf);
                Host.Reset();
                File.WriteAllText("config.json", new Newtonsoft.Json.Linq.JObject
                {
                    ["scene_path"] = jscene, ["resource_path"] = Path.ChangeExtension(jscene, null)
                }.ToString());
                scene = RoomScene.Build(RoomStartTests.FreePort());
                // A log line of the path followed by "found" marks the scene as reachable, and the
                // button must then be shown.
                Assert.True(Host.RunUntil(() => Host.Logs.Any(l => l.Message.StartsWith(jscene + " found")), 3000));
                Assert.True(scene.DemoButton.gameObject.activeSelf);
                scene.DemoButton.onClick.Invoke();
                // Loading through the button gets a limit of 30000, ten times the usual one.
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
            // Environment's private static s_commandLineArgs is swapped for {"app", path}, and
            // finally puts the saved array back.
            var args = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
            var saved = args.GetValue(null);
            args.SetValue(null, new[] { "app", jscene });
            try
            {
                RoomScene.Build(RoomStartTests.FreePort());
                // The test waits until VR is enabled, which marks the end of the start from the
                // command line.
                Assert.True(Host.RunUntil(() => CameraScripts.VRModeSwticher.VREnabled, 30000));
                Assert.Equal(4, SceneLoader.LoadedBuilding.Floors.Single().Walls.Count);
                var ground = SceneLoader.LoadedBuilding.Floors[0].Rooms.Single(r => !r.Ground.Clockwise).Ground.Surface.Mesh.GetComponent<MeshRenderer>().bounds;
                var observer = Object.FindObjectOfType<Garlarel.CameraScripts.RoomObserver>().transform.position;
                // The observer's x and z, taken at the ground's height, must fall inside the
                // ground's bounds; on failure the message shows the position.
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
