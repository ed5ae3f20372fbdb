/*
 * Registers loaded scene objects, then parents them. LoadAndPlaceObjects must run first: it shifts
 * each object by the scene offset, names it, and records it in GuidDictionary.LoadedObjects under
 * its upper-case guid. HandleObjects then looks up each parent guid among loaded surfaces first
 * and loaded objects second.
 */
using System.Collections.Generic;
using UnityEngine;
using Garlarel;
using Garlarel.SceneManagement.DTOs;

namespace SceneLoading
{
    /// <summary>
    /// Takes gameobjects and CeramicObjects and set them as children of parents found by Guid from CeramicObject.
    ///  Updates GuidDictionary for objects and surface objects
    /// </summary>
    public static class CeramicObjectHandler
    {
        public static void LoadAndPlaceObjects(List<(GameObject, CeramicObject)> objects)
        {
            foreach (var obj in objects)
            {
                obj.Item1.transform.position -= SceneLoader.SceneOffset;
                string guid = obj.Item2.guid.ToString().ToUpper();
                obj.Item1.name = obj.Item2.name + " " + guid;
                // On a duplicate guid, the first object stays registered and the later one is only
                // renamed and shifted.
                if (!GuidDictionary.LoadedObjects.ContainsKey(guid))
                {
                    GuidDictionary.LoadedObjects.Add(guid, obj.Item1);
                }
                else Debug.LogWarning("Duplicate guid " + guid);
            }
        }

        public static void HandleObjects(List<(GameObject, CeramicObject)> objects)
        {
            foreach (var obj in objects)
            {
                // The guid is upper-cased to match the keys that LoadAndPlaceObjects writes; an
                // empty result means no parent, and the object is skipped.
                var parentGuid = obj.Item2.parent_guid.ToString().ToUpper();
                if (parentGuid == "") continue;
                // Objects that already have a parent are left where they are.
                if (obj.Item1.transform.parent == null)
                {
                    if (GuidDictionary.LoadedSurfaces.ContainsKey(parentGuid))
                    {
                        SetParentForSurfaceObject(parentGuid, obj.Item1);
                    }
                    else if (GuidDictionary.LoadedObjects.ContainsKey(parentGuid))
                    {
                        SetParentForObjectInObject(parentGuid, obj.Item1);
                    }
                }
            }
        }

        /// <summary>
        /// The object is recorded in SurfaceObjects even when the surface has no mesh, but it is
        /// reparented only when the mesh exists. SetParent keeps the world position by default, so
        /// the scene offset already applied is preserved.
        /// </summary>
        private static void SetParentForSurfaceObject(string parentGuid, GameObject obj)
        {
            if (!GuidDictionary.SurfaceObjects.ContainsKey(parentGuid))
            {
                GuidDictionary.SurfaceObjects.Add(parentGuid, new List<GameObject>());
            }

            GuidDictionary.SurfaceObjects[parentGuid].Add(obj);
            var surface = GuidDictionary.LoadedSurfaces[parentGuid];
            if (surface.Mesh != null)
            {
                obj.transform.SetParent(surface.Mesh.transform);
            }
        }

        private static void SetParentForObjectInObject(string parentGuid, GameObject obj)
        {
            GameObject parentObj = GuidDictionary.LoadedObjects[parentGuid];
            obj.transform.SetParent(parentObj.transform);
        }
    }
}
