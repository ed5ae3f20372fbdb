/*
 * Merges the world-space bounds of every Renderer returned by GetComponentsInChildren, which
 * searches the renderer's own game object as well as its children, into one box that encloses them
 * all.
 */
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class MeshRendererExtension
    {
        public static Bounds GetBoundsIncludingChildren(this MeshRenderer renderer)
        {
            var renderers = renderer.GetComponentsInChildren<Renderer>();
            if (renderers == null || renderers.Length == 0)
            {
                return new Bounds();
            }

            Bounds? bounds = null;
            foreach (var r in renderers)
            {
                // The first renderer seeds the box so that the origin is not included. Bounds is a
                // struct, so Encapsulate works on a copy that is then stored back.
                if (!bounds.HasValue)
                {
                    bounds = r.bounds;
                }
                else
                {
                    var value = bounds.Value;
                    value.Encapsulate(r.bounds);
                    bounds = value;
                }
            }

            return bounds.Value;
        }
    }
}
