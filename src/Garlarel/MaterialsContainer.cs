/*
 * Holds two sets of default materials for walls, surfaces, corners and the grid. Each static
 * property returns the HDRP set when the active pipeline asset is an HDRenderPipelineAsset, and
 * the URP set otherwise, including when no asset is set.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel
{
    public class MaterialsContainer : MonoBehaviour
    {
		[Header("HDRP")]
		[SerializeField] Material _defaultWallMaterialHDRP;
		[SerializeField] Material _defaultSurfaceMaterialHDRP;
		[SerializeField] Material _defaultCornerMaterialHDRP;
		[SerializeField] Material _gridMaterialHDRP;
		[Header("URP")]
		[SerializeField] Material _defaultWallMaterialURP;
		[SerializeField] Material _defaultSurfaceMaterialURP;
		[SerializeField] Material _defaultCornerMaterialURP;
		[SerializeField] Material _gridMaterialURP;

		/// <summary>
		/// Set by the first instance to wake; the properties need it before they are read.
		/// </summary>
		private static MaterialsContainer _instance;
		/// <summary>
		/// The pipeline is checked on every read, so changing the asset at run time changes the
		/// returned material.
		/// </summary>
		public static Material DefaultWallMaterial { get
            { return GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset ? _instance._defaultWallMaterialHDRP : _instance._defaultWallMaterialURP; } }
        public static Material DefaultSurfaceMaterial { get { return GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset ? _instance._defaultSurfaceMaterialHDRP : _instance._defaultSurfaceMaterialURP; } }
        public static Material DefaultCornerMaterial { get { return GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset ? _instance._defaultCornerMaterialHDRP : _instance._defaultCornerMaterialURP; } }
        public static Material GridMaterial { get { return GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset ? _instance._gridMaterialHDRP : _instance._gridMaterialURP; } }

        private void Awake()
        {
            if (_instance != null)
            {
                Debug.LogError("More than one materials containers!");
                // A second container logs an error and leaves the first in place; it is not
                // destroyed.
                return;
            }

            _instance = this;
        }
    }
}
