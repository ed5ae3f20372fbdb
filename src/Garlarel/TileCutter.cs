/*
 * Cuts every tile of a yellow window against a stencil. The stencil is the intersection of the
 * yellow, green and black window polygons, plus an optional extra polygon. Each tile whose bounds
 * overlap the stencil is intersected with it. Its UVs are refitted, and the piece is wrapped in a
 * CuttedTile that references the source tile. The window links set by the windows' Init chain must
 * already be in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Garlarel.Utils;
using static Garlarel.Utils.Extensions.PolygonExtension;

namespace Garlarel
{
    public static class TileCutter
    {
        /// <summary>
        /// Raised once for each CuttedTile added to a result, with no arguments.
        /// </summary>
        public static Action TileCutted;


        /// <summary>
        /// Returns null as soon as a stencil step yields null. When the stencil exists but no tile
        /// piece survives, it returns an empty list instead.
        /// </summary>
        public static List<IPolygonWithMaterial> CutTilesOfWindow(YellowWindow yellowWindow, Polygon extraStencil = null, Transform extraStencilTransform = null)
        {
            GreenWindow greenWindow = yellowWindow.GreenWindow;
            BlackWindow blackWindow = greenWindow.BlackWindow;

            List<IPolygonWithMaterial> result = new List<IPolygonWithMaterial>();

            // Stencil Preparation
            Polygon polygon = yellowWindow.Polygon.ApplyBooleanOperation(greenWindow.Polygon, BooleanOperation.Intersection, yellowWindow.transform, greenWindow.transform);

            if (polygon == null)
                return null;

            // The yellow window's transform is paired with the running stencil in every later
            // call, so the code treats the stencil as lying in that window's space.
            polygon = polygon.ApplyBooleanOperation(blackWindow.Polygon, BooleanOperation.Intersection, yellowWindow.transform, blackWindow.transform);

            if (polygon == null)
                return null;

            if (extraStencil != null)
            {
                polygon = polygon.ApplyBooleanOperation(extraStencil, BooleanOperation.Intersection, yellowWindow.transform, extraStencilTransform);

                if (polygon == null)
                    return null;
            }

            // The stencil's bounds are compared with each tile's bounds in the yellow window's
            // coordinate system, which rejects distant tiles before any polygon intersection.
            Bounds polygonBounds = polygon.CalculateLocalBounds(Epsilon.Get(3));

            foreach (Row row in yellowWindow.GetRows())
            {
                // Finds Tile components at any depth below the row, so tiles inside a TilePattern
                // are cut one by one. The default overload skips inactive tiles.
                foreach (Tile tile in row.GetComponentsInChildren<Tile>())
                {
                    Bounds tileBounds = tile.CalculateTransformedBounds(yellowWindow.CoordinateSystem);

                    // Overlapping boxes do not guarantee overlapping shapes, so the intersection
                    // below can still come back null.
                    if (tileBounds.Intersects(polygonBounds))
                    {
                        Polygon cuttedPolygon = tile.Polygon.ApplyBooleanOperation(polygon, BooleanOperation.Intersection, tile.transform, yellowWindow.transform);

                        if (cuttedPolygon != null)
                        {
                            // The cut polygon's UVs are rewritten from the original polygon's
                            // position-to-UV mapping, so textures stay aligned after cutting.
                            TransfromUVs(tile.Polygon, cuttedPolygon);

                            CuttedTile cuttedTile = new CuttedTile(tile, cuttedPolygon);

                            result.Add(cuttedTile);

                            TileCutted?.Invoke();
                        }
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Fits a per-axis linear map, UV = position * scale + translation. It uses the first
        /// vertex and the first later vertex that differs from it in both x and y, then applies the
        /// map to every cut vertex. Example: (0,0)-&gt;(0,0) and (2,4)-&gt;(1,1) give scale
        /// (0.5,0.25) and translation (0,0), so a cut vertex at (1,2) gets UV (0.5,0.5). With no
        /// such pair, the cut UVs are left untouched.
        /// </summary>
        private static void TransfromUVs(Polygon originalPolygon, Polygon cuttedPolygon)
        {
            IPointWithUV firstPoint = null;

            foreach (Contour contour in originalPolygon.Contours)
            {
                foreach (IPointWithUV vertex in contour.Vertices)
                {
                    if (firstPoint == null)
                        firstPoint = vertex;
                    else
                    {
                        // Both coordinates must differ, or one of the two divisions below would
                        // divide by zero.
                        if (firstPoint.Position.x != vertex.Position.x && firstPoint.Position.y != vertex.Position.y)
                        {
                            float scaleX = (firstPoint.UV.x - vertex.UV.x) / (firstPoint.Position.x - vertex.Position.x);
                            float scaleY = (firstPoint.UV.y - vertex.UV.y) / (firstPoint.Position.y - vertex.Position.y);

                            // Translation is UV minus position times scale, so adding it to a scaled
                            // position reproduces the original UVs.
                            float translationX = vertex.UV.x - vertex.Position.x * scaleX;
                            float translationY = vertex.UV.y - vertex.Position.y * scaleY;

                            foreach (Contour cContour in cuttedPolygon.Contours)
                            {
                                foreach (IPointWithUV cVertex in cContour.Vertices)
                                {
                                    // Vector3.Scale multiplies component by component, and the
                                    // scale vector's z is 0, so only x and y carry over into the
                                    // UV.
                                    Vector3 newUV = Vector3.Scale(cVertex.Position, new Vector3(scaleX, scaleY)) + new Vector3(translationX, translationY);
                                    cVertex.UV = newUV;
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }
    }
}
