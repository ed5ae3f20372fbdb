/*
 * CubmapRenderer keeps a disabled camera and a single HDR cubemap with mip chain, and enables the
 * camera only while rendering into it. ReflectionUpdater registers itself as the static Instance
 * and re-renders on input end-edit, wall-move and object-move events. For each room with bounds,
 * it places the renderer at the room's bounds centre shifted by SceneOffset, renders, and assigns
 * the result to the probe's custom baked texture. Because Render returns the same cubemap object
 * every time, each room overwrites it, and the probe is left with the last room rendered.
 */
using Garlarel.SceneManagement.Loading;
using UnityEngine;

namespace Garlarel
{
    public class CubmapRenderer : MonoBehaviour
    {
        private Cubemap _cubemap;
        public Camera Camera;

        public int Resolution;

        /// <summary>
        /// Resolution has to be set before Awake, since the cubemap is created here at that size.
        /// </summary>
        private void Awake()
        {
            if (Camera == null)
                Camera = GetComponent<Camera>();

            if (Camera == null)
                Camera = gameObject.AddComponent<Camera>();
            
            Camera.enabled = false;
            _cubemap = new Cubemap(Resolution, UnityEngine.Experimental.Rendering.DefaultFormat.HDR, UnityEngine.Experimental.Rendering.TextureCreationFlags.MipChain);
        }

        public Cubemap Render()
        {
            // The camera is enabled only for this call, so it does not render during normal
            // frames.
            Camera.enabled = true;
            Camera.RenderToCubemap(_cubemap);
            Camera.enabled = false;
            return _cubemap;
        }
    }
    public class ReflectionUpdater : MonoBehaviour
    {
        public static ReflectionUpdater Instance;
        
        private ReflectionProbe _reflection;

        public CubmapRenderer CubmapRenderer;
        public CeramicSceneLoader CeramicSceneLoader;

        private void Awake()
        {
            // The last ReflectionUpdater to wake becomes Instance.
            Instance = this;
            _reflection = GetComponent<ReflectionProbe>();
            ArrowInputFieldHandler.OnEndEdit += UpdateReflection;
            WallMouseMover.OnEndEdit += UpdateReflection;
            ObjectMouseMover.WindowUpdate += UpdateReflection;
        }

        public void UpdateReflection()
        {
            var scene = CeramicSceneLoader.CeramicScene;
            
            // Returns when there is no plan; null floors, null rooms and rooms without bounds are
            // skipped.
            if (scene.plan == null) return;
            foreach (var flor in scene.plan.floors)
            {
                if (flor == null) continue;
                foreach (var room in flor.rooms.Values)
                {
                    if (room == null || room.world_aabb == null) continue;
                    CubmapRenderer.transform.position = room.world_aabb.ToUnityBounds().center - SceneLoader.SceneOffset;
                    _reflection.customBakedTexture = CubmapRenderer.Render();
                }
            }
        }
    }
}
