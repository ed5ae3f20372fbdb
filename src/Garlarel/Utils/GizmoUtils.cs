/*
 * Gizmo helpers: a wire box whose corners are mapped through a Transform so it follows rotation
 * and scale, and a line drawn in segments whose color blends between two colors.
 */
using Garlarel.Utils.Extensions;
using UnityEngine;

namespace Garlarel.Utils
{
    public static class GizmoUtils
    {
        /// <summary>
        /// The four W corners all take +z of the half size and the four P corners all take -z. Of
        /// the twelve lines, the first four loop around the W face, the next four loop around the P
        /// face, and the last four join matching corners across the two faces.
        /// </summary>
        public static void DrawTransformedWireCube(Vector3 center, Vector3 size, Transform transform)
        {
            Vector3 halfSize = size / 2f;
            Vector3 vertexWpp = transform.TransformPoint(center + halfSize);
            Vector3 vertexWpm = transform.TransformPoint(center - halfSize.With(z: -halfSize.z));
            Vector3 vertexWmp = transform.TransformPoint(center + halfSize.With(y: -halfSize.y));
            Vector3 vertexWmm = transform.TransformPoint(center + halfSize.With(x: -halfSize.x));
            Vector3 vertexPpp = transform.TransformPoint(center + halfSize.With(z: -halfSize.z));
            Vector3 vertexPpm = transform.TransformPoint(center - halfSize.With(x: -halfSize.x));
            Vector3 vertexPmp = transform.TransformPoint(center - halfSize);
            Vector3 vertexPmm = transform.TransformPoint(center - halfSize.With(y: -halfSize.y));
            Gizmos.DrawLine(vertexWpp, vertexWmp);
            Gizmos.DrawLine(vertexWmp, vertexWpm);
            Gizmos.DrawLine(vertexWpm, vertexWmm);
            Gizmos.DrawLine(vertexWmm, vertexWpp);
            Gizmos.DrawLine(vertexPpp, vertexPpm);
            Gizmos.DrawLine(vertexPpm, vertexPmp);
            Gizmos.DrawLine(vertexPmp, vertexPmm);
            Gizmos.DrawLine(vertexPmm, vertexPpp);
            Gizmos.DrawLine(vertexWpp, vertexPpp);
            Gizmos.DrawLine(vertexWmp, vertexPpm);
            Gizmos.DrawLine(vertexWpm, vertexPmp);
            Gizmos.DrawLine(vertexWmm, vertexPmm);
        }
        
        public static void DrawGradientLine(Vector3 from, Vector3 to, Color fromColor, Color toColor, float step = 0.1f)
        {
            // Each segment runs from t to t + step and takes the blended color at t. With step
            // 0.3, t is 0, 0.3, 0.6 and 0.9, and the last segment still ends at `to` because
            // Vector3.Lerp clamps t to 1. Gizmos.color is left at the last segment's color.
            step = Mathf.Clamp01(step);
            
            for (float t = 0; t < 1; t += step)
            {
                Gizmos.color = Color.Lerp(fromColor, toColor, t);
                Gizmos.DrawLine(Vector3.Lerp(from, to, t), Vector3.Lerp(from, to, t + step));
            }
        }
    }
}
