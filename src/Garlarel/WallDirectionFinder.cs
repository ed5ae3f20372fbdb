/*
 * Returns the world vector along an oriented wall: source start-to-end, negated when not
 * codirectional.
 */
using UnityEngine;
namespace Garlarel
{
    public static class WallDirectionFinder
    {
        public static Vector3 FindDirection(OrientedWall wall)
        {
            Vector3 startOrientation = wall.Source.EndCorner.Position - wall.Source.StartCorner.Position;
            return wall.Codirectional ? startOrientation : -startOrientation;
        }
    }
}
