/*
 * Doorway shape: a side contour, a float Position and its surfaces.
 */
using System.Collections.Generic;

namespace Garlarel
{
    public interface IDoorway
    {
        Contour GetSideShape();
        float Position { get; }
        List<DoorwaySurface> Surfaces { get; }
    }
}
