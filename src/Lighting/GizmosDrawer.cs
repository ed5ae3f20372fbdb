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
        public float Size = 0.1f;

        private void OnDrawGizmos()
        {
            foreach (var (point, color) in PointsToDraw)
            {
                Gizmos.color = color;
                Gizmos.DrawCube(point, Vector3.one * Size);
            }
        }
    }
}
