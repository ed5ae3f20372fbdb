/*
 * Exposes the CoordinateSystem that the implementing object owns.
 */
namespace Garlarel
{
    public interface ICoordSystemOwner
    {
        CoordinateSystem CoordinateSystem { get; }
    }
}
