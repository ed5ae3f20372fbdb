using System.Collections.Generic;
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// A rectangular opening through a wall; Position is its centre along the wall.
    /// </summary>
    public class RectStraightDoorway : IDoorway
    {
        public float Width;
        public float Height;
        public float Position { get; }
        public List<DoorwaySurface> Surfaces { get; }

        public RectStraightDoorway(float width, float height, float position, string guid)
        {
            Width = width;
            Height = height;
            Position = position;
            Surfaces = new List<DoorwaySurface>();
        }

        /// <summary>
        /// A new width by height rectangle centred on the origin each call.
        /// </summary>
        public Contour GetSideShape()
        {
            return ContourUtils.CreateRectangle(new Vector2(Width, Height), Vector2.zero, ContourType.Lines);
        }
    }
}
