/*
 * Exposes a bounds calculation in global, local and a given coordinate system.
 */
using UnityEngine;

namespace Garlarel
{
    public interface IBounded
    {
        Bounds CalculateGlobalBounds();
        Bounds CalculateLocalBounds();
        Bounds CalculateTransformedBounds(CoordinateSystem coordinateSystem);
    } 
}
