/*
 * Moves a Surface from its old scene_guid to a new one across the GuidDictionary tables. It first
 * unregisters the old guid, keeping that entry's Boxes list and Rotation from LoadedSurfaces. It
 * then registers the surface under the new guid and picks up the material stored for it. A null
 * new value only unregisters.
 */
using Garlarel.RoomBuilderModule.Parts;
using System.Collections.Generic;

namespace Garlarel.Tools
{
    public static class SurfaceGuidSetter
    {
        public static void SetGuid(string value, Surface surface)
        {
            List<Box> surfBoxes = new List<Box>();

            if (surface.Ids.scene_guid != null)
            {
                if (GuidDictionary.ObjectsWithGuid.ContainsKey(surface.Ids.scene_guid))
                {
                    // The key is kept with a null value rather than removed, so the slot still
                    // exists for this guid.
                    GuidDictionary.ObjectsWithGuid[surface.Ids.scene_guid] = null;
                }
                if (GuidDictionary.SurfacesWithOneGuid.ContainsKey(surface.Ids.scene_guid))
                {
                    GuidDictionary.SurfacesWithOneGuid[surface.Ids.scene_guid].Remove(surface);
                }

                if (GuidDictionary.LoadedSurfaces.ContainsKey(surface.Ids.scene_guid)
                    && GuidDictionary.LoadedSurfaces[surface.Ids.scene_guid] != null) //save boxes
                {
                    // Boxes and Rotation are taken from the old loaded entry before it is nulled,
                    // so they survive the guid change.
                    surfBoxes = GuidDictionary.LoadedSurfaces[surface.Ids.scene_guid].Boxes;

                    surface.Rotation = GuidDictionary.LoadedSurfaces[surface.Ids.scene_guid].Rotation;

                    GuidDictionary.LoadedSurfaces[surface.Ids.scene_guid] = null;
                }
            }


            surface.Ids.scene_guid = value;

            if (surface.Ids.scene_guid == null) return;

            // ObjectsWithGuid and LoadedSurfaces are only written when the new guid is already a
            // key; unknown guids are not added to them.
            if (GuidDictionary.ObjectsWithGuid.ContainsKey(surface.Ids.scene_guid))
            {
                GuidDictionary.ObjectsWithGuid[surface.Ids.scene_guid] = surface;
            }

            if (GuidDictionary.SurfaceMaterials.ContainsKey(value))
            {
                surface.Material = GuidDictionary.SurfaceMaterials[surface.Ids.scene_guid];
            }

            if (!GuidDictionary.SurfacesWithOneGuid.ContainsKey(surface.Ids.scene_guid))
            {
                GuidDictionary.SurfacesWithOneGuid[surface.Ids.scene_guid] = new List<Surface>();
            }

            if (GuidDictionary.LoadedSurfaces.ContainsKey(surface.Ids.scene_guid)) //save wall boxes
            {
                GuidDictionary.LoadedSurfaces[surface.Ids.scene_guid] = surface;
                // When the old guid had no loaded entry, this assigns the fresh empty list and
                // replaces the surface's previous Boxes.
                GuidDictionary.LoadedSurfaces[surface.Ids.scene_guid].Boxes = surfBoxes;
            }

            // SurfacesWithOneGuid collects every surface sharing a guid, so the surface is
            // appended to the list created above if needed.
            GuidDictionary.SurfacesWithOneGuid[surface.Ids.scene_guid].Add(surface);
        }
    }
}
