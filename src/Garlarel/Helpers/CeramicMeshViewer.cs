/*
 * Fetches one mesh file from MeshUrl on Start, builds it into a GameObject hierarchy, and can
 * surround it with point lights. The fetch goes through a new WebRequestDataProvider, the stream
 * goes to MeshLoader, and each resulting Unity Mesh gets its own child object rendered with the
 * Material field. The total time taken is logged at the end.
 */
using System;
using System.IO;
using Garlarel.DataManagement;
using Garlarel.Exceptions;
using Garlarel.SceneManagement.Loading;
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.Helpers
{
    public class CeramicMeshViewer : MonoBehaviour
    {
        public CeramicMeshLoader MeshLoader;
        public string MeshUrl;
        public Material Material;
        public bool SetLights;

        /// <summary>
        /// Start returns to Unity at the first await, and the rest runs when the fetch completes.
        /// </summary>
        private async void Start()
        {
            var dataProvider = new WebRequestDataProvider();

            var startTime = DateTime.Now;
            Stream stream;
            try
            {
                stream = await dataProvider.GetStreamAsync(MeshUrl);
            }
            catch (CeramicMeshLoadingException e)
            {
                // Logs the byte position with the inner exception when there is one, and otherwise
                // with the message. In either case nothing is built.
                if (e.InnerException != null)
                {
                    Debug.LogError($"Error while loading mesh. Position: {e.ByteNumber}, Inner exception: \"{e.InnerException}\".");
                    Debug.LogException(e.InnerException);
                }
                else
                {
                    Debug.LogError($"Error while loading mesh. Position: {e.ByteNumber}. \"{e.Message}\".");
                }
   
                return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }

            var multiMeshes = MeshLoader.Load(stream);

            // The root is named Mesh. It gets one unnamed child per multi-mesh with a non-null
            // Meshes list, and one grandchild per Mesh holding its renderer and filter. SetParent
            // with false keeps each child at identity relative to its parent.
            var meshHierarchy = new GameObject("Mesh");
            foreach (var multiMesh in multiMeshes)
            {
                var meshes = multiMesh.Meshes;
                if (meshes == null)
                {
                    continue;
                }

                var meshGob = new GameObject();
                meshGob.transform.SetParent(meshHierarchy.transform, false);

                foreach (var mesh in meshes)
                {
                    var subMeshGob = new GameObject();
                    subMeshGob.transform.SetParent(meshGob.transform, false);

                    var meshRenderer = subMeshGob.AddComponent<MeshRenderer>();
                    meshRenderer.material = Material;

                    var meshFilter = subMeshGob.AddComponent<MeshFilter>();
                    meshFilter.sharedMesh = mesh;
                }
            }

            if (SetLights)
            {
                var lightsGob = new GameObject { name = "Lights" };

                var meshBounds = meshHierarchy.CalculateGlobalBounds();
                // One point light goes at each corner of the world bounds of everything under the
                // root.
                var lightPositions = meshBounds.GetCorners();

                foreach (var position in lightPositions)
                {
                    var lightgob = new GameObject { name = "Light" };
                    var light = lightgob.AddComponent<Light>();
                    light.type = LightType.Point;
                    light.transform.position = position;
                    lightgob.transform.SetParent(lightsGob.transform, true);
                }

                // The lights keep their world positions when parented under an object at the
                // origin. Scaling that parent by 2 therefore doubles each light's distance from
                // the world origin, so a corner at (1, 0, 3) ends up at (2, 0, 6).
                lightsGob.transform.localScale = new Vector3(2, 2, 2);
            }


            Debug.Log($"Loaded in {DateTime.Now - startTime}.");
        }
    }
}
