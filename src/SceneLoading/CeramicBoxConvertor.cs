/*
 * Turns raw box records into Box objects linked to surfaces that are already loaded, then builds
 * their meshes. Surfaces must be in GuidDictionary.LoadedSurfaces first, because front and back
 * surfaces, holes, faces and parents are all looked up there. Meshes are built only after every
 * box has been converted and added to building.Boxes.
 */
using System.Collections.Generic;
using Garlarel;
using Garlarel.RoomBuilderModule.Parts;
using MeshBuilding;
using UnityEngine;
using Garlarel.SceneManagement.DTOs;

/// <summary>
/// Converts CeramicBox into Box and sets its relations to surfaces.
/// </summary>
namespace SceneLoading
{
    public static class CeramicBoxConvertor
    {
        public static void LoadBoxes(CeramicBox[] boxes, CeramicSurface[] surfaces, ref Building building)
        {
            if (boxes == null) return;
            var boxMeshBuilder = new BoxMeshBuilder();
            foreach (var cBox in boxes)
            {
                var box = new Box(cBox.id) {ParentGuid = cBox.parent_id};
                // If no surface is loaded for an id, the field stays null, because TryGetValue
                // writes the default.
                if (cBox.front_surface_id != null)
                    GuidDictionary.LoadedSurfaces.TryGetValue(cBox.front_surface_id, out box.FrontSurface);
                if (cBox.front_hole_id != null)
                    GuidDictionary.LoadedSurfaces.TryGetValue(cBox.front_hole_id, out box.FrontHole);
                if (cBox.back_surface_id != null)
                    GuidDictionary.LoadedSurfaces.TryGetValue(cBox.back_surface_id, out box.BackSurface);
                if (cBox.back_hole_id != null)
                    GuidDictionary.LoadedSurfaces.TryGetValue(cBox.back_hole_id, out box.BackHole);
                // The box's faces are the surfaces whose parent_guid equals this box's id.
                foreach (var surface in surfaces)
                {
                    if (surface.parent_guid == cBox.id)
                        box.Surfaces.Add(GuidDictionary.LoadedSurfaces[surface.guid]);
                }

                SetHoles(box.FrontSurface, box.FrontHole, box);
                SetHoles(box.BackSurface, box.BackHole, box);
                building.Boxes.Add(box);
                // A box whose parent is a surface is also listed in that surface's Boxes.
                if (cBox.parent_id != null)
                    if (GuidDictionary.LoadedSurfaces.TryGetValue(cBox.parent_id, out var surf))
                    {
                        surf.Boxes.Add(box);
                    }
            }

            // Every box in building.Boxes is rebuilt here, including any that were there before
            // this call.
            foreach (var box in building.Boxes)
            {
                boxMeshBuilder.UpdateMesh(box, out var mesh);
            }
        }

        /// <summary>
        /// Does nothing unless both the surface and the hole were found. Otherwise it records the
        /// hole under the surface's guid and links the box to the surface once.
        /// </summary>
        private static void SetHoles(Surface surface, Surface hole, Box box)
        {
            if (surface != null && hole != null)
            {
                if (!GuidDictionary.SurfacesHoles.ContainsKey(surface.Guid))
                {
                    GuidDictionary.SurfacesHoles.Add(surface.Guid, new List<Surface>());
                }

                GuidDictionary.SurfacesHoles[surface.Guid].Add(hole);
                if (!surface.Boxes.Contains(box))
                    surface.Boxes.Add(box);
            }
        }
    }
}
