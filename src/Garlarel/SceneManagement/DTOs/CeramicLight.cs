/*
 * Light record from scene data that configures an existing Unity light, either built-in or HDRP.
 * Both paths share the name, intensity and transform setup in ConfigureUnityLightBase. Any type
 * other than Directional becomes a point light.
 */
using Garlarel.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicLight
	{
		public string name;
		public CeramicLightType type;
		public float power;
		public CeramicMatrix4x4 matrix;
		public float quadAtt;
		public float envLight;
		public float isWindowLight;
		public bool fakeLight;

		private void ConfigureUnityLightBase(Light light)
		{
			light.name = name;
			// The base intensity is power divided by 3; the HDRP path then sets power times 20 on
			// its additional data. For example, power 3 gives 1 here and 60 in HDRP.
			light.intensity = power / 3f;
			light.transform.SetFromMatrix(matrix.ToUnityMatrix());
		}

		public void ConfigureUnityLight(Light light)
		{
			ConfigureUnityLightBase(light);
			light.type = type == CeramicLightType.Directional ? LightType.Directional : LightType.Point;
		}

		public void ConfigureHDUnityLight(Light light)
		{
			ConfigureUnityLightBase(light);
			// Reuses an existing HDAdditionalLightData or adds one, so repeated calls don't stack
			// components.
			HDAdditionalLightData lightData = light.GetComponent<HDAdditionalLightData>();
			if (lightData == null)
			{
				lightData = light.gameObject.AddComponent<HDAdditionalLightData>();
			}

			lightData.type = type == CeramicLightType.Directional ? HDLightType.Directional : HDLightType.Point;
			lightData.intensity = power * 20;
		}
	}
}
