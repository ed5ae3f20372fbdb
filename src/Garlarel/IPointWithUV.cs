/*
 * A 2D point paired with a texture coordinate, both settable.
 */
using UnityEngine;

namespace Garlarel
{
    public interface IPointWithUV
    {
        Vector2 Position { get; set; }
        Vector2 UV { get; set; }
    } 
}
