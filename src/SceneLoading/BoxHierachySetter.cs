/*
 * Reparents each box's mesh object under the surface or object named by its ParentGuid. It first
 * tries loaded surfaces that have a mesh, then the given objects. Box meshes must already exist,
 * as CeramicBoxConvertor.LoadBoxes creates them through UpdateMesh. A box with no match keeps its
 * current parent.
 */
using System.Collections.Generic;
using Garlarel.RoomBuilderModule.Parts;
using Garlarel.SceneManagement.DTOs;
using UnityEngine;

namespace SceneLoading
{
    /// <summary>
    /// Sets boxes as children of their parent surfaces or objects.
    /// </summary>
    public static class BoxHierachySetter
    {
        public static void Set(List<Box> boxes, List<(GameObject, CeramicObject)> objects)
        {
            foreach (var box in boxes)
            {
                var boxTransform = box.Mesh.transform;
                if (box.ParentGuid != null && GuidDictionary.LoadedSurfaces.TryGetValue(box.ParentGuid, out var surface) && surface.Mesh != null)
                {
                    var surfTransform = surface.Mesh.transform;
                    boxTransform.SetParent(surfTransform);
                }
                else if (GetObject(objects, box.ParentGuid, out Transform objTransform)) //if no it's an object
                {
                    boxTransform.SetParent(objTransform);
                }
            }
        }

        /// <summary>
        /// A linear search for the first object whose upper-cased guid equals guid exactly. A
        /// lower-case ParentGuid therefore matches no object, and a null guid never matches.
        /// </summary>
        private static bool GetObject(List<(GameObject, CeramicObject)> objects, string guid,
            out Transform result)
        {
            foreach (var item in objects)
            {
                if (item.Item2.guid.ToString().ToUpper() == guid)
                {
                    result = item.Item1.transform;
                    return true;
                }
            }

            result = null;
            return false;
        }
    }
}
