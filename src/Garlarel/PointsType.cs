/*
 * Internal enum for horizontal versus vertical point sets.
 */
namespace Garlarel
{
    internal enum PointsType
    {
        Horizontal, Vertical
    }
}
