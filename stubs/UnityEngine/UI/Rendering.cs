// Stand-in for the Unity engine: render-pipeline state holders (UnityEngine.Rendering, HighDefinition, Universal).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public abstract class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class VolumeComponentMenu : Attribute
    {
        public readonly string menu;
        public VolumeComponentMenu(string menu) => this.menu = menu;
    }

    public abstract class VolumeParameter
    {
        public virtual bool overrideState { get; set; }
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter() { }

        protected VolumeParameter(T value, bool overrideState)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value { get => m_Value; set => m_Value = value; }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value { get => m_Value; set => m_Value = Math.Clamp(value, min, max); }
    }

    [Serializable]
    public class CubemapParameter : VolumeParameter<Texture>
    {
        public CubemapParameter(Texture value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class VolumeComponent : ScriptableObject
    {
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// The overrides argument is ignored in this stub. In the render pipeline's VolumeProfile,
        /// true turns on overrideState for every parameter of the added component.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (components.Exists(c => c is T))
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            var added = CreateInstance<T>();
            added.name = typeof(T).Name;
            components.Add(added);
            return added;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }
    }

    public class Volume : MonoBehaviour
    {
        private VolumeProfile m_InternalProfile;

        public VolumeProfile sharedProfile;

        public VolumeProfile profile
        {
            // This stub returns the shared profile itself, so edits reach every volume that shares
            // it. The real Volume.profile first makes an instance copy of the shared profile.
            get => m_InternalProfile ??= sharedProfile != null ? sharedProfile : ScriptableObject.CreateInstance<VolumeProfile>();
            set => m_InternalProfile = value;
        }
    }

    public class CommandBuffer : IDisposable
    {
        public void Dispose() { }
    }

    public class RTHandle
    {
    }

    public static class CoreUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : RenderPipelineAsset { }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class HDRenderPipelineAsset : RenderPipelineAsset { }

    public enum HDLightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public enum ShadowUpdateMode { EveryFrame = 0, OnEnable = 1, OnDemand = 2 }

    public enum PlanarReflectionAtlasResolution
    {
        Resolution64 = 64, Resolution128 = 128, Resolution256 = 256, Resolution512 = 512, Resolution1024 = 1024,
        Resolution2048 = 2048, Resolution4096 = 4096, Resolution8192 = 8192, Resolution16384 = 16384,
    }

    public enum CustomPostProcessInjectionPoint
    {
        AfterOpaqueAndSky = 0, BeforePostProcess = 1, AfterPostProcess = 2, BeforeTAA = 3, BeforeTransparent = 4, AfterPostProcessBlurs = 5,
    }

    public enum FrameSettingsField
    {
        None = -1, LitShaderMode, DepthPrepassWithDeferredRendering, OpaqueObjects, TransparentObjects, RealtimePlanarReflection,
        TransparentPrepass, TransparentPostpass, MotionVectors, ObjectMotionVectors, Decals, DecalLayers, RoughRefraction, Distortion,
        Postprocess, AfterPostprocess, ShadowMaps, ContactShadows, ScreenSpaceShadows, SSR, SSAO, Refraction, Shadowmask,
        AtmosphericScattering, Volumetrics, ReprojectionForVolumetrics, LightLayers, ExposureControl, ReflectionProbe, PlanarProbe,
        ReplaceDiffuseForIndirect, SkyReflection, DirectSpecularLighting, SubsurfaceScattering, Transmission, LightListAsync,
        SSRAsync, SSAOAsync, ContactShadowsAsync, VolumeVoxelizationsAsync, DeferredTile, ComputeLightEvaluation,
        ComputeLightVariants, ComputeMaterialVariants, FPTLForForwardOpaque, BigTilePrepass, ProbeVolume, Tonemapping,
        LensDistortion, Antialiasing, Bloom, ChromaticAberration,
    }

    public interface IPostProcessComponent
    {
        bool IsActive();
    }

    public struct BitArray128
    {
        private ulong data1;
        private ulong data2;

        public BitArray128(IEnumerable<uint> bitIndices)
        {
            data1 = 0;
            data2 = 0;
            foreach (var i in bitIndices)
            {
                this[i] = true;
            }
        }

        public bool this[uint index]
        {
            get => ((index < 64 ? data1 : data2) & (1UL << (int)(index % 64))) != 0;
            set
            {
                var bit = 1UL << (int)(index % 64);
                if (index < 64)
                {
                    data1 = value ? data1 | bit : data1 & ~bit;
                }
                else
                {
                    data2 = value ? data2 | bit : data2 & ~bit;
                }
            }
        }
    }

    [Serializable]
    public struct FrameSettings
    {
        public BitArray128 bitDatas;
        public void SetEnabled(FrameSettingsField field, bool value) => bitDatas[(uint)field] = value;
    }

    [Serializable]
    public struct FrameSettingsOverrideMask
    {
        public BitArray128 mask;
    }

    [Serializable]
    public struct CameraSettings
    {
        public bool customRenderingSettings;
        public FrameSettings renderingPathCustomFrameSettings;
        public FrameSettingsOverrideMask renderingPathCustomFrameSettingsOverrideMask;
    }

    [Serializable]
    public class InfluenceVolume
    {
        public Vector3 boxSize = new Vector3(10f, 10f, 10f);
    }

    [Serializable]
    public struct ProbeSettings
    {
        public enum Mode { Baked = 0, Custom = 1, Realtime = 2 }
        public enum RealtimeMode { EveryFrame = 0, OnEnable = 1, OnDemand = 2 }

        public Mode mode;
        public RealtimeMode realtimeMode;
        public CameraSettings cameraSettings;
        public InfluenceVolume influence;
    }

    public abstract class HDProbe : MonoBehaviour
    {
        private ProbeSettings m_ProbeSettings = new ProbeSettings { influence = new InfluenceVolume() };
        internal int renderRequests;

        public ProbeSettings settingsRaw { get => m_ProbeSettings; set => m_ProbeSettings = value; }
        public ref FrameSettings frameSettings => ref m_ProbeSettings.cameraSettings.renderingPathCustomFrameSettings;
        public ref FrameSettingsOverrideMask frameSettingsOverrideMask => ref m_ProbeSettings.cameraSettings.renderingPathCustomFrameSettingsOverrideMask;
        public InfluenceVolume influenceVolume => m_ProbeSettings.influence ??= new InfluenceVolume();
        public ProbeSettings.Mode mode { get => m_ProbeSettings.mode; set => m_ProbeSettings.mode = value; }
        public ProbeSettings.RealtimeMode realtimeMode { get => m_ProbeSettings.realtimeMode; set => m_ProbeSettings.realtimeMode = value; }
        /// <summary>
        /// This stub only counts calls in renderRequests. The HD render pipeline renders an
        /// OnDemand probe on its next update.
        /// </summary>
        public void RequestRenderNextUpdate() => renderRequests++;
    }

    public sealed class HDAdditionalReflectionData : HDProbe { }

    public sealed class PlanarReflectionProbe : HDProbe
    {
        public PlanarReflectionAtlasResolution resolution { get; set; } = PlanarReflectionAtlasResolution.Resolution512;
    }

    [RequireComponent(typeof(Light))]
    public class HDAdditionalLightData : MonoBehaviour
    {
        private float m_Intensity = 1f;
        private HDLightType m_Type = HDLightType.Point;
        private float m_ShadowNearPlane = 0.1f;

        private Light Legacy => GetComponent<Light>();
        public ShadowUpdateMode shadowUpdateMode { get; set; }

        public float intensity
        {
            get => m_Intensity;
            set
            {
                m_Intensity = value;
                if (Legacy != null)
                {
                    Legacy.intensity = value;
                }
            }
        }

        public HDLightType type
        {
            get => m_Type;
            set
            {
                m_Type = value;
                if (Legacy != null && value != HDLightType.Area)
                {
                    Legacy.type = value == HDLightType.Spot ? LightType.Spot : value == HDLightType.Directional ? LightType.Directional : LightType.Point;
                }
            }
        }

        public float shadowNearPlane
        {
            get => m_ShadowNearPlane;
            set
            {
                m_ShadowNearPlane = value;
                if (Legacy != null)
                {
                    Legacy.shadowNearPlane = value;
                }
            }
        }

        public void EnableShadows(bool enabled)
        {
            if (Legacy != null)
            {
                Legacy.shadows = enabled ? LightShadows.Soft : LightShadows.None;
            }
        }
    }

    public class HDAdditionalCameraData : MonoBehaviour
    {
        private Color m_BackgroundColorHDR = new Color(0.025f, 0.07f, 0.19f, 0f);

        public Color backgroundColorHDR
        {
            get => m_BackgroundColorHDR;
            set
            {
                m_BackgroundColorHDR = value;
                var cam = GetComponent<Camera>();
                if (cam != null)
                {
                    cam.backgroundColor = value;
                }
            }
        }
    }

    public class HDCamera
    {
    }

    public static class HDUtils
    {
        /// <summary>
        /// This is empty in this stub. The HD render pipeline's version records a blit from source
        /// to destination into the command buffer.
        /// </summary>
        public static void BlitCameraTexture(CommandBuffer cmd, RTHandle source, RTHandle destination) { }
    }

    public abstract class CustomPostProcessVolumeComponent : VolumeComponent
    {
        public virtual CustomPostProcessInjectionPoint injectionPoint => CustomPostProcessInjectionPoint.AfterPostProcess;
        public virtual void Setup() { }
        public abstract void Render(CommandBuffer cmd, HDCamera camera, RTHandle source, RTHandle destination);
        public virtual void Cleanup() { }
    }

    [Serializable]
    public sealed class Exposure : VolumeComponent, IPostProcessComponent
    {
        public bool IsActive() => true;
    }

    [Serializable]
    public class HDRISky : VolumeComponent
    {
        public CubemapParameter hdriSky = new CubemapParameter(null);
    }
}
