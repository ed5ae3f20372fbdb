/*
 * Asset of switches and tuning values for debugging and loading, grouped into debug, loading,
 * triangulation and common sections. It can be created from the asset menu and is handed out at
 * runtime by SettingsProvider.
 */
using Garlarel.Core;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel
{
    [CreateAssetMenu]
    public class Settings : ScriptableObject
    {
        [Header("Debug")]
        public int RowInYellowWindowMaxCount;
        public int TileInRowMaxCount;
        public bool ShowGlobalBoundsGizmos;
        public bool ShowLocalBoundsGizmos;
        public MeshAttributeVisualizationMode MeshAttributeVisualizationMode;        
        
        [Header("Loading")]
        public bool LoadObjects;
        public bool LoadTiles;
        public bool LoadLights;
        public bool LoadDirectionalLights;
        public bool LoadReflections;
        /// <summary>
        /// SceneLoader builds surfaces, boxes and floors only when this is on.
        /// </summary>
        public bool BuildWalls;
        public bool EnableShadowsHDRP;
        public bool UseEmissionsAsLights;
        public bool AddObjectColliders;
        public bool UseConvexColliders;
        public IdType PriorIdType;
        public bool FreezeObserverWhileLoading;
        public bool HandleMultiMaterials;
        public float ShadowNearPlane;
        public GraphicsFormat[] PreferedNormalMapFormats;
        public float TileSurfaceZOffset;
        public int MaxMeshSize;
        public int MaxPlanarReflectionsCount;
        public PlanarReflectionAtlasResolution PlanarReflectionResolution;
        
        [Header("Triangulation")]
        public float FloatToIntCoef;

        [Header("Common")]
        public PresetPool PresetPool;
        public bool EnableTileCutting;
        public YellowWindowUpdateMode YellowWindowUpdateMode;
    }
}
