/*
 * Static helpers that add, reconfigure and remove lights in LoadedSceneData.Lights, a list pairing
 * each created light with the CeramicLight description it came from. Adding builds a description,
 * has a CeramicLightLoader turn it into a light, and appends the pair. The loader is looked up in
 * the scene on first use unless LightLoader was already assigned. Indexes passed in are positions
 * in that shared list.
 */
using System;
using Garlarel.SceneManagement.Loading;
using UnityEngine;
using Garlarel.SceneManagement.DTOs;

namespace Garlarel.Lighting
{
    public static class LightManager
    {
      
        
        public static CeramicLightLoader LightLoader;
        
   

        public static int GetCount(CeramicLightType type)
        {
            int count = 0;
            foreach (var light in LoadedSceneData.Lights)
            {
                if (light.Item2.type == type)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Position and rotation go into a TRS matrix with unit scale, which is stored on the
        /// description. The created light's shadow near plane is then set to 0.01.
        /// </summary>
        private static void AddLight(string name, float power, CeramicLightType type, Vector3 position,
            Quaternion rotation)
        {
            if (LightLoader == null)
            {
                LightLoader = UnityEngine.Object.FindObjectOfType<CeramicLightLoader>();
            }

            var matrix = new Matrix4x4();
            matrix.SetTRS(position, rotation, Vector3.one);
            var light = new CeramicLight
            {
                name = name,
                type = type,
                power = power,
                matrix = CeramicMatrix4x4.FromUnityMatrix4x4(matrix)
            };

            var ceramicLight = LightLoader.Load(light);
            ceramicLight.shadowNearPlane = 0.01f;

            LoadedSceneData.Lights.Add((ceramicLight, light));
        }

        public static void AddDirectionalLight(string name, float power, Vector3 position, Quaternion rotation)
        {
            AddLight(name, power, CeramicLightType.Directional, position, rotation);
        }

        public static void AddPointLights(string name, float power, params Vector3[] positions)
        {
            foreach (var position in positions)
            {
                AddLight(name, power, CeramicLightType.Point, position, Quaternion.identity);
            }
        }

        /// <summary>
        /// Adds count lights at the same position. A count of zero or less adds none.
        /// </summary>
        public static void AddPointLights(string name, float power, Vector3 position, int count)
        {
            for (int i = 0; i < count; i++)
            {
                AddLight(name, power, CeramicLightType.Point, position, Quaternion.identity);
            }
        }

        /// <summary>
        /// Sets the given power on each listed description and reapplies it to its existing light
        /// through the loader. An index outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public static void ConfigureLights(float power, params int[] indexes)
        {
            if (LightLoader == null)
            {
                LightLoader = UnityEngine.Object.FindObjectOfType<CeramicLightLoader>();
            }

            foreach (var index in indexes)
            {
                var tuple = LoadedSceneData.Lights[index];
                var light = tuple.Item1;
                var description = tuple.Item2;
                description.power = power;
                LightLoader.ConfigureLight(description, light);
            }
        }

        /// <summary>
        /// Destroys the light's game object and removes its entry, so every later index shifts down
        /// by one.
        /// </summary>
        public static void DeleteLight(int index)
        {
            UnityEngine.Object.Destroy(LoadedSceneData.Lights[index].Item1.gameObject);
            LoadedSceneData.Lights.RemoveAt(index);
        }

        /// <summary>
        /// Always leaves at least two lights: with two or fewer it returns at once. A light not in
        /// the list makes FindIndex return -1, and the index overload then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void DeleteLight(Light light)
        {
            if (LoadedSceneData.Lights.Count <= 2)
            {
                return;
            }

            DeleteLight(LoadedSceneData.Lights.FindIndex(x => x.Item1 == light));
        }
    }
}
