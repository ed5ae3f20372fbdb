/*
 * Keeps a local frame as a matrix paired with its inverse, so points and vectors convert both ways
 * without inverting on each call. Every constructor and SetCenter go through SetMatrix, which
 * keeps the two matrices in step.
 */
using Garlarel.Utils.Extensions;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// A local frame (axes and origin) held as a local-to-global matrix; contours lie in its XY
    /// plane. Axes given as vectors are normalized but not made orthogonal.
    /// </summary>
    public class CoordinateSystem
    {
        /// <summary>
        /// Builds a new identity frame on each access.
        /// </summary>
        public static CoordinateSystem Global => new CoordinateSystem(Matrix4x4.identity);

        public Matrix4x4 LocalToGlobal { get; private set; }
        public Matrix4x4 GlobalToLocal { get; private set; }
        public Quaternion Rotation => LocalToGlobal.ExtractRotation();
        /// <summary>
        /// The normal is the local Z axis in world space and the plane passes through the origin:
        /// this is the XY plane that contours lie in.
        /// </summary>
        public Plane Plane => new Plane((Vector3)LocalToGlobal.GetColumn(2), LocalToGlobal.ExtractPosition());

        public CoordinateSystem(Matrix4x4 localToGlobal)
        {
            SetMatrix(localToGlobal);
        }

        /// <summary>
        /// Parameter order differs from column order: right becomes local X, up local Y, forward
        /// local Z and center the origin. A floor frame that passes Vector3.back as up maps local Y
        /// to world -Z.
        /// </summary>
        public CoordinateSystem(Vector3 center, Vector3 up, Vector3 right, Vector3 forward)
        {
            SetMatrix(new Matrix4x4(right.normalized, up.normalized, forward.normalized, new Vector4(center.x, center.y, center.z, 1)));
        }

        public static CoordinateSystem FromTransform(Transform transform)
        {
            return new CoordinateSystem(transform.localToWorldMatrix);
        }

        public Vector3 TransformPoint(Vector3 point) => LocalToGlobal.MultiplyPoint3x4(point);

        public Vector3 InverseTransformPoint(Vector3 point) => GlobalToLocal.MultiplyPoint3x4(point);

        public Vector3 TransformVector(Vector3 vector) => LocalToGlobal.MultiplyVector(vector);

        public Vector3 InverseTransformVector(Vector3 vector) => GlobalToLocal.MultiplyVector(vector);

        /// <summary>
        /// Takes a point given in the source system into this one.
        /// </summary>
        public Vector3 TransformPointFromCoordSys(Vector3 point, CoordinateSystem source) =>
            InverseTransformPoint(source.TransformPoint(point));

        /// <summary>
        /// The point is read with z 0, and the result drops its local z.
        /// </summary>
        public Vector2 TransformPointFromCoordSys(Vector2 point, CoordinateSystem source) =>
            InverseTransformPoint(source.TransformPoint(point));

        /// <summary>
        /// Moves the origin only; the axes stay and the inverse is rebuilt.
        /// </summary>
        public void SetCenter(Vector3 center)
        {
            var matrix = LocalToGlobal;
            matrix.SetColumn(3, new Vector4(center.x, center.y, center.z, 1));
            SetMatrix(matrix);
        }

        private void SetMatrix(Matrix4x4 localToGlobal)
        {
            LocalToGlobal = localToGlobal;
            GlobalToLocal = localToGlobal.inverse;
        }
    }
}
