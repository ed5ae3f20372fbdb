/*
 * Computes texture coordinates for 2D vertices. Tile uses each position as its UV, while Fill maps
 * a bounding rectangle onto the unit square. CalculateUVs finds that rectangle from the vertices
 * and then calls CalculateUV for each one. Unknown types log an error and fall back to Tile.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class UVUtils
    {
        /// <summary>
        /// The UV is (vertex + offset) scaled component-wise, and Tile ignores min and size. Under
        /// Fill, with min (-1,-2) and size (2,4), vertex (1,2) becomes (2,4) times (0.5,0.25),
        /// which is (1,1).
        /// </summary>
        public static Vector2 CalculateUV(Vector2 vertex, UVType type, Vector2 min, Vector2 size)
        {
            Vector2 scale, offset;
            switch (type)
            {
                case UVType.Tile:
                    scale = Vector2.one;
                    offset = Vector2.zero;
                    break;
                case UVType.Fill:
                    scale = new Vector2(1 / size.x, 1 / size.y);
                    offset = -min;
                    break;
                default:
                    Debug.LogError($"Unsupported UV type: {type}, using {UVType.Tile}.");
                    // After logging, the Tile branch is reused, so an unknown type behaves exactly
                    // like Tile.
                    goto case UVType.Tile;
            }

            return Vector2.Scale(vertex + offset, scale);
        }
        
        public static Vector2[] CalculateUVs(Vector2[] vertices, UVType type)
        {
            Vector2 min, size;
            switch (type)
            {
                case UVType.Tile:
                    min = Vector2.zero;
                    size = Vector2.one;
                    break;
                case UVType.Fill:
                    // A zero width or height makes 1/size infinite, and every vertex then gets NaN
                    // in that UV component. An empty array leaves the infinities in place but
                    // produces an empty result.
                    float minX = float.PositiveInfinity;
                    float maxX = float.NegativeInfinity;
                    float minY = float.PositiveInfinity;
                    float maxY = float.NegativeInfinity;
                    foreach (Vector2 vertex in vertices)
                    {
                        minX = Mathf.Min(minX, vertex.x);
                        maxX = Mathf.Max(maxX, vertex.x);
                        minY = Mathf.Min(minY, vertex.y);
                        maxY = Mathf.Max(maxY, vertex.y);
                    }
                    min = new Vector2(minX, minY);
                    size = new Vector2(maxX - minX, maxY - minY);
                    break;
                default:
                    Debug.LogError($"Unsupported UV type: {type}, using {UVType.Tile}.");
                    goto case UVType.Tile;
            }

            Vector2[] uvs = new Vector2[vertices.Length];
            int index = 0;
            foreach (Vector2 vertex in vertices)
            {
                // The original type is passed on, so for an unknown type CalculateUV logs the
                // error again for every vertex.
                uvs[index] = CalculateUV(vertex, type, min, size);
                index++;
            }

            return uvs;
        }
    }
}
