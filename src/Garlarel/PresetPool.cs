/*
 * An asset, creatable from the asset menu, holding shared materials, textures and an error model
 * assigned in the editor. It has no logic, so each reference is only what is set on the asset.
 */
using UnityEngine;

namespace Garlarel
{
    [CreateAssetMenu]
    public class PresetPool : ScriptableObject
    {
        public Material Default;
        public Material DoubleSided;
        
        public Material Layered2DoubleSided;
        public Material Layered3DoubleSided;
        public Material Layered4DoubleSided;
        
        public Material Transparent;
        public Material ErrorMaterial;

        public Material ErrorModelMaterial;
        public Material PlanarReflectionMaterial;

        public Texture2D ErrorTexture;
        public Texture2D DefaultNormalMap;

        public GameObject ErrorModel;
    }
}
