using System;
using System.IO;
using System.Linq;
using Example;
using Garlarel;
using Garlarel.DataManagement;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class TilesAndLightsTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        // The sample with a second 600 x 300 tile "T2" (own material) and three more lights on the ceiling.
        static RoomScene Load()
        {
            var folder = Directory.CreateTempSubdirectory("tiles").FullName;
            return RoomLoadingTests.Load(SampleScene.Write(folder, scene =>
            {
                scene["materials"]["T2"] = scene["materials"]["T1"].DeepClone();
                scene["tiles"]["T2"] = scene["tiles"]["T1"].DeepClone();
                var lights = (JArray)scene["lights"];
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
            scene.Camera.transform.position = point + normal;
            scene.Camera.transform.LookAt(point);
            Host.MousePosition = scene.Camera.WorldToScreenPoint(point);
        }

        static void Click()
        {
            Host.Press(KeyCode.Mouse0);
            Host.Step(2);
        }

        static void PickTile(RoomScene scene, int index) =>
            scene.TileList.Content.transform.GetChild(index).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        [Fact]
        public void CatalogueListsTilesWithABaseMapAndAClickPicksOne()
        {
            var scene = Load();
            Assert.Equal(2, scene.TileList.Content.transform.childCount);
            PickTile(scene, 1);
            Assert.Equal(300, TileListView.SelectedTile.height);
            Assert.Equal("T2", TileListView.SelectedTileMaterial.name);
        }

        [Fact]
        public void ClickOnATileReplacesItsMaterialThenRotatesIt()
        {
            var scene = Load();
            scene.TileEdit.isOn = true;
            var yellow = Object.FindObjectsOfType<YellowWindow>().Single();
            var tile = yellow.GetComponentsInChildren<Tile>().OrderBy(t => t.transform.position.x).ElementAt(3);
            Aim(scene, tile.transform.position, -yellow.transform.forward);
            PickTile(scene, 1);
            Click();
            Assert.Equal("T2", tile.Material.name);
            var rotation = tile.transform.localEulerAngles.z;
            Click();
            Assert.Equal(180f, Mathf.DeltaAngle(rotation, tile.transform.localEulerAngles.z), 2);
        }
    }
}
