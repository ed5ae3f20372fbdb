/*
 * Creates and configures scene lights from CeramicLight data, picking the HDRP or built-in branch
 * by the active render pipeline asset. CreateLight builds a bare light object with a trigger
 * collider, a LightSelectable and shadow defaults. ConfigureLight then copies the DTO onto it and
 * shifts it by the scene offset. Load chains the two. ConfigureLight reads the LightSelectable
 * component, so it expects a light made by CreateLight or one carrying that component.
 */
using Garlarel.SceneManagement.DTOs;
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicLightLoader : MonoBehaviour
    {
        public Settings Settings;

        public void ConfigureLight(CeramicLight ceramicLight, Light light)
        {
            // A directional light is only deactivated when directional lights are disabled, not
            // skipped. The rest of the configuration still runs on it.
            if (!Settings.LoadDirectionalLights && ceramicLight.type == CeramicLightType.Directional)
                light.gameObject.SetActive(false);

            if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
            {
                ceramicLight.ConfigureHDUnityLight(light);
                // HDRP lights need HDAdditionalLightData for shadow control. It is reused when
                // present and added only when missing.
                var additionLight = light.GetComponent<HDAdditionalLightData>();
                if (additionLight == null)
                    additionLight = light.gameObject.AddComponent<HDAdditionalLightData>();
                // Fake lights never cast shadows, even when HDRP shadows are enabled in Settings.
                additionLight.EnableShadows(Settings.EnableShadowsHDRP && !ceramicLight.fakeLight);
            }
            else
            {
                ceramicLight.ConfigureUnityLight(light);
            }

            // The selectable's maximum is twice the configured intensity, so a light of intensity
            // 3 gets a maximum of 6.
            light.GetComponent<SceneSelection.LightSelectable>().MaxIntencity = light.intensity * 2;
            light.transform.position -= SceneLoader.SceneOffset;
        }

        public Light Load(CeramicLight ceramicLight)
        {
            if (ceramicLight == null)
                throw new ArgumentNullException(nameof(ceramicLight));

            var light = CreateLight();
            ConfigureLight(ceramicLight, light);

            return light;
        }

        public Light CreateLight()
        {
            // The object goes on layer 14 and carries a 0.5-radius trigger sphere, so it can be
            // hit without physically blocking anything.
            var lightObj = new GameObject("Light") { layer = 14 };

            var collider = lightObj.AddComponent<SphereCollider>();
            collider.radius = 0.5f;
            collider.isTrigger = true;

            var light = lightObj.AddComponent<Light>();
            lightObj.AddComponent<SceneSelection.LightSelectable>().Light = light;
            if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
            {
                var additionalLight = lightObj.GetComponent<HDAdditionalLightData>();
                if (additionalLight == null)
                    additionalLight = lightObj.AddComponent<HDAdditionalLightData>();
                // Under HDRP the shadow near plane is set on the additional data. The built-in
                // branch sets it on the Light itself and also chooses soft shadows.
                additionalLight.shadowUpdateMode = ShadowUpdateMode.OnEnable;
                additionalLight.shadowNearPlane = Settings.ShadowNearPlane;
            }
            else
            {
                light.shadowNearPlane = Settings.ShadowNearPlane;
                light.shadows = LightShadows.Soft;
            }

            return light;
        }
    }
}
