/*
 * Exposes a settable RectTransform for placement on a UI canvas.
 */
using UnityEngine;

namespace Garlarel
{
    public interface ICanvasDrawable
    {
        RectTransform Rect { get; set; }
    }
}
