using Garlarel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SizeDrawing.Inputs
{
    /// <summary>
    /// The mouse point on the current floor plane; FloorsBuilder snaps it (grid, screen axes, corners).
    /// </summary>
    public class SetPointCommand
    {
        public Vector3 Execute()
        {
            return MousePointOnFloor();
        }

        public bool IsClickOnUI()
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }

        internal static Vector3 MousePointOnFloor()
        {
            Camera camera = SizeDrawController.Camera != null ? SizeDrawController.Camera : Camera.main;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            // Like BaseMouseMover, a ray that misses the plane gives a point off the plane.
            SceneLoader.LoadedBuilding.Plane.Raycast(ray, out float distance);
            return ray.GetPoint(distance);
        }
    }
}
