/*
 * While the object is selected, draws the bounds of an IBounded component on the same object.
 * Local bounds are drawn as a wire box mapped through this transform, global bounds as an
 * axis-aligned box, each controlled by a Settings flag.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public class GizmoBoundsDrawer : MonoBehaviour
    {
        private IBounded _bounded;

        public Color Color;
        public Settings Settings;

        private void Awake()
        {
            // If Awake has not run or no IBounded is found, _bounded stays null and the gizmo
            // method draws nothing.
            _bounded = GetComponent<IBounded>();
        }

        protected void OnDrawGizmosSelected()
        {
            if (_bounded == null)
                return;

            Gizmos.color = Color;

            if (Settings.ShowLocalBoundsGizmos)
            {
                Bounds bounds = _bounded.CalculateLocalBounds();
                // Local bounds go through DrawTransformedWireCube, which applies this object's
                // position, rotation and scale to each corner.
                GizmoUtils.DrawTransformedWireCube(bounds.center, bounds.size, transform);
            }
            
            if (Settings.ShowGlobalBoundsGizmos)
            {
                Bounds bounds = _bounded.CalculateGlobalBounds();
                Gizmos.DrawWireCube(bounds.center, bounds.size);
            }
        }
    }
}
