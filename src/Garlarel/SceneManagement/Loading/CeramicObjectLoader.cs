/*
 * Builds a GameObject hierarchy for one CeramicObject from meshes and Unity materials already held
 * in CeramicObjectsStorage. The hierarchy has one "subMesh" child per multi-mesh and one
 * "meshPart" grandchild per Unity mesh. A material name is found through the multi-mesh's
 * MaterialIndex into the object's material list. That name selects both the material DTO
 * (emission, flags, reflection level) and the Unity material. Per part, the loader can add an
 * emission light, a tile Z offset, a planar reflection probe and a mesh collider. The root's
 * transform and visibility are applied last, so all parts move with it.
 */
using Garlarel.DataManagement;
using Garlarel.Exceptions;
using Garlarel.SceneManagement.DTOs;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using CoordinateSystemOrientation = Garlarel.CoordinateSystemOrientation;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicObjectLoader : MonoBehaviour
    {
        public CeramicObjectsStorage ObjectsStorage;
        public Settings Settings;
        public CeramicLightLoader LightLoader;
        public CeramicReflectionLoader ReflectionLoader;

        public GameObject Load(CeramicObject ceramicObj,
            Dictionary<string, SceneManagement.DTOs.CeramicMaterial> materials)
        {
            if (ceramicObj == null)
                throw new System.ArgumentNullException(nameof(ceramicObj));

            var obj = new GameObject(ceramicObj.name);
            if (ceramicObj.mesh != null)
            {
                // A missing mesh key aborts the load and returns null instead of an object.
                if (!ObjectsStorage.Meshes.TryGetValue(ceramicObj.mesh, out var multiMeshes))
                {
                    Debug.LogError("Can't find mesh " + ceramicObj.mesh + ".");
                    return null;
                }
                foreach (var mult in multiMeshes)
                {
                    string matName = null;
                    if (ceramicObj.materials != null)
                    {
                        // An index outside the object's material list leaves matName null, which
                        // later selects the error material.
                        if (mult.MaterialIndex >= 0 && mult.MaterialIndex<ceramicObj.materials.Length)
                        {
                            matName= ceramicObj.materials[mult.MaterialIndex];
                        }
                    }
                    CeramicMaterial mat = null;
                    if (matName != null && materials != null)
                    {
                        // The DTO lookup only affects emission, tile offset and reflection. The
                        // Unity material comes from a separate dictionary below.
                        if (!materials.TryGetValue(matName, out mat))
                            Debug.LogError("Material " + matName + " not found.");
                    }

                    var meshes = mult.Meshes;
                    if (meshes != null)
                    {
                        var subMesh = new GameObject(ceramicObj.name + " subMesh");
                        // Parenting with worldPositionStays false keeps the child at the local
                        // origin. The root's matrix, set at the end, then places the whole
                        // hierarchy.
                        subMesh.transform.SetParent(obj.transform, false);
                        foreach (var loadedMesh in meshes)
                        {
                            var meshPart = new GameObject(ceramicObj.name + " meshPart");
                            meshPart.transform.SetParent(subMesh.transform, false);

                            var renderer = meshPart.AddComponent<MeshRenderer>();

                            var filter = meshPart.AddComponent<MeshFilter>();
                            filter.mesh = loadedMesh;

                            Material unityMaterial;
                            if (mat != null)
                            {
                                if (Settings.UseEmissionsAsLights)
                                {
                                    if(mat.pbr_emission>0f)
                                    {
                                        // When emission is treated as a light, a light from the
                                        // light loader is parented to the part. It takes the
                                        // emission value as intensity and sits at the centre of
                                        // the part's bounds.
                                        var lighObj = LightLoader.CreateLight();

                                        lighObj.transform.SetParent(meshPart.transform);

                                        lighObj.intensity = mat.pbr_emission;
                                        if (mat.pbr_emission_color != null)
                                        {
                                            lighObj.color = mat.pbr_emission_color.ToUnityColor();
                                        }

                                        // Bounds are taken before the tile offset below is
                                        // applied. Because the light is a child, it moves with
                                        // that later translation.
                                        var bounds=renderer.GetBoundsIncludingChildren();
                                        lighObj.transform.position = bounds.center;
                                        if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
                                        {
                                            lighObj.GetComponent<HDAdditionalLightData>().EnableShadows(Settings.EnableShadowsHDRP);
                                        }
                                    }
                                }

                                // Bit 0 of the material flags pushes the part along its own Z axis
                                // by TileSurfaceZOffset.
                                if ((mat.flags & 1) == 1)
                                {
                                    meshPart.transform.Translate(new Vector3(0, 0, Settings.TileSurfaceZOffset), Space.Self);
                                }
                            }


                            // The resolution order is: MaterialIndex -1 gives the model error
                            // material, a missing name gives the general error material, and a
                            // name absent from storage also gives the error material.
                            if (mult.MaterialIndex == -1) { unityMaterial = Settings.PresetPool.ErrorModelMaterial; }
                            else if (matName == null)
                            {
                                Debug.LogError("Can't extract material from mesh.", this.gameObject);
                                unityMaterial = Settings.PresetPool.ErrorMaterial;
                            }
                            else if (!ObjectsStorage.Materials.TryGetValue(matName, out unityMaterial))
                            {
                                Debug.LogError("Material " + matName + " not found.", this.gameObject);
                                unityMaterial = Settings.PresetPool.ErrorMaterial;
                            }

                            renderer.material = unityMaterial;


                            // matName is non-null here because mat is only set after a non-null
                            // name lookup. Planar probes are added only when the name contains one
                            // of two case-insensitive substrings, always with priority 0.
                            if (mat != null && (mat.reflectionLevel > 0))
                            {
                                if (matName.ToLower().Contains("зеркало") || matName.ToLower().Contains("mirror"))
                                {
                                    ReflectionLoader.LoadPlanarReflection(meshPart,0);
                                }
                            }
                            if(Settings.AddObjectColliders)
                            {
                                var meshCollider = meshPart.AddComponent<MeshCollider>();
                                // The collider uses the same mesh as the filter. Convex is
                                // optional and off unless Settings asks for it.
                                meshCollider.sharedMesh = filter.mesh;
                                if(Settings.UseConvexColliders)
                                {
                                    meshCollider.convex = true;
                                }
                            }
                        }
                    }
                }
            }

            // The matrix is applied after all children are built, so children placed at the root's
            // origin end up transformed by it.
            obj.transform.SetFromMatrix(ceramicObj.matrix.ToUnityMatrix());
            obj.SetActive(ceramicObj.visible);
            return obj;
        }
    }
}
