/*
 * Three boolean set operations: union, intersection and difference.
 */
namespace Garlarel
{
    public enum BooleanOperation
    {
        Union,
        Intersection,
        Difference
    }
}
