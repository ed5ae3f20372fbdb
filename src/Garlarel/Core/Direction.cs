/*
 * Four compass directions, in clockwise order from N.
 */
namespace Garlarel.Core
{
    public enum Direction
    {
        N, E, S, W
    }
}
