using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Keeps one RectTransform per item on a canvas; subclasses give its prefab, position, size and
    /// rotation.
    /// </summary>
    public abstract class AbstractCanvasDrawer<T> where T : IMeshContainer, ICanvasDrawable
    {
        /// <summary>
        /// Instantiate CanvasDisplaying that belong to Object, for example, "RectTransform Sample" or "ObjMove"
        /// </summary>
        /// <param name="canvas">Canvas, in that wall is situated, flap around wall will be his part</param>
        /// <param name="data">concrete wall or floor</param>
        protected abstract RectTransform GenerateCanvasDisplaying(Canvas canvas, T data);
        /// <summary>
        /// Give position for canvas display in canvas space
        /// </summary>
        /// <param name="canvas">Canvas, in that wall is situated, flap around wall will be his part</param>
        /// <param name="data">concrete wall or floor</param>
        protected abstract Vector2 GeneratePosition(Canvas canvas, T data);
        /// <summary>
        /// Give size for canvas display in canvas space
        /// </summary>
        /// <param name="canvas">Canvas, in that wall is situated, flap around wall will be his part</param>
        /// <param name="data">concrete wall or floor</param>
        protected abstract Vector2 GenerateSize(Canvas canvas, T data);
        /// <summary>
        /// Give rotation around axis for canvas display
        /// </summary>
        /// <param name="canvas">Canvas, in that wall is situated, flap around wall will be his part</param>
        /// <param name="data">concrete wall or floor</param>
        protected abstract Quaternion GenerateRotation(Canvas canvas, T data);
        
        /// <summary>
        /// Update CanvasDisplaying, if data.Rect is null, Generate it too
        /// </summary>
        /// <param name="canvas">Canvas, in that wall is situated, flap around wall will be his part</param>
        /// <param name="data">concrete wall or floor</param>
        public virtual void UpdateCanvasDisplaying(Canvas canvas, T data)
        {
            // The display is created lazily on the first update and reused after that.
            if (data.Rect == null) data.Rect = GenerateCanvasDisplaying(canvas, data);
            // It is reparented only when it has moved to another canvas, so repeated updates do
            // not reset its transform.
            if (data.Rect.parent != canvas.transform) data.Rect.SetParent(canvas.transform);
            // Order matters: position and size are applied after reparenting, so they are in the
            // new canvas's space.
            data.Rect.anchoredPosition = GeneratePosition(canvas, data);
            data.Rect.sizeDelta = GenerateSize(canvas, data);
            data.Rect.rotation = GenerateRotation(canvas, data);
        }
    }
}
