/*
 * Drives the room editor through its UI in tile and light edit modes and checks the resulting
 * scene: the tile catalogue, replacing and rotating a tile, adding rows by button and growing them
 * with Ctrl+W, and placing, dragging, deleting and gridding ceiling lights. Each fact loads a
 * sample room through RoomLoadingTests.Load, most of them via the local Load that adds a second
 * tile type and three extra lights. The fact then aims the camera and mouse, presses keys or
 * invokes buttons, and advances Host frames before asserting. Much of the checked state is static,
 * such as TileListView, LoadedSceneData and GuidDictionary. Dispose calls Host.Reset after every
 * fact.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Garlarel;
using Garlarel.DataManagement;
using Garlarel.SceneManagement.DTOs;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class TilesAndLightsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each fact and disposes it afterwards, so Host.Reset runs
        /// once after every test, failed ones included.
        /// </summary>
        public void Dispose() => Host.Reset();

        // The sample with a second 600 x 300 tile "T2" (own material) and three more lights on the ceiling.
        static RoomScene Load()
        {
            // A fresh temporary folder per call, so facts never share written scene files.
            var folder = Directory.CreateTempSubdirectory("tiles").FullName;
            // Write passes the scene JSON to the callback before writing it, and the written file
            // is then loaded.
            return RoomLoadingTests.Load(SampleScene.Write(folder, scene =>
            {
                // T2 copies T1's material and tile entries, so it has the same 600 x 300 size
                // under another name, and the catalogue lists two tiles.
                scene["materials"]["T2"] = scene["materials"]["T1"].DeepClone();
                scene["tiles"]["T2"] = scene["tiles"]["T1"].DeepClone();
                var lights = (JArray)scene["lights"];
                // Each copy of the first light keeps its other fields and gets only a new matrix:
                // identity rotation and a translation of x along x at height 2.5, giving four
                // lights in all.
                foreach (var x in new[] { -1f, 1f, 1.5f })
                {
                    var light = (JObject)lights[0].DeepClone();
                    light["matrix"] = SampleScene.Matrix((1, 0, 0), (0, 1, 0), (0, 0, 1), (x, 0, 2.5f));
                    lights.Add(light);
                }
            }));
        }

        // Camera 1 m in front of the point, looking at it; the mouse on it.
        static void Aim(RoomScene scene, Vector3 point, Vector3 normal)
        {
            // The normal is expected to be a unit vector, so the camera sits 1 m off the point on
            // the side the normal faces.
            scene.Camera.transform.position = point + normal;
            scene.Camera.transform.LookAt(point);
            // The mouse is set to the point's screen projection, so the next click's ray passes
            // through the point.
            Host.MousePosition = scene.Camera.WorldToScreenPoint(point);
        }

        static void Click()
        {
            Host.Press(KeyCode.Mouse0);
            // Two frames after the press; the facts rely on the click being handled within them.
            Host.Step(2);
        }

        /// <summary>
        /// Picks the index-th catalogue entry by invoking its button's listeners directly, with no
        /// pointer event.
        /// </summary>
        static void PickTile(RoomScene scene, int index) =>
            scene.TileList.Content.transform.GetChild(index).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        [Fact]
        public void CatalogueListsTilesWithABaseMapAndAClickPicksOne()
        {
            var scene = Load();
            Assert.Equal(2, scene.TileList.Content.transform.childCount);
            PickTile(scene, 1);
            // Index 1 is the T2 entry.
            Assert.Equal(300, TileListView.SelectedTile.height);
            Assert.Equal("T2", TileListView.SelectedTileMaterial.name);
        }

        [Fact]
        public void ClickOnATileReplacesItsMaterialThenRotatesIt()
        {
            var scene = Load();
            scene.TileEdit.isOn = true;
            var yellow = Object.FindObjectsOfType<YellowWindow>().Single();
            var centre = yellow.transform.Find("CombinedMesh").GetComponent<MeshCollider>().bounds.center;
            // The tile nearest the centre of the yellow window's combined collider, so the aim
            // lands on a tile well inside the window.
            var tile = yellow.GetComponentsInChildren<Tile>().OrderBy(t => (t.transform.position - centre).sqrMagnitude).First();
            // Aimed from the side opposite the window's forward axis.
            Aim(scene, tile.transform.position, -yellow.transform.forward);
            PickTile(scene, 1);
            // The first click with T2 picked swaps the tile's material.
            Click();
            Assert.Equal("T2", tile.Material.name);
            var rotation = tile.transform.localEulerAngles.z;
            // A second click on the same tile with the same material picked turns it instead;
            // DeltaAngle keeps the check at 180 whatever wrap the euler angles take.
            Click();
            Assert.Equal(180f, Mathf.DeltaAngle(rotation, tile.transform.localEulerAngles.z), 2);
            // A direct call with a 300 x 300 tile, whose size differs from the 600 x 300 tile in
            // place, is expected to be refused.
            Assert.False(new TileReplacer().TryChangeTileMaterial(tile, new CeramicTile { width = 300, height = 300 }, tile.Material));
        }

        // Clicks the middle of a wall's inner surface in tile-edit mode (selects it); returns the surface.
        static Surface SelectWall(RoomScene scene, int wall)
        {
            scene.TileEdit.isOn = true;
            // The wall's inner surface is looked up by guid among the surfaces registered at load.
            var surface = GuidDictionary.LoadedSurfaces[SampleScene.InnerGuid(wall)];
            var centre = surface.Mesh.GetComponent<Collider>().bounds.center;
            // The normal points from the surface centre towards the vertical axis through the
            // origin at the same height, so for a room around the origin the camera stands inside,
            // 1 m from the wall.
            Aim(scene, centre, (new Vector3(0, centre.y, 0) - centre).normalized);
            Click();
            return surface;
        }

        [Fact]
        public void AddRowButtonAddsRowsWithSeamAndShift()
        {
            var scene = Load();
            var surface = SelectWall(scene, 1);
            // The click selected that surface through the surface selector.
            Assert.Equal(surface, SceneSelection.SurfaceSelector.LocalSelected.Surface);
            PickTile(scene, 0);
            scene.TileAdd.isOn = true;
            // One frame so the add-tiles panel is active before anything is typed.
            Host.Step();
            // The seam typed as 2 shows up below as 0.002 m, in a row step of 0.302 and a cell
            // step of 0.602.
            Host.TypeInto(scene.Seam, "2");
            Host.TypeInto(scene.Shift, "0.1");
            // Shift-unit index 1, under which the typed 0.1 is stored unchanged as each row's
            // Shift.
            scene.ShiftUnit.value = 1;
            scene.RowVertical.value = (int)VerticalAlignment.Middle;
            for (var i = 0; i < 4; i++)
                scene.AddRow.onClick.Invoke();
            var yellow = surface.BlackWindow.GetComponentsInChildren<YellowWindow>().Single();
            var rows = yellow.GetRows().ToArray();
            Assert.All(rows, r => Assert.Equal(0.1f, r.Shift, 4));
            // Middle: the rows are one row step apart and the block stays centred on the wall (within the seams).
            var centres = rows.Select(r => r.GetTile(0).transform.position.y).ToArray();
            // Consecutive differences of the rows' tile heights: the 0.3 m tile height plus the
            // 0.002 m seam gives 0.302.
            Assert.Equal(new[] { 0.302f, 0.302f, 0.302f }, centres.Skip(1).Zip(centres, (a, b) => MathF.Round(a - b, 4)));
            // The midpoint of the first and last row centres matches the wall collider's centre
            // height to two decimals.
            Assert.Equal(surface.Mesh.GetComponent<Collider>().bounds.center.y, (centres[0] + centres[3]) / 2, 2);
            // The cell step along the row: 0.6 m tile width plus the 0.002 m seam.
            Assert.Equal(0.602f, rows[0].GetTile(0).RealCellGrow.x, 4);
            // A comma also separates the decimals, and an empty shift is none: a new yellow window takes them.
            Host.TypeInto(scene.Seam, "1,5");
            // The backspace empties the shift field.
            Host.TypeInto(scene.Shift, "\b");
            scene.AddRow.onClick.Invoke();
            // The row added now sits in a second yellow window, told apart from the first by
            // reference.
            var added = surface.BlackWindow.GetComponentsInChildren<YellowWindow>().Single(y => y != yellow).GetRow(0);
            Assert.Equal(0.6015f, added.GetTile(0).RealCellGrow.x, 4);
            Assert.Equal(0f, added.Shift, 4);
        }
   
        // Top, the default: each new row goes under the last one, inside the yellow window, and Ctrl+W keeps them all.
        [Fact]
        public void RowsAddedWithTopAlignmentStackDownInsideTheYellowWindow()
        {
            var scene = Load();
            var surface = SelectWall(scene, 1);
            PickTile(scene, 0);
            scene.TileAdd.isOn = true;
            // One frame so the panel is up before rows are added.
            Host.Step();
            for (var i = 0; i < 3; i++)
                scene.AddRow.onClick.Invoke();
            var yellow = surface.BlackWindow.GetComponentsInChildren<YellowWindow>().Single();
            var window = yellow.CalculateLocalBounds();
            // The window spans 0.45 to 1.35 m, exactly three 0.3 m rows with no seam between them.
            Assert.Equal((0.45f, 1.35f), (MathF.Round(window.min.y, 3), MathF.Round(window.max.y, 3)));
            // The rows' lower edges, lowest (newest) row first: three 0.3 m rows filling the window.
            float[] Edges() => yellow.GetRows().Select(r => MathF.Round(r.CalculateTransformedBounds(yellow.CoordinateSystem).min.y, 3)).ToArray();
            Assert.Equal(new[] { 0.45f, 0.75f, 1.05f }, Edges());
            // Ctrl is held over a frame before W is pressed, so W arrives while Ctrl is down.
            Host.KeyDown(KeyCode.LeftControl);
            Host.Step();
            Host.Press(KeyCode.W);
            Host.Step(2);
            // After growing, the row edges are unchanged and every row holds more than one tile,
            // so Ctrl+W grew the rows only along their length.
            Assert.Equal(new[] { 0.45f, 0.75f, 1.05f }, Edges());
            Assert.All(yellow.GetRows(), r => Assert.True(r.TileCount > 1));
        }

        [Fact]
        public void CtrlArrowWGrowsOneStepThatWayAndDeleteClearsTheWall()
        {
            var scene = Load();
            var surface = SelectWall(scene, 1);
            PickTile(scene, 0);
            scene.TileAdd.isOn = true;
            Host.Step();
            scene.AddRow.onClick.Invoke();
            var row = surface.BlackWindow.GetComponentInChildren<Row>();
            var first = row.GetComponentInChildren<Tile>().transform.position;
            Host.KeyDown(KeyCode.LeftControl);
            // The left arrow held with Ctrl sets the direction of growth.
            Host.KeyDown(KeyCode.LeftArrow);
            Host.Step();
            Host.Press(KeyCode.W);
            Host.Step(2);
            // The one tile position that differs from the first is the newly added tile.
            var added = row.GetComponentsInChildren<Tile>().Select(t => t.transform.position).Single(p => p != first);
            // One tile width, 0.6 m, from the first tile.
            Assert.Equal(0.6f, Vector3.Distance(first, added), 3);
            // Compared in the row's local frame, the new tile lies at a lower x than the first.
            Assert.True(row.transform.InverseTransformPoint(added).x < row.transform.InverseTransformPoint(first).x);
            Host.Press(KeyCode.Delete);
            Host.Step(2);
            // Compared with == rather than Assert.Null, since Unity's overloaded equality makes a
            // destroyed object equal null while the reference itself stays set.
            Assert.True(surface.BlackWindow == null);
        }

        // Oblique rows grown by Ctrl+W alternate: half a cell step's shift after an unshifted row, none after a shifted one.
        [Fact]
        public void CtrlWGrowsObliqueRowsStaggeredInTurn()
        {
            var folder = Directory.CreateTempSubdirectory("tiles").FullName;
            RoomLoadingTests.Load(SampleScene.Write(folder, scene =>
            {
                // Every row of the sample yellow window is switched to type X-Y before loading.
                foreach (var row in scene["rows"][SampleScene.YellowId])
                    row["type"] = "X-Y";
            }));
            var yellow = Object.FindObjectsOfType<YellowWindow>().Single();
            Host.KeyDown(KeyCode.LeftControl);
            Host.Step();
            Host.Press(KeyCode.W);
            // Growth can span frames, so the fact polls until the window holds seven rows, with 10
            // as RunUntil's bound.
            Assert.True(Host.RunUntil(() => yellow.RowCount == 7, 10));
            // Bottom to top: one row grown down, the two loaded rows, four grown up from the two-tile pattern row.
            Assert.Equal(new[] { 0.335f, 0f, 0f, 0.618f, 0f, 0.618f, 0f }, yellow.GetRows().Select(r => MathF.Round(r.Shift, 3)));
        }

        // 1 x 1.2 cm tiles: Ctrl+W fills the 2 x 1.2 m yellow window with 100 rows of 200, whose mesh needs 32-bit indices.
        [Fact]
        public void CtrlWFillsAWindowWithMoreTilesThan16BitIndicesReach()
        {
            var folder = Directory.CreateTempSubdirectory("tiles").FullName;
            var jscene = SampleScene.Write(folder, scene =>
            {
                // Sample steps of 0.01 m along the row and 0.012 m across it.
                scene["samples"]["S1"]["cellGrow"] = new JArray(0.01, 0);
                scene["samples"]["S1"]["rowGrow"] = new JArray(0, 0.012);
                var row = scene["rows"][SampleScene.YellowId][0];
                row["rowGrow"] = new JArray(0, 0.012);
                row["row_content"]["S1"]["cellGrow"] = new JArray(0.01, 0);
                ((JArray)row["row_content"]["S1"]["instances"]).ReplaceAll(new JObject
                {
                    ["id"] = "R1C0", ["position"] = new JArray(0.005, 0.006, 0), ["rotation"] = 0, ["index"] = 0
                });
                // The yellow window keeps only this one row.
                scene["rows"][SampleScene.YellowId] = new JArray(row);
            });
            // The tile contour is a rectangle the size of one 1 x 1.2 cm cell, centred on the
            // origin.
            File.WriteAllBytes(Path.Combine(folder, SampleScene.Name, "tile.ccontour"), SampleScene.Contour(SampleScene.Rect(-0.005f, -0.006f, 0.005f, 0.006f)));
            RoomLoadingTests.Load(jscene);
            var yellow = Object.FindObjectsOfType<YellowWindow>().Single();
            Host.KeyDown(KeyCode.LeftControl);
            Host.Step();
            Host.Press(KeyCode.W);
            // 200 x 100 = 20000 tiles, from 2 / 0.01 along and 1.2 / 0.012 up.
            Assert.True(Host.RunUntil(() => yellow.GetTileCount() == 20000, 10));
            var mesh = yellow.transform.Find("CombinedMesh").GetComponent<MeshFilter>().sharedMesh;
            // Four vertices per tile makes 80000, past the 65535 a 16-bit index can address.
            Assert.Equal(80000, mesh.vertexCount);
            // Two triangles of three indices per tile.
            Assert.Equal(20000 * 6, mesh.triangles.Length);
        }

        [Fact]
        public void LightsAreSelectedDraggedAndDeletedDownToTwo()
        {
            // The scene built again, as a reload: only the new scene's toggle answers, and it shows its panel.
            RoomScene.Build(RoomStartTests.FreePort());
            Host.Step(2);
            Host.Reset();
            var scene = Load();
            // Light edit mode must show the delete button and every light's icon.
            scene.LightEdit.isOn = true;
            Host.Step();
            Assert.True(scene.DeleteLight.gameObject.activeInHierarchy);
            Assert.All(LoadedSceneData.Lights, l => Assert.True(l.Item1.transform.Find("LightIcon").gameObject.activeSelf));
            var light = LoadedSceneData.Lights[0].Item1.transform;
            // The lights hang from the ceiling, so Vector3.down puts the camera 1 m below one,
            // looking up at it.
            Aim(scene, light.position, Vector3.down);
            var start = light.position;
            Host.KeyDown(KeyCode.Mouse0);
            Host.Step(2);
            // Moving the mouse 20 pixels with the button held drags the light until the release
            // that follows.
            Host.MousePosition += new Vector3(20, 0, 0);
            Host.Step(2);
            Host.KeyUp(KeyCode.Mouse0);
            Host.Step();
            // The drag keeps the light's height and moves it more than a centimetre.
            Assert.Equal(start.y, light.position.y, 4);
            Assert.True((light.position - start).magnitude > 0.01f);
            // Four lights get three selections and deletes, yet the count ends at two, so the last
            // delete is refused.
            for (var i = 0; i < 3; i++)
            {
                // Re-aimed on each pass at whichever light is now first.
                Aim(scene, LoadedSceneData.Lights[0].Item1.transform.position, Vector3.down);
                Click();
                scene.DeleteLight.OnPointerDown(null);
                Host.Step();
            }
            Assert.Equal(2, LoadedSceneData.Lights.Count);
        }

        [Fact]
        public void LightGridFillsTheCeilingAtTheTypedStep()
        {
            var scene = Load();
            scene.LightEdit.isOn = true;
            Host.Step();
            // A step of 1 m is typed into the density field.
            Host.TypeInto(scene.LightDensity, "1");
            scene.GridLights.OnPointerDown(null);
            Host.Step();
            // Skip(4) passes over the four lights Load created; the rest are the grid.
            var grid = LoadedSceneData.Lights.Skip(4).Select(l => l.Item1.transform.position).ToArray();
            Assert.Equal(12, grid.Length);
            // Four columns 1 m apart from -1.4 to 1.6; twelve lights therefore make three along
            // the other axis.
            Assert.Equal(new[] { -1.4f, -0.4f, 0.6f, 1.6f }, grid.Select(p => (float)Math.Round(p.x, 3)).Distinct().OrderBy(x => x));
            // Every grid light hangs at three quarters of the sample room height.
            Assert.All(grid, p => Assert.Equal(SampleScene.Height * 0.75f, p.y, 3));
            // A comma also separates the decimals.
            Host.TypeInto(scene.LightDensity, "\b1,5");
            scene.GridLights.OnPointerDown(null);
            Host.Step();
            // Only the new grid's columns follow the four loaded lights, so the earlier grid was
            // replaced.
            grid = LoadedSceneData.Lights.Skip(4).Select(l => l.Item1.transform.position).ToArray();
            Assert.Equal(new[] { -1.4f, 0.1f, 1.6f }, grid.Select(p => (float)Math.Round(p.x, 3)).Distinct().OrderBy(x => x));
        }
    }
}
