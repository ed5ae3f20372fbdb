/*
 * Keeps a pool of point lights matched to the grid positions that GridCreator computes for a
 * surface. UpdateGrid drops destroyed lights, then creates or deletes lights through LightManager
 * until the pool size equals the position count, and finally moves pool light i to position i.
 * Awake sets the static Instance and creates the pool, so UpdateGrid can only run after Awake.
 */
using Garlarel.Utils.Extensions;
using Garlarel.SceneManagement.DTOs;
using Lighting;
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.Lighting
{
    public class LightGrid : MonoBehaviour
    {
        public static LightGrid Instance;

        private List<Light> _lightPool;

        public int LightPower;
        public Vector2 Step;

        private void Awake()
        {
            Instance = this;
            _lightPool = new List<Light>();
        }

        public void UpdateGrid(Surface surface)
        {
            for (int i = 0; i < _lightPool.Count; i++)
            {
                if (_lightPool[i] == null)
                {
                    // Stepping i back after RemoveAt stops the element that slid into slot i from
                    // being skipped.
                    _lightPool.RemoveAt(i);
                    i--;
                }
            }

            var lightPositions = GridCreator.CreateGrid(surface, LightDensityField.Density, LightDensityField.Density);

            // At most one of the two counts is nonzero: with 5 pooled lights and 3 positions,
            // addCount is 0 and removeCount is 2.
            var addCount = Mathf.Max(0, lightPositions.Length - _lightPool.Count);
            var removeCount = Mathf.Max(0, _lightPool.Count - lightPositions.Length);

            LightManager.AddPointLights("Grid Light", LightPower, Vector3.zero, addCount);

            for (int i = 0; i < addCount; i++)
            {
                // Walks backwards from the end of LoadedSceneData.Lights and takes addCount
                // entries as the new lights.
                _lightPool.Add(LoadedSceneData.Lights[LoadedSceneData.Lights.Count - 1 - i].Item1);
            }

            for (int i = 0; i < removeCount; i++)
            {
                var light = _lightPool[_lightPool.Count - 1];
                int lightIndex = -1;

                foreach (var (j, data) in LoadedSceneData.Lights.Enumerate())
                {
                    if (data.Item1 == light)
                    {
                        lightIndex = j;
                        break;
                    }
                }

                _lightPool.RemoveAt(_lightPool.Count - 1);
                LightManager.DeleteLight(lightIndex);
            }

            foreach (var (i, position) in lightPositions.Enumerate<Vector3>())
            {
                _lightPool[i].transform.position = position;
            }
        }
    }
}
