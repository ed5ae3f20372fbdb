/*
 * Turns raw surface records into Surface objects, each with a polygon built from the contours
 * stored under its shape. It registers two entries in GuidDictionary: the surface's material under
 * its Ids.scene_guid, overwriting any earlier one, and the surface itself under its Guid. A shape
 * with no stored contours passes null to the Polygon constructor.
 */
using System.Collections.Generic;
using Garlarel;
using Garlarel.SceneManagement.Loading;
using Garlarel.SceneManagement.DTOs;

namespace SceneLoading
{
    /// <summary>
    /// Converts surfaces from CeramicSurface to Surface
    /// </summary>
    public static class CeramicSurfaceConvertor
    {
        public static void LoadSurfaces(CeramicSurface[] surfaces, CeramicSceneLoader CeramicSceneLoader)
        {
            if (surfaces == null) return;
            foreach (var surface in surfaces)
            {
                CeramicSceneLoader.ObjectsStorage.Contours
                    .TryGetValue(surface.shape, out List<Contour> contours);
                var unSurf = Convert(surface, contours);
                GuidDictionary.SurfaceMaterials[unSurf.Ids.scene_guid] = unSurf.Material;
                GuidDictionary.LoadedSurfaces.Add(unSurf.Guid, unSurf);
            }
        }

        private static Surface Convert(CeramicSurface cSurface, List<Garlarel.Contour> surContours)
        {
            return new Surface(cSurface) {Polygon = new Polygon(surContours)};
        }
    }
}
