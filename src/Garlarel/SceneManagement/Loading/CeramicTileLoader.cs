/*
 * Turns a CeramicTile into a Polygon, trying each source in turn. It first uses the shape stored
 * in CeramicObjectsStorage, then the combined outlines of a pattern's parts, and finally a
 * rectangle from the tile's own width and height. Pattern parts are looked up by id in tiles and
 * built by calling GetTilePolygon again, so nested patterns resolve as deep as they go. A null
 * tile gives a 1 by 1 rectangle with Tile UVs.
 */
using System.Collections.Generic;
using Garlarel.DataManagement;
using Garlarel.SceneManagement.DTOs;
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.SceneManagement.Loading
{
    public static class CeramicTileLoader
    {
        /// <summary>
        /// A copy of the tile's loaded shape; a pattern tile joins its parts' shapes, each turned and
        /// placed; without a shape, a width by height rectangle (sizes in mm). A missing tile gets a
        /// unit rectangle.
        /// </summary>
        public static Polygon GetTilePolygon(CeramicTile tile, Dictionary<string, CeramicTile> tiles, CeramicObjectsStorage storage)
        {
            if (tile == null)
            {
                return new Polygon(ContourUtils.CreateRectangle(Vector2.one, Vector2.zero, ContourType.Lines, UVType.Tile));
            }

            if (tile.shape != null && storage != null && storage.Contours.TryGetValue(tile.shape, out var contours))
            {
                var copies = new List<Contour>();
                foreach (var contour in contours)
                {
                    copies.Add(Copier.CopyContour(contour));
                }
                return new Polygon(copies);
            }

            if (tile.pattern?.children != null && tiles != null)
            {
                var polygon = new Polygon();
                foreach (var part in tile.pattern.children)
                {
                    // A part is skipped if it has no id, if its id is unknown, or if it is this
                    // very tile.
                    if (part.id == null || !tiles.TryGetValue(part.id, out var partTile) || partTile == tile)
                    {
                        continue;
                    }
                    var rotation = Quaternion.Euler(0, 0, part.rotation);
                    // The part position is read as Y-up left-handed, and only its X and Y are kept
                    // as the in-tile offset.
                    var offset = (Vector2)part.position.ToUnityVector3(CoordinateSystemOrientation.YUpLeftHanded);
                    foreach (var contour in GetTilePolygon(partTile, tiles, storage).Contours)
                    {
                        foreach (var vertex in contour.Vertices)
                        {
                            // Each vertex is turned part.rotation degrees about Z and then
                            // shifted. For example, (1, 0) with rotation 90 and offset (2, 0) ends
                            // at (2, 1).
                            vertex.Position = (Vector2)(rotation * (Vector3)vertex.Position) + offset;
                        }
                        polygon.Contours.Add(contour);
                    }
                }
                // If no part yields a contour, the code falls through to the size rectangle.
                if (polygon.Contours.Count > 0)
                {
                    return polygon;
                }
            }

            // Sizes are in millimetres, so a 600 by 300 tile gives a 0.6 by 0.3 rectangle with
            // Fill UVs.
            var size = new Vector2(tile.width, tile.height) / 1000f;
            return new Polygon(ContourUtils.CreateRectangle(size, Vector2.zero, ContourType.Lines, UVType.Fill));
        }
    }
}
