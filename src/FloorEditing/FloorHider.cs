/*
 * Shows or hides everything on a floor. Every wall mesh has only its own GameObject toggled. Each
 * room's ceiling, ground and ground-contour wall meshes are toggled together with the objects
 * registered under their surface GUID and the meshes of their surface boxes. Any entry without a
 * mesh is skipped entirely, so its surface objects and boxes keep their current state.
 */
using System.Collections.Generic;
using UnityEngine;
using Garlarel;
using Garlarel.RoomBuilderModule.Parts;

namespace FloorEditing
{
    /// <summary>
    /// Floors/buildings visibility toggling.
    /// </summary>
    public static class FloorHider
    {
        /// <summary>
        /// Sets value of floor visibility
        /// </summary>
        /// <param name="floor">Floor to update visibility</param>
        /// <param name="value">Whether floor should be visible</param>
        public static void SetFloorVisibility(Floor floor, bool value)
        {
            foreach (Wall item in floor.Walls)
            {
                if (item.Mesh != null)
                {
                    item.Mesh.gameObject.SetActive(value);
                }
            }

            foreach (Room item in floor.Rooms)
            {
                if (item.Ceiling.Mesh != null)
                {
                    SetVisibilityToComponent(item.Ceiling.Mesh.gameObject, item.Ceiling.Surface, value);
                }
                if (item.Ground.Mesh != null)
                {
                    SetVisibilityToComponent(item.Ground.Mesh.gameObject, item.Ground.Surface, value);
                }
                foreach (OrientedWall wall in item.Ground.Walls)
                {
                    if (wall.Mesh != null)
                    {
                        SetVisibilityToComponent(wall.Mesh.gameObject, wall.Surface, value);
                    }
                }
            }
        }

        /// <summary>
        /// The mesh object is toggled first, then the GUID-registered objects, then the boxes.
        /// surface.Boxes must not be null, because it is enumerated.
        /// </summary>
        private static void SetVisibilityToComponent(GameObject obj, Surface surface, bool value)
        {
            obj.SetActive(value);
            SetVisibilityToObjects(surface.Guid, value);
            SetVisibilityToBoxes(surface.Boxes, value);
        }

        private static void SetVisibilityToObjects(string guid, bool value)
        {
            // A surface without a GUID has no registered objects, so the lookup is skipped.
            if (guid == null) return;

            List<GameObject> goList;
            // A GUID with no entry simply toggles nothing.
            if (GuidDictionary.SurfaceObjects.TryGetValue(guid, out goList))
            {
                foreach (GameObject item in goList)
                {
                    item.SetActive(value);
                }
            }
        }

        private static void SetVisibilityToBoxes(List<Box> boxes, bool value)
        {
            foreach (Box box in boxes)
            {
                if (box.Mesh != null)
                {
                    box.Mesh.gameObject.SetActive(value);
                }
            }
        }
    }
}
