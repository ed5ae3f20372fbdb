/*
 * Base for components that drag things with the mouse. It projects the cursor onto a plane that
 * subclasses set, and it looks up the editor for a floor of the loaded building.
 */
using SceneSelection;
using UnityEngine;

namespace Garlarel
{
    public class BaseMouseMover : MonoBehaviour
    {
        protected Camera Camera;
        protected Plane Plane;

        protected virtual void Start()
        {
            // Camera.main is read once here, so subclasses must call base.Start().
            Camera = Camera.main;
        }

        protected Vector3 GetMousePoint()
        {
            Ray ray = Camera.ScreenPointToRay(Input.mousePosition);
            // The point is taken at the distance Raycast reports, whether or not it reports a hit.
            Plane.Raycast(ray, out float distance);
            return ray.GetPoint(distance);
        }

        /// <summary>
        /// Returns the first editor whose Floor is the given floor, or null if none matches.
        /// </summary>
        protected FloorEditor GetFloorEditor(Floor floor)
        {
            FloorEditor editor = null;

            foreach (var floorEditor in SceneLoader.LoadedBuilding.FloorEditors)
            {
                if(floorEditor.Floor == floor)
                {
                    editor = floorEditor;
                    break;
                }
            }
            return editor;
        }
    }
}
