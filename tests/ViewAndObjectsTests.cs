using System;
using System.IO;
using System.Linq;
using Example;
using Garlarel;
using Garlarel.CameraScripts;
using Garlarel.LightManagement;
using Garlarel.RoomBuilderModule.WallModifiers;
using Garlarel.UI;
using Newtonsoft.Json.Linq;
using ObjectsSets;
using SceneSelection;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ViewAndObjectsTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        [Fact]
        public void Probe()
        {
            var scene = RoomLoadingTests.Load(SampleScene.Write(Directory.CreateTempSubdirectory("room").FullName));
            Host.Step(2);
            var log = new System.Collections.Generic.List<string>();
            var cam = scene.Camera.transform;
            log.Add($"cam pos {cam.position} rot {cam.rotation.eulerAngles} parent {cam.parent?.name} holder {RotateAroundCamera.Holder?.transform.position}");
            log.Add($"selectables {Object.FindObjectsOfType<SelectableObject>().Length} hiders {Object.FindObjectsOfType<WallHider>().Length} triggers {Object.FindObjectsOfType<RoomLightTrigger>().Length}");
            var obj = GuidDictionary.LoadedObjects[SampleScene.ObjectGuid];
            log.Add($"obj {obj.transform.position} layer {obj.layer} sel {obj.GetComponent<SelectableObject>()}");
            foreach (var l in Host.Logs) log.Add(l.ToString());
            File.WriteAllLines("/tmp/h5/probe.txt", log);
        }
    }
}
