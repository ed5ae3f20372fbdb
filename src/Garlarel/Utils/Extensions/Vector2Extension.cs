/*
 * Vector2 helpers. With copies the vector with x or y replaced, and null keeps a component.
 * ToVector3 and ToVector4 widen it by appending the given components, so (1,2).ToVector3(5) is
 * (1,2,5).
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class Vector2Extension
    {
        public static Vector2 With(this Vector2 vector, float? x = null, float? y = null)
        {
            return new Vector2()
            {
                x = x ?? vector.x,
                y = y ?? vector.y
            };
        }

        public static Vector3 ToVector3(this Vector2 vector2, float z)
        {
            return new Vector3(vector2.x, vector2.y, z);
        }
        
        public static Vector4 ToVector4(this Vector2 vector2, float z, float w)
        {
            return new Vector4(vector2.x, vector2.y, z, w);
        }

    }
}
