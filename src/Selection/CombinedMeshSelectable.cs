/*
 * Holds an integer array for each polygon with material, keyed by that polygon.
 */
using System.Collections.Generic;
using Garlarel;
using UnityEngine;

namespace Selection
{
    public class CombinedMeshSelectable : MonoBehaviour
    {
        public Dictionary<IPolygonWithMaterial, int[]> TriangleParents;
    }
}
