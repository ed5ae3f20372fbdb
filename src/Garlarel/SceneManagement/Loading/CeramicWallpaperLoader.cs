/*
 * Turns the scene's painter records into Painter objects. Load first rebuilds every canvas-type
 * surface mesh and disables its renderer. Then, for each painter, it creates a GameObject with a
 * Painter and a convex MeshCollider, builds a polygon from the shape's contours passed through
 * Copier.CopyContour, sets ids, involute GUID and offset, registers it with the hierarchy builder
 * and gives it the triangulated polygon as its mesh.
 */
using System;
using System.Collections.Generic;
using Garlarel.DataManagement;
using MeshBuilding;
using Garlarel.SceneManagement.DTOs;
using Garlarel.Utils.Extensions;
using UnityEngine;
using Garlarel.WallBuilding;

namespace Garlarel.SceneManagement.Loading
{
    public class CeramicWallpaperLoader : MonoBehaviour
    {
        public void Load(CeramicPainter[] ceramicPainters, IResourceStorage resourceStorage, HierarchyBuilder hierarchyBuilder)
        {
            foreach (var surface in GuidDictionary.LoadedSurfaces.Values)
            {
                if (surface.Type == CeramicSurfaceType.Canvas)
                {
                    MeshFactory.Surface.UpdateMesh(surface, out _);
                    surface.Mesh.GetComponent<MeshRenderer>().enabled = false;
                }
            }

            foreach (var ceramicPainter in ceramicPainters)
            {
                var painterGo = new GameObject("Painter " + ceramicPainter.guid);
                var painter = painterGo.AddComponent<Painter>();
                painter.Collider = painter.gameObject.AddComponent<MeshCollider>();
                painter.Collider.convex = true;

                // Shapes are looked up by name in the preloaded contours; a missing one is logged
                // and the rest of this painter's setup is skipped.
                if (!resourceStorage.Contours.TryGetValue(ceramicPainter.shape, out var contours))
                {
                    Debug.LogError("Can't find contour " + ceramicPainter.shape + ".");
                    continue;
                }

                List<Contour> newContours = new List<Contour>();
                foreach (var contour in contours)
                {
                    newContours.Add(Copier.CopyContour(contour));
                }

                var polygon = new Polygon(newContours);

                painter.CeramicId = ceramicPainter.id;
                if (ceramicPainter.guid != null)
                {
                    painter.Guid = Guid.Parse(ceramicPainter.guid);
                }

                // With a null hierarchyBuilder nothing is registered; Guid.Parse throws
                // FormatException on a malformed guid string.
                hierarchyBuilder?.RegisterObject(ceramicPainter.id, ceramicPainter.parent_id,
                    ceramicPainter.guid != null ? Guid.Parse(ceramicPainter.guid) : (Guid?)null,
                    ceramicPainter.parent_guid != null ? Guid.Parse(ceramicPainter.parent_guid) : (Guid?)null, painterGo);
                painter.Polygon = polygon;

                painter.gameObject.AddComponent<MeshFilter>().sharedMesh = polygon.Triangulate();

                painter.InvoluteGuid = ceramicPainter.involute;

                // Offset is converted as Z-up right-handed, unlike the Y-up left-handed matrices
                // and positions used by the window loader.
                painter.Offset =
                    ceramicPainter.offset.ToUnityVector3(CoordinateSystemOrientation.ZUpRightHanded);
            }
        }
    }
}
