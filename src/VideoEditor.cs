using System;
using UnityEngine;
using UnityEngine.Rendering;
//专门的命名空间 https://docs.unity3d.com/Packages/com.unity.render-pipelines.high-definition@4.0/api/UnityEngine.Rendering.HighDefinition.html
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// The menu name also shows up in the Volume component's Add Override menu.
/// </summary>
[Serializable, VolumeComponentMenu("Post-Process/Custom/VideoEditor")]
public sealed class VideoEditor : CustomPostProcessVolumeComponent, IPostProcessComponent
{
    //VolumeComponentMenu名字随便起 postProcess会根据名字做字符串拼接载入对应shader路径 注意 路径起名字别有“Test”否者编辑器帮助文档搜索崩了

    //这个是城市位置 放在这时各种参数的默认值 并且到时候做个编辑器UI依然可以修改
    [Tooltip("Controls the intensity of the effect.")]
    public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);//这个参数就是UI上可以改变的参数 自己改名字 下面流程是第一个材质球最基本的流程

    //声明一个材质球
    Material m_Material;

    //shader名字
    const string kShaderName = "Hidden/Shader/VideoEditor";

    /// <summary>
    /// The effect only runs while intensity is above zero; at the default 0 it stays off.
    /// </summary>
    public bool IsActive() => intensity.value > 0f;//这个决定后处理在编辑器是否开启

    // Do not forget to add this post process in the Custom Post Process Orders list (Project Settings > Graphics > HDRP Global Settings).
    public override CustomPostProcessInjectionPoint injectionPoint => CustomPostProcessInjectionPoint.AfterPostProcess;//这个后处理插入的地方

    // It's preferable to create a new material instance at the start of the game and keeping it alive until the game is closed
    // Use CoreUtils.Destroy() to destroy material
    public override void Setup()//做什么 初始化的时候就会调用setup
    {
    }

    /// <summary>
    /// 后处理渲染函数
    /// </summary>
    /// <param name="cmd">渲染命令</param>
    /// <param name="camera">当前相机</param>
    /// <param name="source">源图像</param>
    /// <param name="destination">目标图像</param>
    public override void Render(CommandBuffer cmd, HDCamera camera, RTHandle source, RTHandle destination)
    {

        // This logs on every frame the effect is active.
        Debug.Log("RenderWorking");
        // The frame passes through unchanged.
        HDUtils.BlitCameraTexture(cmd, source, destination);
      // The rendering is handed to the manager instance, so that instance has to exist before the
      // effect becomes active.
      VelsaTra.Manager.myInstance.OnCustomPost();
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public override void Cleanup()
    {
        // CoreUtils.Destroy works both in play mode and in the editor.
        CoreUtils.Destroy(m_Material);//回收资源和设计模式中对象池有关 现在不用管 看到回收就知道该函数叫什么就行了
    }
}
