/*
 * Tests editing a loaded room. Each test writes the sample scene into a fresh temp folder, builds
 * the room scene, drives frames and input through Host, and then checks meshes, logs or the
 * reflection probe. Wall-length edits go through the wall's size label field: typing and
 * submitting set the length, and deselecting the field refits the windows. Two tests change the
 * process's current directory, so Dispose puts the saved one back and then calls Host.Reset after
 * every test, whether it passed or failed.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Garlarel;
using Garlarel.DataManagement;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class RoomEditsTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance of the class for each test, so this captures the directory
        /// each test started in.
        /// </summary>
        readonly string workingDirectory = Directory.GetCurrentDirectory();

        public void Dispose()
        {
            Directory.SetCurrentDirectory(workingDirectory);
            Host.Reset();
        }

        /// <summary>
        /// Each call makes a new uniquely named folder under the temp directory, prefixed "edits",
        /// so tests never share scene files.
        /// </summary>
        static string Folder() => Directory.CreateTempSubdirectory("edits").FullName;

        [Fact]
        public void LoadHandlerFindsTheSceneByNameInAParentFolder()
        {
            var folder = Folder();
            SampleScene.Write(folder);
            // The working directory becomes folder/a/b, two levels below the scene, so LoadHandler
            // has to search upward; the expected relative path "./../../" + name + ".jscene"
            // records those two steps.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(folder, "a", "b")).FullName);
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            Host.Step(2);
            scene.SceneLoader.LoadHandler(SampleScene.Name);
            // RunUntil gives false if the building is not loaded and the progress panel is not
            // closed within its limit of 3000, and that fails the test.
            Assert.True(Host.RunUntil(() => SceneLoader.LoadedBuilding != null && !scene.Progress.activeSelf, 3000));
            Assert.Equal("./../../" + SampleScene.Name + ".jscene", scene.SceneLoader.PathToJson);
            Assert.Equal(16, Object.FindObjectsOfType<Tile>().Length);
        }

        // Wall 0 typed 1 m longer: the windows are refitted only when the user leaves the field; a call made
        // while one runs (from within it, where the event system refuses a new selection) stops it after the
        // current yellow window and then runs in full.
        [Fact]
        public void EndOfAWallLengthEditRebuildsTheWindowsAndANewCallStopsARunningOne()
        {
            RoomLoadingTests.Load(SampleScene.Write(Folder()));
            Host.Step();
            var label = SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls
                .Single(l => l.Source == SceneLoader.LoadedBuilding.Floors[0].Walls[0]);
            var black = Object.FindObjectsOfType<BlackWindow>().Single();
            Host.TypeInto(label.AIFH.SizeField, "5000");
            Host.Submit(label.AIFH.SizeField);
            Host.Step();
            // The width is still 3.8 after submitting 5000 (mm). The wall is now 5 m, but the
            // window has not yet been refitted because the field has not been left.
            Assert.Equal(3.8f, black.GetComponent<MeshFilter>().sharedMesh.bounds.size.x, 3);
            // The logs are cleared so that the check further down sees only the messages from this
            // refit.
            Host.Logs.Clear();
            // This mesh is kept so the test can show later that the rebuild destroyed it.
            var combined = Object.FindObjectsOfType<YellowWindow>().Single().transform.Find("CombinedMesh").GetComponent<MeshFilter>().sharedMesh;
            Action again = null;
            // The handler unsubscribes before it calls OnDeselect, so only the first TileCutted of
            // the refit leads to the nested call.
            TileCutter.TileCutted += again = () => { TileCutter.TileCutted -= again; label.AIFH.OnDeselect(null); };
            EventSystem.current.SetSelectedGameObject(null);
            Host.Step(2);
            // 4.8 = 3.8 + 1: the wall's extra metre is carried into the black window.
            Assert.Equal(4.8f, black.GetComponent<MeshFilter>().sharedMesh.bounds.size.x, 3);
            // This takes word 2 of each "Tile cutting ..." message, counting from 0, so "Tile
            // cutting interrupted ..." gives "interrupted". The required order shows that the
            // first run stopped and the second ran to its end.
            Assert.Equal(new[] { "interrupted", "finished" },
                Host.Logs.Where(l => l.Message.StartsWith("Tile cutting")).Select(l => l.Message.Split(' ')[2]));
            // The rebuilt yellow window's earlier mesh is destroyed.
            Assert.True(combined == null);
            // Cleared, the field keeps the wall's length; a comma separates the millimetres' decimals.
            var wall = SceneLoader.LoadedBuilding.Floors[0].Walls[0];
            // Gives the distance in metres between the wall's two corners. It is read again on
            // each call, so it follows the edits below.
            float Length() => Vector3.Distance(wall.StartCorner.Position, wall.EndCorner.Position);
            // "\b" is a backspace, so the field is emptied before it is submitted.
            Host.TypeInto(label.AIFH.SizeField, "\b");
            Host.Submit(label.AIFH.SizeField);
            // The length is still the 5 m from the earlier edit, because an empty submission
            // leaves it unchanged.
            Assert.Equal(5f, Length(), 3);
            Assert.NotEmpty(label.AIFH.SizeField.text);
            Host.TypeInto(label.AIFH.SizeField, "4000,5");
            Host.Submit(label.AIFH.SizeField);
            // "4000,5" reads as 4000.5 mm, which is 4.0005 m, so the length is checked to 4
            // decimal places.
            Assert.Equal(4.0005f, Length(), 4);
        }

        // A window update that fails (the painter names a surface the scene does not hold) does not hold back the
        // update at the end of the next wall-length edit.
        [Fact]
        public void AFailedWindowUpdateLetsTheNextEditsUpdateRun()
        {
            // The first painter's involute names InnerGuid(9), a surface the sample does not hold,
            // so the load logs a KeyNotFoundException.
            var jscene = SampleScene.Write(Folder(), s => s["painters"][0]["involute"] = SampleScene.InnerGuid(9));
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            Host.Step(2);
            scene.SceneLoader.PathToJson = jscene;
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(jscene, null);
            var run = scene.SceneLoader.RunAsync(new WebRequestDataProvider());
            // The wait covers both the end of the run and the exception in the log, so the edit
            // below starts only after the failed update.
            Assert.True(Host.RunUntil(() => run.IsCompleted && Host.Logs.Any(l => l.Message.Contains("KeyNotFoundException")), 3000));
            var label = SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls
                .Single(l => l.Source == SceneLoader.LoadedBuilding.Floors[0].Walls[0]);
            var black = Object.FindObjectsOfType<BlackWindow>().Single();
            Host.TypeInto(label.AIFH.SizeField, "5000");
            Host.Submit(label.AIFH.SizeField);
            EventSystem.current.SetSelectedGameObject(null);
            // A width of 4.8 shows that the edit's window update ran despite the earlier failure;
            // the float is compared within 1e-3.
            Assert.True(Host.RunUntil(() => Math.Abs(black.GetComponent<MeshFilter>().sharedMesh.bounds.size.x - 4.8f) < 1e-3f, 100));
        }

        /// <summary>
        /// With the tile-edit toggle on, the panel item for InnerGuid(0)'s layout is pressed and
        /// then released over the surface of InnerGuid(1).
        /// </summary>
        [Fact]
        public void DraggedPanelItemLeavesACopyOfTheLayoutOnTheWallUnderTheMouse()
        {
            var scene = RoomLoadingTests.Load(SampleScene.Write(Folder()));
            scene.TileEdit.isOn = true;
            Host.Step();
            var source = GuidDictionary.LoadedSurfaces[SampleScene.InnerGuid(0)];
            var layout = source.BlackWindow;
            scene.PanelList.Content.GetComponentInChildren<WallChangeButton>().OnPointerDown(null);
            var surface = GuidDictionary.LoadedSurfaces[SampleScene.InnerGuid(1)];
            var centre = surface.Mesh.GetComponent<Collider>().bounds.center;
            // The camera is placed 1 m from the target surface's centre, moving toward the
            // vertical axis at the centre's height, so it stands inside the room facing that wall.
            scene.Camera.transform.position = centre + (new Vector3(0, centre.y, 0) - centre).normalized;
            scene.Camera.transform.LookAt(centre);
            // The mouse is put on the screen point of the surface's centre, so the release lands
            // on that wall.
            Host.MousePosition = scene.Camera.WorldToScreenPoint(centre);
            Host.KeyDown(KeyCode.Mouse0);
            Host.Step(2);
            Host.KeyUp(KeyCode.Mouse0);
            Host.Step(2);
            Assert.Equal(2, Object.FindObjectsOfType<BlackWindow>().Length);
            var copy = surface.BlackWindow.GetComponentInChildren<YellowWindow>();
            Assert.Equal(57, copy.GetComponentsInChildren<Tile>().Length);
            var size = copy.transform.Find("CombinedMesh").GetComponent<MeshFilter>().sharedMesh.bounds.size;
            Assert.Equal((2.8f, 2.7f), (MathF.Round(size.x, 3), MathF.Round(size.y, 3)));
            // The source wall keeps its own layout.
            Assert.Same(layout, source.BlackWindow);
        }

        // A built-in-pipeline project (no pipeline asset, no multi-material layering): each room gets a
        // ReflectionUpdater whose probe is rendered again at the end of an object drag, a wall drag and a length edit.
        [Fact]
        public void ReflectionProbeIsRenderedAgainAfterEachKindOfEdit()
        {
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            GraphicsSettings.renderPipelineAsset = null;
            // Inspector.Set writes the HandleMultiMaterials field of Settings. The pipeline and
            // this setting are both set before the two start-up frames.
            Inspector.Set(scene.Settings, ("HandleMultiMaterials", false));
            Host.Step(2);
            scene.SceneLoader.PathToJson = SampleScene.Write(Folder());
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(scene.SceneLoader.PathToJson, null);
            var run = scene.SceneLoader.RunAsync(new WebRequestDataProvider());
            Assert.True(Host.RunUntil(() => run.IsCompleted && !scene.Progress.activeSelf, 3000));
            var probe = Object.FindObjectsOfType<ReflectionUpdater>().Single().GetComponent<ReflectionProbe>();
            // Performs one mouse drag from a world point by a world offset: press, move and
            // release, with two frames after each. The probe texture is cleared first, so the
            // final assertion shows that a render happened during this drag.
            void Drag(Vector3 from, Vector3 by)
            {
                probe.customBakedTexture = null;
                Host.MousePosition = scene.Camera.WorldToScreenPoint(from);
                Host.KeyDown(KeyCode.Mouse0);
                Host.Step(2);
                Host.MousePosition = scene.Camera.WorldToScreenPoint(from + by);
                Host.Step(2);
                Host.KeyUp(KeyCode.Mouse0);
                Host.Step(2);
                Assert.NotNull(probe.customBakedTexture);
            }
            Drag(new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1, 0, 0));
            Assert.NotEqual(0.5f, GuidDictionary.LoadedObjects[SampleScene.ObjectGuid].transform.position.x);
            var walls = SceneLoader.LoadedBuilding.Floors[0].Walls;
            // The drag starts at the midpoint of wall 2 raised by the wall height, which is its
            // top edge, and moves 0.5 m along z.
            Drag((walls[2].StartCorner.Position + walls[2].EndCorner.Position) / 2 + Vector3.up * SampleScene.Height, new Vector3(0, 0, 0.5f));
            Assert.True(walls[2].StartCorner.Position.z > 1.5f);
            probe.customBakedTexture = null;
            var label = SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls.Single(l => l.Source == walls[0]);
            Host.TypeInto(label.AIFH.SizeField, "5000");
            Host.Submit(label.AIFH.SizeField);
            Host.Step();
            EventSystem.current.SetSelectedGameObject(null);
            // The texture was cleared before the edit and is checked with no frame stepped after
            // the deselect.
            Assert.NotNull(probe.customBakedTexture);
        }
    }
}
