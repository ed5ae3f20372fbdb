using System.Collections.Generic;
using UnityEngine;

namespace Lighting
{
    /// <summary>
    /// Draws the points collected in PointsToDraw (e.g. the light grid) as gizmos.
    /// </summary>
    public class GizmosDrawer : MonoBehaviour
    {
        public static List<(Vector3, Color)> PointsToDraw = new List<(Vector3, Color)>();
        public float Radius = 0.05f;

        private void OnDrawGizmos()
        {
            foreach (var (point, color) in PointsToDraw)
            {
                Gizmos.color = color;
                Gizmos.DrawSphere(point, Radius);
            }
        }
    }
}
