/*
 * Pairs a source Tile with a polygon cut from it, and forwards that tile's transform and material.
 */
using UnityEngine;

namespace Garlarel
{
    public class CuttedTile : IPolygonWithMaterial
    {
        public readonly Tile Tile;

        public Transform Transform => Tile.Transform;
        public Material Material => Tile.Material;

        public Polygon Polygon { get; }

        public CuttedTile(Tile tile, Polygon polygon)
        {
            Tile = tile;
            Polygon = polygon;
        }
    }
}
