/*
 * Creates reflection probes for the loaded scene. LoadPlanarReflection adds realtime HDRP planar
 * probes under mirror-like parts and files them by priority. ActivatePlanarReflections later
 * enables only a capped number of them, taking lower priority values first. LoadVolumeReflection
 * puts one probe in each room's box: on HDRP it is realtime and rendered on demand, otherwise its
 * cubemap comes from CubmapRenderer. The priority dictionary is created in Awake, so probes can
 * only be registered after Awake has run.
 */
using Garlarel.SceneManagement.DTOs;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicReflectionLoader : MonoBehaviour
    {
        /// <summary>
        /// Maps each priority value to the planar probes registered with it, in registration order.
        /// </summary>
        private Dictionary<int, List<PlanarReflectionProbe>> _planarProbes;
        public CubmapRenderer CubmapRenderer;
        public CeramicSceneLoader CeramicSceneLoader;
        public Settings Settings;

        private void Awake()
        {
            _planarProbes = new Dictionary<int, List<PlanarReflectionProbe>>();
        }

        public void LoadPlanarReflection(GameObject obj,int priority)
        {
            var renderer = obj.GetComponent<MeshRenderer>();
            // Without a MeshRenderer the probe gets a zero-size box at the object's position.
            var size = new Vector3(0f, 0f, 0f);
            var bounds = new Bounds(obj.transform.position, size);
            if (renderer != null)
            {
                bounds = renderer.GetBoundsIncludingChildren();
                size = bounds.size;
            }

            var probeObj = new GameObject("PlanarProbe");
            var probe = probeObj.AddComponent<PlanarReflectionProbe>();

            // X and Z shrink and Y grows by 0.001, so bounds of 2×0×3 become 1.999×0.001×2.999,
            // and a flat mirror still gets a non-zero height.
            size = new Vector3(size.x - 0.001f, size.y + 0.001f, size.z - 0.001f);
            probe.influenceVolume.boxSize = size;
            probe.mode= ProbeSettings.Mode.Realtime;
            probe.realtimeMode = ProbeSettings.RealtimeMode.EveryFrame;
            probe.resolution = Settings.PlanarReflectionResolution;
            ConfigureHDReflection(probe);


            probeObj.transform.SetParent(obj.transform);
            probeObj.transform.position = bounds.center;
            // Translate defaults to Space.Self, so the object's up vector is applied along the
            // probe's own axes for a tiny nudge.
            probeObj.transform.Translate(0.00001f * obj.transform.up);

            if (!_planarProbes.ContainsKey(priority))
                _planarProbes.Add(priority, new List<PlanarReflectionProbe>());
            _planarProbes[priority].Add(probe);

        }

        public void ActivatePlanarReflections()
        {
            //currently Unity can't Render 8+ planar reflection probes "UnityException: Cannout render the planar reflection: exceeding maximum planar probes count"
            var maxPlanarProbes = Settings.MaxPlanarReflectionsCount;

            // Keys are sorted ascending, so probes with lower priority numbers are enabled first.
            // Example: with a cap of 7 and 10 probes, the first 7 in order are enabled and the
            // last 3 disabled.
            var keys = new List<int>(_planarProbes.Keys);
            keys.Sort();
            int i = 0;
            foreach (var key in keys)
            {
                for (int j = 0; j < _planarProbes[key].Count; j++)
                {
                    var probe = _planarProbes[key][j];
                    probe.enabled = (i < maxPlanarProbes);
                    // The box was sized from world bounds, and here it is multiplied by the
                    // probe's lossy scale. Each call repeats this multiplication.
                    probe.influenceVolume.boxSize = Vector3.Scale(probe.influenceVolume.boxSize,probe.transform.lossyScale);
                    i++;
                }
            }
        }

        public void LoadVolumeReflection(CeramicRoom ceramicRoom)
        {
            if (ceramicRoom == null)
                throw new ArgumentNullException(nameof(ceramicRoom));

            // A room without a matrix or local bounds gets no probe, and no error is raised.
            if (ceramicRoom.matrix == null || ceramicRoom.local_aabb == null)
                return;

            var reflectionObj = new GameObject("ReflectionProbe");
            var reflection = reflectionObj.AddComponent<ReflectionProbe>();
            reflection.transform.SetFromMatrix(ceramicRoom.matrix.ToUnityMatrix());
            // The probe moves to the centre of the room's local bounds in room space, and is then
            // shifted by the scene offset in world space.
            reflection.transform.Translate(ceramicRoom.local_aabb.ToUnityBounds().center, Space.Self);
            reflection.transform.Translate(-SceneLoader.SceneOffset, Space.World);


            #region HDRP

            if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
            {
                var additionalReflection = reflectionObj.AddComponent<HDAdditionalReflectionData>();

                additionalReflection.mode = ProbeSettings.Mode.Realtime;
                additionalReflection.realtimeMode = ProbeSettings.RealtimeMode.OnDemand;
                // On HDRP the box is the room size plus 3.02 on each axis, so a 4×3×5 room gives
                // 7.02×6.02×8.02. One render is requested and no refresh follows unless requested
                // again.
                additionalReflection.influenceVolume.boxSize = ceramicRoom.local_aabb.ToUnityBounds().size + Vector3.one * 3 + Vector3.one * 0.02f;

                ConfigureHDReflection(additionalReflection);
                additionalReflection.RequestRenderNextUpdate();

                return;
            }

            #endregion

            //старый рендер-пайплайн
            reflection.mode = ReflectionProbeMode.Custom;
            reflection.refreshMode = ReflectionProbeRefreshMode.ViaScripting;
            reflection.size = ceramicRoom.local_aabb.ToUnityBounds().size + Vector3.one * 0.02f;
            reflection.resolution = 1024;
            reflection.hdr = false;
            reflection.farClipPlane = 100;
            reflection.nearClipPlane = 0.01f;
            // This requires a camera tagged MainCamera, since Camera.main is null otherwise.
            reflection.cullingMask = Camera.main.cullingMask;
            reflection.timeSlicingMode = ReflectionProbeTimeSlicingMode.NoTimeSlicing;
            var updater=reflection.gameObject.AddComponent<ReflectionUpdater>();
            updater.CubmapRenderer = CubmapRenderer;
            updater.CeramicSceneLoader = CeramicSceneLoader;

            // The renderer is placed at the centre of the room's world bounds, less the scene
            // offset, before rendering the cubemap that becomes the probe's texture.
            CubmapRenderer.transform.position = ceramicRoom.world_aabb.ToUnityBounds().center-SceneLoader.SceneOffset;
            reflection.customBakedTexture = CubmapRenderer.Render();
        }

        private void ConfigureHDReflection(HDProbe probe)
        {
            // settingsRaw is a struct, so it is copied, changed and written back. Changing the
            // copy alone would have no effect.
            var settings = probe.settingsRaw;
            settings.cameraSettings.customRenderingSettings = true;
            probe.settingsRaw = settings;

            probe.frameSettings.SetEnabled(FrameSettingsField.SkyReflection, true);
            FrameSettingsOverrideMask mask = new FrameSettingsOverrideMask();
            // The override mask is built from the SkyReflection field, so the probe's own value
            // for sky reflection is used.
            mask.mask = new BitArray128(new uint[] { (uint)FrameSettingsField.SkyReflection });
            probe.frameSettingsOverrideMask = mask;
        }
    }
}
