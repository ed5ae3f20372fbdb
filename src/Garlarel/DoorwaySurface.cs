using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// One lining face of a doorway: its direction, size and scene guid.
    /// </summary>
    public class DoorwaySurface
    {
        public Vector4 Direction;
        public float Width;
        public float Height;
        public string Guid;

        public DoorwaySurface(Vector4 direction, float width, float height, string guid)
        {
            Direction = direction;
            Width = width;
            Height = height;
            Guid = guid;
        }
    }
}
