/*
 * Drives the room-building scene with simulated clicks, key presses and typed field values, then
 * checks the walls, corners, rooms, surfaces and UI state that result on the current floor. The
 * constructor clears the static fields of the build-mode classes it lists, builds a scene, pitches
 * its camera to look straight down and steps the host twice. Dispose resets the host after each
 * test. Helpers place the mouse by projecting floor-plane points through that camera, so every
 * click is given as world x and z. Reload builds a second scene without clearing those statics,
 * for the tests about state an earlier scene leaves behind.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using Garlarel;
using SizeDrawing;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BuildModeTests : IDisposable
    {
        /// <summary>
        /// Replaced by Reload, so helpers read this field on every call rather than holding on to
        /// its camera or toggles.
        /// </summary>
        RoomScene scene;

        /// <summary>
        /// Const and readonly fields are skipped because they cannot be set this way, and string
        /// fields keep their values. Value-type fields get a default instance (0, false or a zeroed
        /// struct) and reference fields get null. The generic selector is listed closed over
        /// CornerSelectable because each closed generic type keeps its own statics.
        /// </summary>
        public BuildModeTests()
        {
            // A fresh program start: the build-mode classes' static state (beyond events, which the scene clears) starts empty.
            foreach (var type in new[] { typeof(BuildModeToggle), typeof(SizeDrawController), typeof(SizeDrawRender), typeof(CornerEditToggle),
                typeof(CornerSelector), typeof(ArrowInputFieldHandler), typeof(SceneSelection.BaseSelector<SceneSelection.CornerSelectable>) })
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly && f.FieldType != typeof(string))
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            scene = RoomScene.Build(RoomStartTests.FreePort());
            // Euler(90, 0, 0) turns the camera's forward axis from +z to -y, straight down, so
            // screen positions map onto world x and z.
            scene.Camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            Host.Step(2);
        }

        /// <summary>
        /// Host.Reset runs after every test. The scripts' static fields are put back separately by
        /// the assembly-wide FreshStatics attribute.
        /// </summary>
        public void Dispose() => Host.Reset();

        // The scene built again in the same run, as a reload: the scripts' static state stays as the old scene left it.
        void Reload()
        {
            // Unlike the constructor, nothing here clears statics, which is what lets this second
            // build serve as a reload.
            Host.Reset();
            scene = RoomScene.Build(RoomStartTests.FreePort());
            scene.Camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            Host.Step(2);
        }

        /// <summary>
        /// Read on every use, because adding a floor changes the current one, as
        /// AddedFloorStandsOnTheOneBelow checks.
        /// </summary>
        Floor Floor => SceneLoader.LoadedBuilding.FloorsBuilder.CurrentFloor;

        /// <summary>
        /// The point is taken at the current floor's plane height, so the screen position falls on
        /// that floor's plane even for floors above the ground.
        /// </summary>
        void MouseAt(float x, float z) => Host.MousePosition = scene.Camera.WorldToScreenPoint(new Vector3(x, Floor.PlaneHeight, z));

        void Click(float x, float z)
        {
            MouseAt(x, z);
            Host.Press(KeyCode.Mouse0);
            Host.Step(2);
        }

        /// <summary>
        /// The draw button is shown only once build mode is on (the first test asserts it active
        /// after the toggle), so the toggle is set and stepped before the button is invoked.
        /// </summary>
        void StartDrawing()
        {
            scene.BuildToggle.isOn = true;
            Host.Step(2);
            scene.MouseDrawButton.onClick.Invoke();
            Host.Step(2);
        }

        /// <summary>
        /// Only readable while a wall is being drawn: after a drawing ends with Return the
        /// builder's PreviewWall is null.
        /// </summary>
        Vector3 Preview => SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.EndCorner.Position;

        /// <summary>
        /// Compares by distance with a 1e-3 tolerance and puts both vectors in the failure message.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");

        /// <summary>
        /// Five clicks go round the square and back to the start corner, then Return ends the
        /// drawing. For side 4 this gives the four walls and four corners that the next test
        /// counts.
        /// </summary>
        void DrawSquare(float side)
        {
            StartDrawing();
            foreach (var (x, z) in new[] { (0f, 0f), (side, 0f), (side, side), (0f, side), (0f, 0f) })
                Click(x, z);
            Host.Press(KeyCode.Return);
            Host.Step(2);
        }

        [Fact]
        public void BuildModeTogglesPlanViewAndStartsAnEmptyBuilding()
        {
            // After a reload only the new scene's toggle answers, and it shows its panel.
            Reload();
            scene.BuildToggle.isOn = true;
            Host.Step();
            Assert.True(scene.MouseDrawButton.gameObject.activeInHierarchy);
            Assert.True(BuildModeToggle.PlanViewMode);
            // A new building holds one floor, 2.75 high.
            Assert.Single(SceneLoader.LoadedBuilding.Floors);
            Assert.Equal(2.75f, Floor.Height);
            DrawSquare(4);
            scene.BuildToggle.isOn = false;
            Host.Step();
            Assert.False(BuildModeToggle.PlanViewMode);
            // With build mode off, the first floor editor's size manager holds one label for each
            // of the four walls.
            Assert.Equal(4, SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls.Count);
            // Surface vision reaches the surfaces' mesh objects in the scene, not every contour found while drawing.
            var vision = (Delegate)typeof(BuildModeToggle).GetField(nameof(BuildModeToggle.OnSurfacesVisionChange),
                BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The event is read as a non-public static field of the same name, so its handlers can
            // be counted against the SelectableSurface objects present.
            Assert.Equal(UnityEngine.Object.FindObjectsOfType<SceneSelection.SelectableSurface>().Length, vision.GetInvocationList().Length);
            // A point clicked twice leaves walls of zero length: they make no room, and leaving build mode gives the square its ceiling.
            StartDrawing();
            // The first two points are equal, the next two are equal, and the fifth lies 0.00001
            // below the fourth on z. All of them sit on z = -3, outside the square drawn from 0 to
            // 4.
            foreach (var (x, z) in new[] { (0f, -3f), (0f, -3f), (2f, -3f), (2f, -3f), (2f, -3.00001f) })
                Click(x, z);
            // Escape ends this drawing instead of Return.
            Host.Press(KeyCode.Escape);
            Host.Step(2);
            scene.BuildToggle.isOn = false;
            Host.Step();
            Assert.DoesNotContain(Host.Logs, l => l.Message.StartsWith("NullReferenceException"));
            Assert.Equal(2, Floor.Rooms.Count);
            // Of the two rooms, the one whose ground is not clockwise is checked, and its ceiling
            // measures as the square's inside.
            var ceiling = Assert.Single(Floor.Rooms, r => !r.Ground.Clockwise).Ceiling.Surface.Mesh.mesh.bounds.size;
            // 3.8 is the 4 m side less 0.2, the total wall thickness the preview test measures.
            Assert.Equal((3.8f, 3.8f), (MathF.Round(ceiling.x, 3), MathF.Round(ceiling.z, 3)));
        }

        [Fact]
        public void MouseClicksDrawFourWallsThatCloseIntoARoom()
        {
            DrawSquare(4);
            Assert.Equal(4, Floor.Walls.Count);
            Assert.Equal(4, Floor.CornerCollection.WallCorners.Count);
            var room = Assert.Single(Floor.Rooms, r => !r.Ground.Clockwise);
            var size = room.Ground.Surface.Mesh.mesh.bounds.size;
            Assert.Equal((3.8f, 3.8f), (MathF.Round(size.x, 3), MathF.Round(size.z, 3)));
            // Ending the drawing with Return leaves no preview wall.
            Assert.Null(SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall);
            // A wall drawn from a corner along a side of the room leaves the room in place.
            StartDrawing();
            // This wall runs from the corner at (0, 0) halfway up the left side to (0, 2).
            Click(0, 0);
            Click(0, 2);
            Host.Press(KeyCode.Return);
            Host.Step(2);
            Assert.Single(Floor.Rooms, r => !r.Ground.Clockwise);
            // So does a short wall drawn from the corner of a triangular room into it.
            StartDrawing();
            // A closed triangle with corners (6, 0), (10, 0) and (6, 4), clear of the square. The
            // wall after it runs from its corner (6, 0) to (7, 1), inside it, and the expected
            // count of two is the square plus the triangle.
            foreach (var (x, z) in new[] { (6f, 0f), (10f, 0f), (6f, 4f), (6f, 0f) })
                Click(x, z);
            Host.Press(KeyCode.Return);
            Host.Step(2);
            StartDrawing();
            Click(6, 0);
            Click(7, 1);
            Host.Press(KeyCode.Return);
            Host.Step(2);
            Assert.Equal(2, Floor.Rooms.Count(r => !r.Ground.Clockwise));
        }
    
        [Fact]
        public void PreviewFollowsTheMouseAndSnapsToGridAxesAndCorners()
        {
            StartDrawing();
            scene.GridSnap.isOn = true;
            Click(0.1f, 0.2f);
            MouseAt(2.2f, 0.9f);
            Host.Step();
            // With grid snap on and the default cell of 1, the mouse at (2.2, 0.9) previews at (2,
            // 1).
            Near(new Vector3(2, 0, 1), Preview);
            // A comma also separates the decimals.
            Host.TypeInto(scene.GridX, "0,25");
            Host.Submit(scene.GridX);
            Host.Step();
            // With a 0.25 cell on x, 2.2 / 0.25 = 8.8 rounds to 9 cells, giving 2.25, while z
            // stays at 1.
            Near(new Vector3(2.25f, 0, 1), Preview);
            scene.GridSnap.isOn = false;
            scene.OrthoSnap.isOn = true;
            MouseAt(2.3f, 0.05f);
            Host.Step();
            // With only the ortho snap on, z is held at 0 while x follows the mouse exactly to
            // 2.3.
            Near(new Vector3(2.3f, 0, 0), Preview);
            Click(2.3f, 0.05f);
            // A thickness field left empty keeps the thickness the preview shows.
            Host.TypeInto(scene.LeftThickness, "\b");
            // This click lands within 0.005 of the first corner, and the corner count of two shows
            // it joins that corner: both walls run between the same pair of corners.
            Click(0.004f, 0.003f);
            Assert.Equal(2, Floor.CornerCollection.WallCorners.Count);
            // Left plus right offset gives a thickness of 0.2 for both walls, even though the
            // thickness field was emptied.
            Assert.Equal(0.2f, Floor.Walls[0].WallPoints.LeftOffset + Floor.Walls[0].WallPoints.RightOffset, 3);
            Assert.Equal("", scene.LeftThickness.text);
            Assert.Equal(2, Floor.Walls.Count);
            Assert.Equal(0.2f, Floor.Walls[1].WallPoints.LeftOffset + Floor.Walls[1].WallPoints.RightOffset, 3);
        }

        [Fact]
        public void TypedDistanceAndAngleByTheCursorSetTheNextPoint()
        {
            // A drawing ended before its first wall: the next one turns the typed angle from forward again.
            StartDrawing();
            Host.Press(KeyCode.Escape);
            // RunUntil gives the point input up to 10 steps to clear after Escape.
            Assert.True(Host.RunUntil(() => SizeDrawController.CurrentPointInput == null, 10));
            StartDrawing();
            Click(0, 0);
            MouseAt(1, 1);
            Host.Press(KeyCode.Alpha3);
            Host.Type("3");
            Host.Step(3);
            Host.TypeInto(scene.DynamicD, "000");
            Host.Press(KeyCode.A);
            Host.Step(3);
            scene.DynamicA.text = "90";
            Host.Press(KeyCode.Return);
            Host.Step(2);
            var wall = Assert.Single(Floor.Walls);
            // The wall ends 3 m from the click at (0, 0), along +x, and not toward the mouse at
            // (1, 1).
            Near(new Vector3(3, 0, 0), wall.EndCorner.Position);
        }

        [Fact]
        public void TypedXAndYInThePanelSetPoints()
        {
            scene.BuildToggle.isOn = true;
            Host.Step(2);
            // The first Return only sets the start point, since a single wall results.
            Host.TypeInto(scene.FieldX, "1000");
            Host.TypeInto(scene.FieldY, "0");
            Host.Press(KeyCode.Return);
            Host.Step(2);
            Host.TypeInto(scene.FieldX, "0");
            Host.TypeInto(scene.FieldY, "2500");
            Host.Press(KeyCode.Return);
            Host.Step(2);
            var wall = Assert.Single(Floor.Walls);
            // X 0 and Y 2500 put the end at (1, 0, 2.5), 2.5 m along world z from the first point
            // at x = 1: values are millimetres and FieldY drives z.
            Near(new Vector3(1, 0, 2.5f), wall.EndCorner.Position);
        }
    
        /// <summary>
        /// True for the wall whose ends both lie on z = 0, the bottom side of a square drawn by
        /// DrawSquare.
        /// </summary>
        static bool Bottom(Wall w) => Math.Abs(w.StartCorner.Position.z) + Math.Abs(w.EndCorner.Position.z) < 1e-3f;

        /// <summary>
        /// Matches at y = 0 only, so it serves the ground floor. Single throws unless exactly one
        /// corner lies within 1e-3.
        /// </summary>
        WallCorner CornerAt(float x, float z) => Floor.CornerCollection.WallCorners.Single(c => Vector3.Distance(c.Position, new Vector3(x, 0, z)) < 1e-3f);

        [Fact]
        public void CornerEditModeSelectsCornersAndLeftCtrlAddsToTheSelection()
        {
            DrawSquare(4);
            scene.CornerEdit.isOn = true;
            Click(0, 0);
            // A plain click makes the corner the local selection and adds a child named "Cube
            // highlighter" to its mesh.
            Assert.Same(CornerAt(0, 0), CornerSelector.LocalSelected.Corner);
            Assert.NotNull(CornerAt(0, 0).Mesh.transform.Find("Cube highlighter"));
            Host.KeyDown(KeyCode.LeftControl);
            Click(4, 4);
            // With LeftControl held, the second corner joins the selection, which keeps the order
            // of the clicks.
            Assert.Equal(new[] { CornerAt(0, 0), CornerAt(4, 4) }, scene.CornerSelector.Selected.Select(c => c.Corner));
        }

        [Fact]
        public void DraggedCornerMovesWithTheMouseAndTheRoomFollows()
        {
            // After a reload only the new scene's selector and mover take the drag.
            Reload();
            DrawSquare(4);
            var ended = 0;
            // The handler stays on the static event until FreshStatics sets the event's field back
            // after the test.
            CornerMouseMover.OnEndEdit += () => ended++;
            scene.CornerEdit.isOn = true;
            var corner = CornerAt(4, 0);
            // The button is pressed on (4, 0), the mouse moves to (5, -1) over two steps, and then
            // the button is released.
            MouseAt(4, 0);
            Host.KeyDown(KeyCode.Mouse0);
            Host.Step();
            MouseAt(5, -1);
            Host.Step(2);
            Host.KeyUp(KeyCode.Mouse0);
            Host.Step();
            Near(new Vector3(5, 0, -1), corner.Position);
            Assert.Equal(1, ended);
            Assert.DoesNotContain(Host.Logs, l => l.Message.StartsWith("Coroutine couldn't be started"));
            // Moving the corner 1 m outward in x widens the room's ground mesh from 3.8 to past
            // 4.5.
            Assert.True(Floor.Rooms.Single(r => !r.Ground.Clockwise).Ground.Surface.Mesh.mesh.bounds.size.x > 4.5f);
        }

        [Fact]
        public void DeleteInCornerModeRemovesTheCornerAndItsWalls()
        {
            DrawSquare(4);
            // The room's ground object is kept so its removal can be checked after the corner is
            // deleted.
            var ground = Floor.Rooms.Single(r => !r.Ground.Clockwise).Ground.Mesh.gameObject;
            scene.CornerEdit.isOn = true;
            Click(4, 0);
            Host.Press(KeyCode.Delete);
            Host.Step(2);
            // Removing (4, 0) takes its two walls with it, leaving 2 of 4 walls and 3 of 4
            // corners, and the open loop no longer makes a room.
            Assert.Equal(2, Floor.Walls.Count);
            Assert.Equal(3, Floor.CornerCollection.WallCorners.Count);
            Assert.DoesNotContain(Floor.Rooms, r => !r.Ground.Clockwise);
            // UnityEngine.Object's == treats a destroyed object as null, so this checks that the
            // ground object was destroyed.
            Assert.True(ground == null, "the room's floor is left in the scene");
        }

        // Leaving build mode builds the ceilings; the floors built when it is turned on again stay on the ground.
        [Fact]
        public void FloorsStayOnTheGroundWhenBuildModeIsTurnedOnAgain()
        {
            DrawSquare(4);
            scene.BuildToggle.isOn = false;
            Host.Step(2);
            scene.BuildToggle.isOn = true;
            Host.Step(2);
            var room = Floor.Rooms.Single(r => !r.Ground.Clockwise);
            // The centre of the floor's collider must sit at the floor's plane height.
            Assert.Equal(Floor.PlaneHeight, room.Ground.Surface.Mesh.GetComponent<MeshCollider>().bounds.center.y, 3);
        }
    
        [Fact]
        public void DraggedWallMovesWithTheMouseAndRaisesEndEdit()
        {
            DrawSquare(4);
            scene.BuildToggle.isOn = false;
            Host.Step();
            var ended = 0;
            WallMouseMover.OnEndEdit += () => ended++;
            var wall = Floor.Walls.Single(Bottom);
            var before = wall.StartCorner.Position;
            MouseAt(2, 0);
            Host.KeyDown(KeyCode.Mouse0);
            Host.Step();
            MouseAt(2.5f, -1);
            Host.Step(2);
            Host.KeyUp(KeyCode.Mouse0);
            Host.Step();
            Assert.Equal(1, ended);
            // The start corner moves by the whole drag offset from (2, 0) to (2.5, -1), that is
            // (0.5, 0, -1), not only across the wall.
            Near(before + new Vector3(0.5f, 0, -1), wall.StartCorner.Position);
        }

        [Fact]
        public void AddedFloorStandsOnTheOneBelow()
        {
            scene.BuildToggle.isOn = true;
            Host.Step();
            // OnPointerDown is called directly with null event data.
            scene.FloorAdd.OnPointerDown(null);
            var floors = SceneLoader.LoadedBuilding.Floors;
            Assert.Equal(2, floors.Count);
            Assert.Same(floors[1], Floor);
            // The new floor's plane is 2.75 + 0.2 = 2.95: the height of the floor below plus the
            // slab.
            Assert.Equal((2.95f, 2.75f, 0.2f), (floors[1].PlaneHeight, floors[1].Height, floors[1].Slab));
        }

        [Fact]
        public void TypedWallLengthKeepsTheAnglesAndALockedWallKeepsItsLength()
        {
            DrawSquare(4);
            scene.BuildToggle.isOn = false;
            Host.Step(2);
            var labels = SceneLoader.LoadedBuilding.FloorEditors[0].CanvasSizesManager.Walls;
            var bottom = labels.Single(l => Bottom(l.Source));
            Host.TypeInto(bottom.AIFH.SizeField, "3000");
            Host.Submit(bottom.AIFH.SizeField);
            Host.Step();
            var wall = bottom.Source;
            // Typing 3000 shortens the bottom wall from 4 m to 3 m.
            Assert.Equal(3f, Vector3.Distance(wall.StartCorner.Position, wall.EndCorner.Position), 3);
            foreach (var side in wall.StartCorner.Walls.Concat(wall.EndCorner.Walls).Where(w => w != wall))
                Assert.Equal(0f, Vector3.Dot(side.EndCorner.Position - side.StartCorner.Position, Vector3.right), 3);
            bottom.AIFH.Locked.isOn = true;
            Host.TypeInto(bottom.AIFH.SizeField, "2000");
            Host.Submit(bottom.AIFH.SizeField);
            Host.Step();
            // Once the wall is locked, typing 2000 leaves it at 3 m.
            Assert.Equal(3f, Vector3.Distance(wall.StartCorner.Position, wall.EndCorner.Position), 3);
            // An open run drawn with a middle point: the wall straight on from the moved corner and the one with a
            // free end turn with it, keeping their angles.
            StartDrawing();
            // A straight run along z = 2 with a middle corner at (8, 2), then a turn up to (10,
            // 6).
            foreach (var (x, z) in new[] { (6f, 2f), (8f, 2f), (10f, 2f), (10f, 6f) })
                Click(x, z);
            Host.Press(KeyCode.Return);
            scene.BuildToggle.isOn = false;
            Host.Step(2);
            // Unity's Vector3 == compares with a small tolerance, so the drawn end corner matches
            // this point.
            var last = labels.Single(l => l.Source.EndCorner.Position == new Vector3(10, 0, 6));
            Host.TypeInto(last.AIFH.SizeField, "3000");
            Host.Submit(last.AIFH.SizeField);
            Host.Step();
            Assert.Equal(3f, Vector3.Distance(last.Source.StartCorner.Position, last.Source.EndCorner.Position), 3);
            // Walls that start at x > 5 belong to this run, which excludes the square. Each one
            // ends with both corners at z = 2.5.
            foreach (var run in Floor.Walls.Where(w => w.StartCorner.Position.x > 5 && w != last.Source))
                Assert.Equal((2.5f, 2.5f), (MathF.Round(run.StartCorner.Position.z, 3), MathF.Round(run.EndCorner.Position.z, 3)));
        }
    
        [Fact]
        public void GridDisplayShowsCellsOnTheFloorPlaneWhileOn()
        {
            scene.BuildToggle.isOn = true;
            Host.Step();
            scene.GridShow.isOn = true;
            var grid = scene.GridDisplayer.Grid;
            // With the default cell size, the grid mesh spans 20 along x.
            Assert.Equal(20f, grid.GetComponent<MeshFilter>().mesh.bounds.size.x, 3);
            Assert.Equal(Floor.PlaneHeight, grid.transform.position.y);
            scene.GridShow.isOn = false;
            Host.Step();
            // Turning the display off destroys the grid object.
            Assert.True(grid == null);
            // A comma also separates the decimals of the cell size.
            scene.GridShow.isOn = true;
            var size = scene.GridShow.transform.Find("GridCell/Size").GetComponent<UnityEngine.UI.InputField>();
            Host.TypeInto(size, "0,25");
            Host.Submit(size);
            scene.GridShow.isOn = false;
            scene.GridShow.isOn = true;
            // Turning the toggle off and on again rebuilds the grid, which now spans 10 along x
            // with the 0,25 cell size.
            Assert.Equal(10f, scene.GridDisplayer.Grid.GetComponent<MeshFilter>().mesh.bounds.size.x, 3);
            scene.GridShow.isOn = false;
            Host.Step();

            // With nothing drawing the grid, the toggle still shows and hides its cell size panel.
            UnityEngine.Object.Destroy(scene.GridDisplayer);
            Host.Step();
            scene.GridShow.isOn = true;
            Assert.True(scene.GridShow.transform.Find("GridCell").gameObject.activeSelf);
            scene.GridShow.isOn = false;
            Assert.False(scene.GridShow.transform.Find("GridCell").gameObject.activeSelf);
        }
    }
}
