/*
 * Makes an object clickable. In Start, each renderer in the object or its children gets a
 * MeshCollider if it lacks one and is put on layer 11. Renderers whose names contain BlackWindow
 * or GreenWindow are skipped.
 */
using System.Linq;
using Garlarel;
using Selection;
using UnityEngine;

namespace SceneSelection
{
    public class SelectableObject : MonoBehaviour
    {
        public Surface Holder;
        public CanvasObject CanvasObject;
        public string BoxContainer;
        private MeshCollider[] MeshColliders;

        private void Start()
        {
            var meshRenderers = GetComponentsInChildren<MeshRenderer>();
            // Slots for skipped window renderers stay null.
            MeshColliders = new MeshCollider[meshRenderers.Length];

            for (int i = 0; i < meshRenderers.Length; i++)
            {
                if (!meshRenderers[i].name.Contains("BlackWindow") &&
                    !meshRenderers[i].name.Contains("GreenWindow"))
                {
                    MeshColliders[i] = meshRenderers[i].gameObject.GetComponent<MeshCollider>();
                    if (MeshColliders[i] == null)
                    {
                        MeshColliders[i] = meshRenderers[i].gameObject.AddComponent<MeshCollider>();
                    }

                    MeshColliders[i].gameObject.layer = 11;
                }
            }

            // Every descendant, window parts included, goes onto layer 11; the root itself does so
            // only if it has a qualifying renderer.
            SetLayer(transform);
        }

        private void SetLayer(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                child.gameObject.layer = 11;
                SetLayer(child);
            }
        }
    }
}
