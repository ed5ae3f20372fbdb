/*
 * Puts a line on the game object of a data item's mesh. The subclass supplies the points, the
 * start and end widths and the material, and SetData copies them onto that object's LineRenderer.
 */
using UnityEngine;

namespace Garlarel
{
    public abstract class AbstractCenterLinesBuilder<T> where T:IMeshContainer
    {
        protected abstract Vector3[] GetPositions(T data, out float startWidth, out float endWidth);
        protected abstract Material Material { get; }

        public void SetData(T data)
        {
            // An existing LineRenderer is reused, so calling SetData again updates one line
            // instead of adding components.
            var centerLine = data.Mesh.gameObject.GetComponent<LineRenderer>();
            if (centerLine == null)
                centerLine = data.Mesh.gameObject.AddComponent<LineRenderer>();

            Vector3[] positions = GetPositions(data, out float startWidth, out float endWidth);
            centerLine.positionCount = positions.Length;
            centerLine.SetPositions(positions);
            centerLine.material = Material;
            centerLine.startWidth = startWidth;
            centerLine.endWidth = endWidth;
        }
    }
}
