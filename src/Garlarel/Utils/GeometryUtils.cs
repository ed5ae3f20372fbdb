/*
 * Returns a triangle's incenter as the average of the vertices, each weighted by the length of its
 * opposite side.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class GeometryUtils
    {
        public static Vector3 GetTriangleIncenter(this Vector3 first, Vector3 second, Vector3 third)
        {
            float sideOne = Vector3.Distance(second, third);
            float sideTwo = Vector3.Distance(first, third);
            float sideThree = Vector3.Distance(first, second);
            float perimeter = sideOne + sideTwo + sideThree;

            // Three coincident points give a zero perimeter, so the shared point is returned
            // instead of dividing by zero.
            if (perimeter == 0)
                return first;
            
            // For (0,0,0), (4,0,0) and (0,3,0), the sides are 5, 3 and 4, so the result is
            // (12,12,0)/12 = (1,1,0).
            return (first * sideOne + second * sideTwo + third * sideThree) / perimeter;
        }
    }
}
