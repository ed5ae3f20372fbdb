/*
 * Shaped object with a material that also exposes its Transform.
 */
using UnityEngine;

namespace Garlarel
{
    public interface IPolygonWithMaterial : IShaped, IObjectWithMaterial
    {
        Transform Transform { get; }
    }
}
