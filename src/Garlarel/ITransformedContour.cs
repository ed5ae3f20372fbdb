/*
 * Coordinate-system owner that supplies a list of contours.
 */
using System.Collections.Generic;

namespace Garlarel
{
    public interface ITransformedContour : ICoordSystemOwner
    {
        List<Contour> GetContours();
    }
}
