/*
 * Coordinate-system owner that also carries a settable Bounds value.
 */
using UnityEngine;

namespace Garlarel
{
    public interface ITransformedBounds : ICoordSystemOwner
    {
        Bounds InterfaceBounds { get; set; }
    }
}
