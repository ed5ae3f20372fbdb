/*
 * Collects the active IPolygonWithMaterial components on the object and all its descendants into a
 * new list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Garlarel
{
    public static class WallScanner
    {
        public static List<IPolygonWithMaterial> GetAllTiles(GameObject gameObject)
        {
            return gameObject.GetComponentsInChildren<IPolygonWithMaterial>().ToList();
        }
    }
}
