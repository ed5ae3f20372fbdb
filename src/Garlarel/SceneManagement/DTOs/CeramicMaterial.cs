/*
 * Material record from scene JSON that can nest up to four sub-materials. ToUnityMaterial builds a
 * Unity Material by copying a preset from a PresetPool and filling in its properties. Under HDRP,
 * the preset depends on transparency and on the highest filled sub-material slot. With
 * handleMultiMaterials set, each sub-material fills one numbered layer and a weights texture is
 * used as the layer mask. Otherwise only the first sub-material, or the material itself, is
 * applied. Opacity, transmittance and emission are applied last, per pipeline, and textures are
 * found by file name in CeramicObjectsStorage.Textures.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garlarel.DataManagement;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Rendering.Universal;

namespace Garlarel.SceneManagement.DTOs
{
    public class CeramicMaterial
	{
		public int flags;
		public CeramicColor albedoColor;
		public CeramicMapInfo albedoMap;
		public CeramicMapInfo bumpMap;
		public CeramicTextureTransform texTransform;
		public float reflectionLevel;

		public float pbr_opacity;
		public float pbr_emission;
		public CeramicColor pbr_emission_color;
		public float pbr_metalness;
		public float pbr_base;
		public CeramicColor pbr_base_color;
		public float pbr_specular;
		public CeramicColor pbr_specular_color;
		public float pbr_roughness;
		public float pbr_specular_ior;
		public float pbr_transmittance;
		public CeramicColor pbr_transmittance_color;
		public float pbr_transmittance_depth;
		public float pbr_thin_film_thickness;
		public float pbr_thin_film_ior;

		/// <summary>
		/// The JSON keys contain spaces, so each slot is mapped by name. Each slot is a dictionary
		/// whose first enumerated entry is taken as the sub-material.
		/// </summary>
		[JsonProperty(PropertyName = "Material 0")]
		public Dictionary<string, CeramicMaterial> Material0;
		[JsonProperty(PropertyName = "Material 1")]
		public Dictionary<string, CeramicMaterial> Material1;
		[JsonProperty(PropertyName = "Material 2")]
		public Dictionary<string, CeramicMaterial> Material2;
		[JsonProperty(PropertyName = "Material 3")]
		public Dictionary<string, CeramicMaterial> Material3;

		public CeramicMapInfo WeightsMap;

		/// <summary>
		/// Builds a new four-entry list on every access, always in slot order. An empty slot gives
		/// (null, null), so index 0 always refers to Material0.
		/// </summary>
		public List<(string name, CeramicMaterial material)> SubMaterials => new()
		{
			(Material0?.Keys.FirstOrDefault(), Material0?.Values.FirstOrDefault()),
            (Material1?.Keys.FirstOrDefault(), Material1?.Values.FirstOrDefault()),
            (Material2?.Keys.FirstOrDefault(), Material2?.Values.FirstOrDefault()),
            (Material3?.Keys.FirstOrDefault(), Material3?.Values.FirstOrDefault()),
		};

		public Material ToUnityMaterial(string name, PresetPool presetPool, CeramicObjectsStorage objectsStorage, bool handleMultiMaterials)
		{
			Material unityMaterial;

			if (GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
			{
				Material baseMaterial;

				// The transparent preset is chosen only when there are no sub-materials, so a
				// layered material with opacity below 1 still gets a layered preset. For example,
				// with Material0 and Material1 set and the other slots null, Layered2DoubleSided
				// is chosen.
				if ((pbr_opacity < 1 || pbr_transmittance > 0) && Material0 == null)
				{
					baseMaterial = presetPool.Transparent;
				}
				else if (Material3 != null)
				{
					baseMaterial = presetPool.Layered4DoubleSided;
				}
				else if (Material2 != null)
				{
					baseMaterial = presetPool.Layered3DoubleSided;
				}
				else if (Material1 != null)
				{
					baseMaterial = presetPool.Layered2DoubleSided;
				}
				else
				{
					// With no sub-materials the double-sided preset is used; with only Material0
					// the Default preset is used.
					if (Material0 == null)
					{
						baseMaterial = presetPool.DoubleSided;
					}
					else
					{
						baseMaterial = presetPool.Default;
					}
				}

				// A missing preset is logged and null is returned, so callers have to handle a
				// null material.
				if (baseMaterial == null)
				{
					Debug.Log($"Can't get material.");
					return null;
				}

				// Copies the preset, so later property changes apply to this material and not to
				// the pool's asset.
				unityMaterial = new Material(baseMaterial) { name = name };

				if (handleMultiMaterials)
				{
					if (Material0 != null)
					{
						// _LayerCount is set to 4 whatever the number of filled slots.
						unityMaterial.SetFloat("_LayerCount", 4);
						int i = 0;

						// The layer index counts only non-null sub-materials. For example, with
						// slots 0 and 2 filled, they configure layers 0 and 1.
						foreach ((string subName, CeramicMaterial material) in SubMaterials)
						{
							if (material != null)
							{
								ConfigureHDMaterial(unityMaterial, material, objectsStorage, i);
								i++;
							}
						}

						// The layer mask texture is looked up by the file name of WeightsMap; if
						// it is not found, an error is logged and the material is returned without
						// a mask.
						string filename = Path.GetFileName(WeightsMap.filename);

						if (objectsStorage.Textures.TryGetValue(filename, out Texture map))
						{
							unityMaterial.SetTexture("_LayerMaskMap", map);
						}
						else
						{
							Debug.LogError($"Can't find texture {filename}.");
						}
					}
					else
					{
						ConfigureHDMaterial(unityMaterial, this, objectsStorage);
					}
				}
				else
				{
					if (Material0 != null)
					{
						// Without layer handling, the first sub-material sets every unsuffixed
						// property of the whole material.
						ConfigureHDMaterial(unityMaterial, SubMaterials[0].material, objectsStorage);
					}
					else
					{
						ConfigureHDMaterial(unityMaterial, this, objectsStorage);
					}
				}
			}
			else
			{
				if ((pbr_opacity < 1 || pbr_transmittance > 0) && Material0 == null)
				{
					unityMaterial = new Material(presetPool.Transparent) { name = name };
				}
				else
				{
					unityMaterial = new Material(presetPool.Default) { name = name };
				}

				if (handleMultiMaterials)
				{
					throw new System.NotImplementedException("Multi material support not implemented");
				}

				if (Material0 != null)
				{
					ConfigureLitMaterial(unityMaterial, SubMaterials[0].material, objectsStorage);
				}
				else
				{
					ConfigureLitMaterial(unityMaterial, this, objectsStorage);
				}
			}

			// URP and HDRP expose _BaseColor; other pipelines go through _Color.
			if (GraphicsSettings.renderPipelineAsset is UniversalRenderPipelineAsset ||
				GraphicsSettings.renderPipelineAsset is HDRenderPipelineAsset)
			{
				if (unityMaterial.HasProperty("_BaseColor"))
				{
					if (pbr_opacity < 1)
					{
						// Opacity is floored at 0.2, so opacity 0.05 gives alpha 0.2.
						// Transmittance applies only when opacity is 1 or more and is capped at
						// 0.8, so 0.9 gives alpha 1 - 0.8 = 0.2.
						float alpha = Mathf.Max(pbr_opacity, 0.2f);
						unityMaterial.SetColor("_BaseColor", unityMaterial.GetColor("_BaseColor") * new Color(1, 1, 1, alpha));
						unityMaterial.SetFloat("_Ior", pbr_specular_ior);
					}
					else if (pbr_transmittance > 0)
					{
						float alpha = Mathf.Min(pbr_transmittance, 0.8f);
						unityMaterial.SetColor("_BaseColor", unityMaterial.GetColor("_BaseColor") * new Color(1, 1, 1, 1 - alpha));
						unityMaterial.SetFloat("_Ior", pbr_specular_ior);
					}
				}

				// Emission sets color and intensity separately here and also scales the base color
				// alpha by 0.99; for example, alpha 1 becomes 0.99.
				if (pbr_emission > 0)
				{
					if (pbr_emission_color != null)
					{
						unityMaterial.SetColor("_EmissiveColor", pbr_emission_color.ToUnityColor());
					}

					unityMaterial.SetFloat("_EmissiveIntensity", pbr_emission);
					unityMaterial.SetColor("_BaseColor", unityMaterial.GetColor("_BaseColor") * new Color(1, 1, 1, 0.99f));
				}
			}
			else
			{
				// On other pipelines alpha is opacity or 1 - transmittance with no clamping, and
				// the emissive color is multiplied by the emission strength.
				if (unityMaterial.HasProperty("_Color"))
				{
					if (pbr_opacity < 1)
					{
						unityMaterial.SetColor("_Color", unityMaterial.GetColor("_Color") * new Color(1, 1, 1, pbr_opacity));
					}
					else if (pbr_transmittance > 0)
					{
						unityMaterial.SetColor("_Color", unityMaterial.GetColor("_Color") * new Color(1, 1, 1, 1 - pbr_transmittance));
					}
				}

				if (pbr_emission > 0)
				{
					if (pbr_emission_color != null)
					{
						unityMaterial.SetColor("_EmissiveColor", pbr_emission_color.ToUnityColor() * pbr_emission);
					}

					unityMaterial.SetColor("_BaseColor", unityMaterial.GetColor("_BaseColor") * new Color(1, 1, 1, 0.99f));
				}
			}

			return unityMaterial;
		}

		/// <summary>
		/// Fills URP Lit-style properties from the given ceramic material. Base color is multiplied
		/// per RGB channel by pbr_base, and smoothness is 1 - roughness, so roughness 0.3 gives
		/// 0.7.
		/// </summary>
		private void ConfigureLitMaterial(Material material, CeramicMaterial ceramicMaterial, CeramicObjectsStorage objectsStorage)
		{
			if (ceramicMaterial.pbr_base_color != null)
			{
				material.SetColor("_BaseColor", ceramicMaterial.pbr_base_color.ToUnityColor() * new Color(ceramicMaterial.pbr_base, ceramicMaterial.pbr_base, ceramicMaterial.pbr_base));
			}

			material.SetFloat("_Metallic", ceramicMaterial.pbr_metalness);
			material.SetFloat("_Smoothness", 1 - ceramicMaterial.pbr_roughness);

			if (ceramicMaterial.albedoMap != null)
			{
				string filename = Path.GetFileName(ceramicMaterial.albedoMap.filename);

				if (objectsStorage.Textures.TryGetValue(filename, out Texture map))
				{
					material.SetTexture("_BaseMap", map);
				}
				else
				{
					Debug.LogError($"Can't find texture {filename}.");
				}
			}

			if (ceramicMaterial.bumpMap != null)
			{
				string filename = Path.GetFileName(ceramicMaterial.bumpMap.filename);

				if (objectsStorage.Textures.TryGetValue(filename, out Texture map))
				{
					material.SetTexture("_BumpMap", map);
				}
				else
				{
					Debug.LogError($"Can't find texture {filename}.");
				}
			}
			else
			{
				// With no bump map, _BumpMap is cleared so the preset's normal map does not stay
				// on the copy.
				material.SetTexture("_BumpMap", null);
			}

			// Only translate and scale are applied, and only to _BaseMap; rotate and renderMatrix
			// are not read.
			if (ceramicMaterial.texTransform != null)
			{
				material.SetTextureOffset("_BaseMap", ceramicMaterial.texTransform.translate.ToUnityVector2());
				material.SetTextureScale("_BaseMap", ceramicMaterial.texTransform.scale.ToUnityVector2());
			}
		}

		/// <summary>
		/// Index -1 writes plain property names such as _BaseColor; a layer index n writes names
		/// with n appended, such as _BaseColor2. A null ceramic material logs a warning and leaves
		/// the material unchanged.
		/// </summary>
		private void ConfigureHDMaterial(Material material, CeramicMaterial ceramicMaterial, CeramicObjectsStorage objectsStorage, int index = -1)
		{
			if (ceramicMaterial == null)
			{
				Debug.LogWarning($"{material.name} doesn't have assigned ceramic material");
				return;
			}

			string suffix = index == -1 ? string.Empty : index.ToString();

			if (ceramicMaterial.pbr_base_color != null)
			{
				Color color = ceramicMaterial.pbr_base_color.ToUnityColor() * new Color(ceramicMaterial.pbr_base, ceramicMaterial.pbr_base, ceramicMaterial.pbr_base);

				// The HSV value grows by value times the pbr_metalness of this instance. For
				// example, V 0.5 with metalness 0.4 becomes 0.7.
				if (pbr_metalness > 0)
				{
					Color.RGBToHSV(color, out float hue, out float saturation, out float value);
					value += value * pbr_metalness;
					color = Color.HSVToRGB(hue, saturation, value);
				}

				material.SetColor("_BaseColor" + suffix, color);
			}

			material.SetFloat("_Metallic" + suffix, ceramicMaterial.pbr_metalness);
			material.SetFloat("_Smoothness" + suffix, 1 - ceramicMaterial.pbr_roughness);

			if (ceramicMaterial.albedoMap != null)
			{
				string filename = Path.GetFileName(ceramicMaterial.albedoMap.filename);

				// A missing albedo texture is logged and the other properties are still set.
				if (filename != null && objectsStorage.Textures.TryGetValue(filename, out Texture map))
				{
					material.SetTexture("_BaseColorMap" + suffix, map);
				}
				else
				{
					Debug.LogError($"Can't find texture {filename}.");
				}
			}

			if (ceramicMaterial.bumpMap != null)
			{
				string filename = Path.GetFileName(ceramicMaterial.bumpMap.filename);

				if (objectsStorage.Textures.TryGetValue(filename, out Texture map))
				{
					material.SetTexture("_NormalMap" + suffix, map);
				}
				else
				{
					Debug.LogError($"Can't find texture {filename}.");
				}
			}
			else
			{
				material.SetTexture("_NormalMap" + suffix, null);
			}

			if (ceramicMaterial.texTransform != null)
			{
				material.SetTextureOffset("_BaseColorMap" + suffix, ceramicMaterial.texTransform.translate.ToUnityVector2());
				material.SetTextureScale("_BaseColorMap" + suffix, ceramicMaterial.texTransform.scale.ToUnityVector2());
			}
		}
	}
}
