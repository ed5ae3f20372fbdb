using System.Collections.Generic;

namespace Garlarel
{
    /// <summary>
    /// Contours fixed together with the coordinate system they are given in, e.g. a snapshot of a
    /// window taken before it is edited.
    /// </summary>
    public class TransformedContour : ITransformedContour
    {
        public CoordinateSystem CoordinateSystem { get; }
        public List<Contour> Contours;

        public TransformedContour(List<Contour> contours, CoordinateSystem coordinateSystem)
        {
            Contours = contours;
            CoordinateSystem = coordinateSystem;
        }

        public List<Contour> GetContours()
        {
            return Contours;
        }
    }
}
