/*
 * Renders one or more objects off-screen into a new Texture2D, using the Camera and Light on this
 * GameObject. Both components stay disabled except during the render. The objects are moved
 * temporarily onto the "Preview" layer, which is the only layer the camera draws. The camera is
 * framed on their combined bounds, and the image is rendered into a reused RenderTexture and read
 * back. The objects' previous layers are restored before the pixels are read.
 */
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.Preview
{
    public class PreviewGenerator : MonoBehaviour
    {
        private int _previewLayer;

        private Camera _camera;
        private Light _light;
        private RenderTexture _renderTexture;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
            _camera.enabled = false;

            _light = GetComponent<Light>();
            _light.enabled = false;

            _previewLayer = LayerMask.NameToLayer("Preview");

            _camera.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_previewLayer));
        }

        public Texture2D MakePreview(GameObject objectToPreview, Vector3 offset, int width, int height,
            Color backgroundColor, Vector3 pivotOffset, 
            float lightPower = 0.0f,  float lightRange = 0.0f)
        {
            // The single-object overload wraps the object in an array; its offset is used as the
            // view direction.
            return MakePreview(new GameObject[] { objectToPreview }, offset, width, height, 
                backgroundColor, pivotOffset, 
                lightPower, lightRange);
        }

        public Texture2D MakePreview(GameObject[] objectsToPreview, Vector3 direction, int width, int height,
            Color backgroundColor, Vector3 pivotOffset,
            float lightPower = 0.0f, float lightRange = 0.0f)
        {
            // The render texture is reused while the requested size is unchanged and rebuilt with
            // 16x antialiasing when the size changes.
            if (_renderTexture == null || _renderTexture.width != width || _renderTexture.height != height)
            {
                _renderTexture = new RenderTexture(width, height, 1);
                _renderTexture.antiAliasing = 16;
            }

            var previousLayers = new List<List<int>>();

            // The bounds start at the first object's position with zero size, so objectsToPreview
            // needs at least one element, and objects without renderers still widen the bounds by
            // their position.
            Bounds bounds = new Bounds(objectsToPreview[0].transform.position, Vector3.zero);

            foreach(var go in objectsToPreview)
            {
                // The returned layers are stored by object index so that the loop after rendering
                // can restore them.
                previousLayers.Add(go.SetLayerRecursively(_previewLayer));

                var renderers = go.GetComponentsInChildren<Renderer>();

                if (renderers == null || renderers.Length == 0)
                {
                    bounds.Encapsulate(go.transform.position);
                }
                else
                {
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer != null)
                        {
                            bounds.Encapsulate(renderer.bounds);
                        }
                    }
                }
            }

            _light.enabled = true;
            _light.intensity = lightPower;
            _light.range = lightRange;

            // The distance fits the bounds' half-diagonal into half the vertical field of view: an
            // extents magnitude of 1 with a 60° field of view gives 1 / tan 30° ≈ 1.73.
            var dist = bounds.extents.magnitude / Mathf.Tan(_camera.fieldOfView / 2 * Mathf.Deg2Rad);
            _camera.transform.position = bounds.center + direction.normalized * dist;
            _camera.transform.LookAt(bounds.center + pivotOffset);

            _camera.enabled = true;
            _camera.clearFlags = CameraClearFlags.SolidColor;
            _camera.backgroundColor = backgroundColor;

            // The target texture is set only around Render, so the camera never draws to it at
            // other times.
            _camera.targetTexture = _renderTexture;
            _camera.Render();
            _camera.targetTexture = null;

            _camera.enabled = false;
            _light.enabled = false;

            foreach(var (i, go) in objectsToPreview.Enumerate())
            {
                go.SetLayersRecursively(previousLayers[i], true);
            }


            // ReadPixels copies from the active RenderTexture, so it is made active first and
            // reset afterwards; Apply(true) uploads the pixels and regenerates mipmaps.
            RenderTexture.active = _renderTexture;
            Texture2D previewTexture = new Texture2D(width, height, TextureFormat.RGB24, true);
            previewTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            previewTexture.Apply(true);
            RenderTexture.active = null;

            return previewTexture;
        }
    }
}
