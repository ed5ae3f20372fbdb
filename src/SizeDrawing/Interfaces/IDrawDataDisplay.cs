/*
 * Implementers show drawing data for a point given in world coordinates.
 */
using UnityEngine;

namespace SizeDrawing.Interfaces
{
    public interface IDrawDataDisplay
    {
        void SetDisplayData(Vector3 worldPosition);
    }
}
