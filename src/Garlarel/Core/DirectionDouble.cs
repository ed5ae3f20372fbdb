/*
 * Eight compass directions, clockwise from N, including the diagonals.
 */
namespace Garlarel.Core
{
    public enum DirectionDouble
    {
        N, NE, E, SE, S, SW, W, NW
    }
}
