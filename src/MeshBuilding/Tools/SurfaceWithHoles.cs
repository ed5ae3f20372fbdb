using UnityEngine;
using Garlarel;
using Garlarel.Utils.Extensions;

namespace MeshBuilding.Tools
{
    /// <summary>
    /// Class that provides functionality to construct surfaces with holes
    /// </summary>
    public static class SurfaceWithHoles
    {
        /// <summary>
        /// Return polygon that may contain holes, that are defined at surface file. Or just a polygon without holes
        /// </summary>
        /// <param name="data">Surface with eventual hole surfaces</param>
        /// <returns>Polygon with substracted holes</returns>
        public static Polygon Get(Surface data)
        {
            // Holes are looked up by Guid, so a surface without a Guid never has holes cut out.
            if (data.Guid != null && GuidDictionary.SurfacesHoles.ContainsKey(data.Guid))
            {
                // Works on a copy so the stored polygon of the surface is left unchanged.
                Polygon finalPoly = Copier.CopyPolygon(data.Polygon);
                foreach (Surface hole in GuidDictionary.SurfacesHoles[data.Guid])
                {
                    CoordinateSystem holeCoordSystem = hole.CoordinateSystem;

                    //Check here, if hole has mesh, with changed position, then take this position into account, instead od coord system default position
                    if (hole.Mesh != null)
                    {
                        // This moves the hole's own coordinate system object, so the new center
                        // stays after this call.
                        holeCoordSystem.SetCenter(hole.Mesh.transform.position);
                    }
                    // The hole is mapped into the parent's coordinate system before it is cut out.
                    Polygon holePoly = Copier.CopyPolygon(hole.Polygon, holeCoordSystem, data.CoordinateSystem);
                    finalPoly = finalPoly.ApplyBooleanOperation(holePoly, BooleanOperation.Difference);
                }
                return finalPoly;
            }
            else
            {
                return data.Polygon;
            }
        }
    }
}
