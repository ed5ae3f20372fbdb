/*
 * Checks the editor's camera and object handling in a loaded sample room: plan-camera zoom and
 * orbit, the walk-through mode and its return, wall hiding, the floor number and preset choice,
 * loading progress, and selecting, moving, dragging and swapping objects. Most facts load through
 * Load, which writes the sample scene into a fresh temporary folder with an optional edit to its
 * JSON. The facts then drive input through Host and read static editor state such as
 * GuidDictionary, LoadedSceneData, CameraModeHandler and BaseSelector. Cube looks up the sample
 * object by guid, and Click presses the mouse at a world point's screen projection. Dispose calls
 * Host.Reset after each fact.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Garlarel;
using Garlarel.CameraScripts;
using Garlarel.Core;
using Garlarel.LightManagement;
using Garlarel.RoomBuilderModule.WallModifiers;
using Garlarel.UI;
using Highlighting;
using Newtonsoft.Json.Linq;
using SceneSelection;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ViewAndObjectsTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        /// <summary>
        /// The guid given to the cloned object in the variant fact.
        /// </summary>
        const string OtherGuid = "C0000000-0000-0000-0000-000000000003";

        /// <summary>
        /// edit, when given, changes the scene JSON before it is written.
        /// </summary>
        static RoomScene Load(Action<JObject> edit = null) =>
            RoomLoadingTests.Load(SampleScene.Write(Directory.CreateTempSubdirectory("room").FullName, edit));

        /// <summary>
        /// Compares vectors by distance under eps and prints both on failure.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float eps = 0.05f) =>
            Assert.True(Vector3.Distance(expected, actual) < eps, $"{expected} != {actual}");

        static GameObject Cube => GuidDictionary.LoadedObjects[SampleScene.ObjectGuid];

        static void Click(RoomScene scene, Vector3 world)
        {
            Host.MousePosition = scene.Camera.WorldToScreenPoint(world);
            Host.Press(KeyCode.Mouse0);
            Host.Step(2);
        }

        [Fact]
        public void PlanCameraZoomsLocksTheWallFieldsAndStaysWhileFrozen()
        {
            var scene = Load();
            var camera = scene.Camera.transform;
            var y = camera.localPosition.y;
            Host.Scroll(new Vector2(0, 1));
            Host.Step();
            // One scroll notch lowers the camera's local height by 90 per second for one frame.
            Assert.Equal(y - Host.DeltaTime * 90, camera.localPosition.y, 3);
            Host.KeyDown(KeyCode.KeypadMinus);
            Host.KeyDown(KeyCode.Mouse1);
            Host.MouseAxis(1, 0);
            Host.Step();
            // With keypad minus also held, the height ends 81·DeltaTime under the start,
            // 9·DeltaTime above where the scroll left it.
            Assert.Equal(y - Host.DeltaTime * 81, camera.localPosition.y, 3);
            // Holding the right mouse button locks the wall size fields.
            Assert.True(ArrowInputFieldHandler.LockedByOutside);
            // A mouse x-axis of 1 turns the orbit holder by six times 90·DeltaTime in the frame.
            Assert.Equal(Host.DeltaTime * 90 * 6, RotateAroundCamera.Holder.transform.eulerAngles.y, 3);
            Host.KeyUp(KeyCode.KeypadMinus);
            Host.KeyUp(KeyCode.Mouse1);
            Host.Step();
            // Releasing both keys frees the fields.
            Assert.False(ArrowInputFieldHandler.LockedByOutside);
            Host.KeyDown(KeyCode.A);
            Host.Step();
            Host.KeyUp(KeyCode.A);
            // One frame of A adds one more 90·DeltaTime turn, seven in all.
            Assert.Equal(Host.DeltaTime * 90 * 7, RotateAroundCamera.Holder.transform.eulerAngles.y, 3);
            // Once the camera is frozen, another scroll leaves the height where it was.
            AbstractCamera.Freezed = true;
            Host.Scroll(new Vector2(0, 1));
            Host.Step();
            Assert.Equal(y - Host.DeltaTime * 81, camera.localPosition.y, 3);
        }

        [Fact]
        public void WalkThroughPicksASpotWalksSwitchesLightsAndReturnsToThePlan()
        {
            var scene = Load();
            var plan = scene.Camera.transform.position;
            var lamp = LoadedSceneData.Lights.Single().Item1;
            // Orbited first, so the way back turns the camera under a turned holder.
            Host.KeyDown(KeyCode.Mouse1);
            Host.MouseAxis(5, 0);
            Host.Step();
            Host.KeyUp(KeyCode.Mouse1);
            Host.Step();
            // Entering walk-through and leaving at once with Escape returns to edit mode.
            scene.ToObserver.OnPointerDown(null);
            Host.Step(2);
            Host.Press(KeyCode.Escape);
            Host.Step(2);
            Assert.Equal(CameraMode.Edit, CameraModeHandler.Mode);

            scene.ToObserver.OnPointerDown(null);
            Host.Step();
            // Pointing at floor spot (1, 0, -1) moves the capsule highlighter there, and while the
            // spot is chosen the lamp is off.
            Host.MousePosition = scene.Camera.WorldToScreenPoint(new Vector3(1, 0, -1));
            Host.Step();
            Near(new Vector3(1, 0, -1), Object.FindObjectsOfType<MeshRenderer>().Single(r => r.name == "Capsule highlighter").transform.position);
            Assert.False(lamp.enabled);
            Host.Press(KeyCode.Mouse0);
            var turn = scene.Camera.transform.rotation;
            // turn is updated only on frames before arrival, so once the observer exists and the
            // camera sits at its origin it holds the rotation from one frame before the end, which
            // must already be within 0.05 degrees of identity.
            Assert.True(Host.RunUntil(() =>
            {
                var there = CameraModeHandler.Observer != null && scene.Camera.transform.localPosition == Vector3.zero;
                if (!there)
                    turn = scene.Camera.transform.rotation;
                return there;
            }, 500));
            Assert.True(Quaternion.Angle(turn, Quaternion.identity) <= 0.05f, $"the camera jumps the last {Quaternion.Angle(turn, Quaternion.identity)} degrees");
            // The eye ends 1.85 m above the chosen spot, and wall hiding is off.
            Near(new Vector3(1, 1.85f, -1), scene.Camera.transform.position);
            Assert.True(WallHider.Disabled);
            Host.Step(2);
            // The lamp comes back on two frames later.
            Assert.True(lamp.enabled);

            Host.KeyDown(KeyCode.W);
            // Fifty frames of W carry the observer 2 m along z, checked after ten more frames to
            // let it settle.
            Host.Step(50);
            Host.KeyUp(KeyCode.W);
            Host.Step(10);
            Near(new Vector3(1, 1.85f, 1), CameraModeHandler.Observer.transform.position, 0.1f);
            Host.KeyDown(KeyCode.E);
            Host.Step(50);
            Host.KeyUp(KeyCode.E);
            Host.Step(10);
            // After E is held, the lamp is off.
            Assert.False(lamp.enabled);
            var look = CameraModeHandler.Observer.transform.rotation.eulerAngles;
            Host.KeyDown(KeyCode.Mouse1);
            // While the right button is held the cursor locks, and an axis of (5, -2) turns the
            // view by 30 degrees of yaw and 12 of pitch.
            Host.MouseAxis(5, -2);
            Host.Step();
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Near(look + new Vector3(12, 30, 0), CameraModeHandler.Observer.transform.rotation.eulerAngles);
            Host.KeyUp(KeyCode.Mouse1);
            Host.Step();
            // The release unlocks the cursor.
            Assert.Equal(CursorLockMode.None, Cursor.lockState);

            scene.BackToEdit.OnPointerDown(null);
            // Waits for the camera to reach the plan position, then for the plan camera to
            // unfreeze.
            Host.RunUntil(() => scene.Camera.transform.position == plan, 500);
            Assert.True(Host.RunUntil(() => !AbstractCamera.Freezed, 500), "the plan camera stays frozen");
            Near(plan, scene.Camera.transform.position, 1e-3f);
            Assert.Equal(CameraMode.Edit, CameraModeHandler.Mode);
            // Back in edit mode, wall hiding works again.
            Assert.False(WallHider.Disabled);
        }

        [Fact]
        public void WallFacingAwayFromTheCameraIsHiddenAndShownAgain()
        {
            var scene = Load();
            var hiders = Object.FindObjectsOfType<WallHider>();
            // Four walls, each with its own hider.
            Assert.Equal(4, hiders.Length);
            // The one wall whose direction points towards +z.
            var north = hiders.Single(h => h.WallDirection.z > 0.05f);
            // The camera facing +z hides that wall and leaves the other three shown.
            scene.Camera.transform.rotation = Quaternion.Euler(0, 0, 0);
            Host.Step(2);
            Assert.False(north.MR.enabled);
            Assert.All(hiders.Where(h => h != north), h => Assert.True(h.MR.enabled));
            // Facing -z shows it again.
            scene.Camera.transform.rotation = Quaternion.Euler(0, 180, 0);
            Host.Step(2);
            Assert.True(north.MR.enabled);
        }

        [Fact]
        public void FloorNumberPresetPoolByPipelineAndEnterClearsFocus()
        {
            // Built on a free port without loading a room.
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            Host.Step(2);
            scene.BuildToggle.isOn = true;
            Host.Step(2);
            var floorText = Object.FindObjectOfType<FloorDisplayer>().GetComponent<Text>();
            Assert.Equal("0", floorText.text);
            scene.FloorAdd.OnPointerDown(null);
            // Adding a floor shows 1 and sets CurrFloor; ChangeFloor(true) then returns to floor
            // 0.
            Assert.Equal(("1", 1), (floorText.text, FloorDisplayer.CurrFloor));
            SceneLoader.LoadedBuilding.ChangeFloor(true);
            Assert.Equal(("0", 0), (floorText.text, FloorDisplayer.CurrFloor));
            var universal = ScriptableObject.CreateInstance<PresetPool>();
            // The chooser's Universal slot gets the new pool, and with a universal pipeline asset
            // set, the next frame makes it the settings' preset pool.
            Inspector.Set(Object.FindObjectOfType<PresetPoolChooser>(), ("Universal", universal));
            GraphicsSettings.renderPipelineAsset = ScriptableObject.CreateInstance<UniversalRenderPipelineAsset>();
            Host.Step();
            Assert.Same(universal, scene.Settings.PresetPool);
            // With a button selected, Return clears the event system's selection.
            EventSystem.current.SetSelectedGameObject(scene.ToObserver.gameObject);
            Host.Press(KeyCode.Return);
            Host.Step();
            Assert.Null(EventSystem.current.currentSelectedGameObject);
        }

        [Fact]
        public void LoadingProgressFillsTheBarAndHidesAndAnEditsProgressIsDropped()
        {
            var scene = RoomScene.Build(RoomStartTests.FreePort());
            Host.Step(2);
            // The scene JSON goes into a fresh folder, and the resources folder is the same path
            // without the extension.
            scene.SceneLoader.PathToJson = SampleScene.Write(Directory.CreateTempSubdirectory("room").FullName);
            scene.SceneLoader.PathToResourcesFolder = Path.ChangeExtension(scene.SceneLoader.PathToJson, null);
            var run = scene.SceneLoader.RunAsync(new Garlarel.DataManagement.WebRequestDataProvider());
            var bar = scene.Progress.transform.Find("Bar/Current");
            var seen = new System.Collections.Generic.List<float>();
            // Records the bar's fill each frame the panel is up, until the load task is done and
            // the panel has closed, with 3000 as RunUntil's bound.
            Assert.True(Host.RunUntil(() =>
            {
                if (scene.Progress.activeSelf)
                    seen.Add(bar.localScale.x);
                return run.IsCompleted && !scene.Progress.activeSelf;
            }, 3000));
            // At least one partial fill, and after the first sample the fill never decreases.
            Assert.Contains(seen, v => v > 0 && v < 1);
            Assert.Equal(seen.Skip(1).OrderBy(v => v), seen.Skip(1));
            // An edit's rebuild runs within the frame of its end: its reports reach the controller, and the
            // Hide that follows drops them, so the panel stays shut.
            Host.Step();
            // The first wall's size label on floor 0 receives a new size.
            var label = SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls[0];
            Host.TypeInto(label.AIFH.SizeField, "5000");
            Host.Submit(label.AIFH.SizeField);
            Host.Step();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            // The controller's pending report is read through its private _newInfo field, since
            // the panel itself never shows it.
            var report = (ProgressInfo)typeof(UIController).GetField("_newInfo", System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).GetValue(UIController.Instance);
            Assert.StartsWith("Updating tiles", report.Status);
            Host.Step(2);
            // Two frames later the panel is still shut.
            Assert.False(scene.Progress.activeSelf);
        }

        [Fact]
        public void ClickSelectsTheObjectAndShowsItsArrowsNotInTileEditMode()
        {
            var scene = Load();
            // Clicking the cube's centre selects it, shows its left arrow and hides every wall
            // size label.
            Click(scene, new Vector3(0.5f, 0.5f, 0.5f));
            var selected = BaseSelector<SelectableObject>.LocalSelected;
            Assert.Equal(Cube, selected.gameObject);
            Assert.True(selected.CanvasObject.OIFH.LeftArrow.gameObject.activeSelf);
            var walls = SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls;
            Assert.All(walls, w => Assert.False(w.Rect.gameObject.activeSelf));
            // Clicking empty floor clears the selection, hides the arrow and brings the labels
            // back.
            Click(scene, new Vector3(-1, 0, -1));
            Assert.Null(BaseSelector<SelectableObject>.LocalSelected);
            Assert.False(selected.CanvasObject.OIFH.LeftArrow.gameObject.activeSelf);
            Assert.All(walls, w => Assert.True(w.Rect.gameObject.activeSelf));
            // In tile-edit mode the same click selects nothing.
            TileEditToggle.Toggle.isOn = true;
            Click(scene, new Vector3(0.5f, 0.5f, 0.5f));
            Assert.Null(BaseSelector<SelectableObject>.LocalSelected);
            // A small room drawn beside the cube is cut out of the floor: the arrow towards it ends at its nearest wall.
            TileEditToggle.Toggle.isOn = false;
            scene.BuildToggle.isOn = true;
            Host.Step(2);
            scene.MouseDrawButton.onClick.Invoke();
            Host.Step(2);
            // Five clicks trace a 0.3 x 0.6 m rectangle from x 1.4 to 1.7 and z 0.2 to 0.8, the
            // last closing it on the first; Return ends the drawing.
            foreach (var (x, z) in new[] { (1.4f, 0.2f), (1.7f, 0.2f), (1.7f, 0.8f), (1.4f, 0.8f), (1.4f, 0.2f) })
                Click(scene, new Vector3(x, 0, z));
            Host.Press(KeyCode.Return);
            scene.BuildToggle.isOn = false;
            Host.Step(2);
            Click(scene, new Vector3(0.5f, 0.5f, 0.5f));
            Assert.Equal(Cube, BaseSelector<SelectableObject>.LocalSelected.gameObject);
            Assert.Equal(0.55f, float.Parse(selected.CanvasObject.OIFH.UpField.text), 3);
        }

        [Fact]
        public void TypedDistanceMovesTheObject()
        {
            var scene = Load();
            Click(scene, new Vector3(0.5f, 0.5f, 0.5f));
            var handler = Cube.GetComponent<SelectableObject>().CanvasObject.OIFH;
            // The left field holds the current distance along LeftDir.
            var left = float.Parse(handler.LeftField.text);
            Host.TypeInto(handler.LeftField, "1");
            Host.Submit(handler.LeftField);
            Host.Step();
            // Typing 1 moves the cube from its origin (0.5, 0, 0.5) along LeftDir by left - 1.
            Near(new Vector3(0.5f, 0, 0.5f) + handler.LeftDir.normalized * (left - 1), Cube.transform.position, 1e-3f);
            // Cleared, or left with only the separator, the field leaves the object where it is.
            var moved = Cube.transform.position;
            foreach (var text in new[] { "\b", "." })
            {
                Host.TypeInto(handler.LeftField, text);
                Host.Submit(handler.LeftField);
                Host.Step();
                Near(moved, Cube.transform.position, 1e-3f);
            }
            // Neither entry logged a FormatException.
            Assert.DoesNotContain(Host.Logs, l => l.Type == LogType.Exception && l.Message.StartsWith("FormatException"));
        }

        // A cube against the floor's edge: the arrow to it is hidden and its field never written, and a distance typed in
        // the opposite field still moves the cube.
        [Fact]
        public void TypedDistanceMovesAnObjectAgainstTheEdge()
        {
            // The cube's origin is moved to (-1.75, 0.5, 0) with identity rotation.
            var scene = Load(s => s["objects"][0]["matrix"] = SampleScene.Matrix((1, 0, 0), (0, 1, 0), (0, 0, 1), (-1.75f, 0.5f, 0)));
            var start = Cube.transform.position;
            // The click lands half a metre above the origin.
            Click(scene, start + new Vector3(0, 0.5f, 0));
            var handler = Cube.GetComponent<SelectableObject>().CanvasObject.OIFH;
            Assert.Equal("", handler.DownField.text);
            var up = float.Parse(handler.UpField.text);
            // The up distance is typed one less than shown, which must move the cube 1 m along
            // UpDir.
            Host.TypeInto(handler.UpField, (up - 1).ToString());
            Host.Submit(handler.UpField);
            Host.Step();
            Near(start + handler.UpDir.normalized, Cube.transform.position, 1e-3f);
        }

        [Fact]
        public void DragMovesTheObjectOnItsSurfaceAndUpdatesWindowsAtRelease()
        {
            var scene = Load();
            var raised = 0;
            // Counts every WindowUpdate raise.
            ObjectMouseMover.WindowUpdate += () => raised++;
            Host.MousePosition = scene.Camera.WorldToScreenPoint(new Vector3(0.5f, 0.5f, 0.5f));
            Host.KeyDown(KeyCode.Mouse0);
            Host.Step(2);
            // The ray from the pressed point hits the y = 0 plane, and the mouse then moves to
            // where that floor point shifted by (1, 0, -0.5) projects.
            var ray = scene.Camera.ScreenPointToRay(Host.MousePosition);
            new Plane(Vector3.up, Vector3.zero).Raycast(ray, out var distance);
            Host.MousePosition = scene.Camera.WorldToScreenPoint(ray.GetPoint(distance) + new Vector3(1, 0, -0.5f));
            Host.Step(2);
            // No window update while the drag is still going.
            Assert.Equal(0, raised);
            Host.KeyUp(KeyCode.Mouse0);
            Host.Step(2);
            // On release the origin has moved from (0.5, 0, 0.5) by (1, 0, -0.5) to (1.5, 0, 0),
            // with exactly one update.
            Near(new Vector3(1.5f, 0, 0), Cube.transform.position, 1e-3f);
            Assert.Equal(1, raised);
            // Waits for the rebuild's progress panel to close before the fact ends.
            Host.RunUntil(() => !scene.Progress.activeSelf, 500);
        }

        [Fact]
        public void VariantButtonShowsTheOtherObjectOfTheSet()
        {
            var scene = Load(doc =>
            {
                // O2 is a hidden copy of the first object with its own id and guid.
                var other = (JObject)doc["objects"][0].DeepClone();
                other["id"] = "O2";
                other["guid"] = OtherGuid;
                other["visible"] = false;
                ((JArray)doc["objects"]).Add(other);
                ((JArray)doc["sets"][SampleScene.ObjectGuid]).Add(new JObject
                    { ["name"] = "Other", ["guid"] = "C0000000-0000-0000-0000-000000000004", ["items"] = new JArray(OtherGuid) });
            });
            // The copy loads hidden, as its visible flag says.
            Assert.False(GuidDictionary.LoadedObjects[OtherGuid].activeSelf);
            // The preview cache's limit left at zero, as the inspector's default, still lets the set previews be made.
            Garlarel.Preview.PreviewCache.Instance.CacheSizeLimit = 0;
            Click(scene, new Vector3(0.5f, 0.5f, 0.5f));
            Assert.True(scene.SetView.gameObject.activeSelf);
            // Two preview buttons, one per set.
            Assert.Equal(2, scene.SetView.Content.transform.childCount);
            var button = scene.SetView.Content.transform.GetChild(1).GetComponent<Button>();
            Assert.True(button.gameObject.activeInHierarchy && button.IsInteractable());
            // The second button hides the cube and shows O2.
            button.onClick.Invoke();
            Host.Step();
            Assert.False(Cube.activeSelf);
            Assert.True(GuidDictionary.LoadedObjects[OtherGuid].activeSelf);
        }
    }
}
