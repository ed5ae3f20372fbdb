/*
 * Internal enum of four border sides: up, down, left and right.
 */
namespace Garlarel
{
    internal enum BorderPointType
    {
        Up, Down, Left, Right
    }
}
