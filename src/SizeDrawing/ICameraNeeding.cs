/*
 * Lets a component be given, or asked for, the Camera it uses.
 */
using UnityEngine;

namespace SizeDrawing
{
    public interface ICameraNeeding
    {
        Camera Camera { get; set; }
    }
}
