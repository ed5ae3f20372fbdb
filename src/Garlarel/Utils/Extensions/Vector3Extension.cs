/*
 * Copies a Vector3 with any of x, y or z replaced, where null keeps a component; With(z: 0)
 * flattens it onto the XY plane. ToVector4 widens it with the given w.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class Vector3Extension
    {
        public static Vector3 With(this Vector3 vector, float? x = null, float? y = null, float? z = null)
        {
            return new Vector3()
            {
                x = x ?? vector.x,
                y = y ?? vector.y,
                z = z ?? vector.z
            };
        }

        public static Vector4 ToVector4(this Vector3 vector3, float w)
        {
            return new Vector4(vector3.x, vector3.y, vector3.z, w);
        }
    }
}
