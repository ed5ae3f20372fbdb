/*
 * Stores a 2D position and its UV. Constructors without a UV reuse the position as the UV, so
 * PointWithUV(2, 3) has UV (2, 3). It equals any IPointWithUV whose position and UV both match
 * exactly. The hash mixes both vectors, so points with equal positions but different UVs usually
 * hash differently.
 */
using System;
using UnityEngine;
using Vertex = ClipperLib.IntPoint;

namespace Garlarel
{
    /// <summary>
    /// Point in 2D with it's UV
    /// </summary>
    public class PointWithUV : IPointWithUV, IEquatable<IPointWithUV>
    {
        public Vector2 Position { get; set; }

        public Vector2 UV { get; set; }

        public PointWithUV(float x, float y, float UVx, float UVy)
        {
            Position = new Vector2(x, y);
            UV = new Vector2(UVx, UVy);
        }
        
        public PointWithUV(float x, float y) : this(x, y, x, y)
        { }
        
        public PointWithUV(Vector2 position, Vector2 uv) : this(position.x, position.y, uv.x, uv.y)
        { }
        
        public PointWithUV(Vector2 position) : this(position, position)
        { }
        
        public override int GetHashCode()
        {
            return (526728 * Position.GetHashCode()) ^ (234247 * UV.GetHashCode());
        }
        
        public override bool Equals(object obj)
        {
            return obj is IPointWithUV other && Equals(other);
        }

        public bool Equals(IPointWithUV other)
        {
            if (Position.Equals(other.Position))
            {
                return UV.Equals(other.UV);
            }

            return false;
        }
    }
}
