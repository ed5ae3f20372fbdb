/*
 * Base for drawing lines over a mesh: SetData reuses or adds a LineRenderer on the mesh's object,
 * then fills it with the points, widths and material a subclass supplies.
 */
using UnityEngine;

namespace Garlarel.GarlarelWeb
{
    public abstract class AbstractCenterLinesBuilder<T> where T : IMeshContainer
    {
        public void SetData(T data)
        {
            // Reusing an existing renderer makes repeated calls redraw in place.
            var renderer = data.Mesh.gameObject.GetComponent<LineRenderer>();

            if (renderer == null)
            {
                renderer = data.Mesh.gameObject.AddComponent<LineRenderer>();
            }

            var points = GetPositions(data, out float startWidth, out float endWidth);

            renderer.positionCount = points.Length;
            renderer.SetPositions(points);
            renderer.material = Material;
            renderer.startWidth = startWidth;
            renderer.endWidth = endWidth;
        }

        protected abstract Vector3[] GetPositions(T data, out float startWidth, out float endWidth);

        protected abstract Material Material { get; }
    }
}
