/*
 * Keeps the settings' preset pool matched to the active render pipeline. Every frame, Update
 * checks the type of GraphicsSettings.renderPipelineAsset and picks the HighDefenition pool for an
 * HDRP asset, the Universal pool for a URP asset, and the Builtin pool otherwise, including when
 * no asset is set. Change writes to SettingsProvider.Settings only when the pool differs, so the
 * warning is logged once per switch.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Rendering.Universal;
using Object = UnityEngine.Object;

namespace Garlarel.Core
{
    public class PresetPoolChooser : MonoBehaviour
    {
        public PresetPool Builtin;
        public PresetPool Universal;
        public PresetPool HighDefenition;

        private void Update()
        {
            if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
            {
                Change(HighDefenition);
            }
            else if (GraphicsSettings.renderPipelineAsset is UniversalRenderPipelineAsset)
            {
                Change(Universal);
            }
            else
            {
                Change(Builtin);
            }
        }

        private  void Change(PresetPool presetPool)
        {
            if (presetPool == SettingsProvider.Settings.PresetPool)
            {
                return;
            }

            SettingsProvider.Settings.PresetPool = presetPool;
            Debug.LogWarning($"Preset pool changed to {presetPool}.");
        }
    }
}
