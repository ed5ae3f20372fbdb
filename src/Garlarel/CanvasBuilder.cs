/*
 * Creates world-space canvases at 1/100 scale, each with a GraphicRaycaster so its UI takes
 * pointer input. One canvas lies flat above a set of ground points; the other is fitted to a
 * surface through CenterFinder, and UpdateCanvas can be called again to refit it after the surface
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public static class CanvasBuilder
    {
        public static Canvas BuildGroundCanvas(List<Vector3> points, float plusHeight)
        {
            var go = new GameObject("Canvas");
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = Camera.main;

            Vector3 center;
            Vector2 deltaSize;
            // With no points, the canvas sits at the origin with unit size.
            if (points.Count == 0)
            {
                center = Vector3.zero;
                deltaSize = Vector2.one;
            }
            else
                CenterFinder.FindCenterFromPoints(points, out center, out deltaSize);
            
            // Lifted 0.1 above the requested height, and turned 90° about x so that it lies flat.
            canvas.transform.position = center + new Vector3(0, plusHeight + 0.1f, 0);
            canvas.transform.rotation = Quaternion.Euler(90f, 0, 0);
            canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            go.AddComponent<GraphicRaycaster>();
            // At 0.01 scale, 150 canvas units per unit of deltaSize make 1.5 world units.
            canvas.GetComponent<RectTransform>().sizeDelta = deltaSize * 150f;

            return canvas;
        }

        public static Canvas BuildCanvas(Surface surface)
        {
            var obj = new GameObject("Surface canvas") {transform = {localScale = new Vector3(0.01f, 0.01f, 0.01f)}};
            var canvas = obj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = Camera.main;
            obj.AddComponent<GraphicRaycaster>();
            
            UpdateCanvas(ref canvas, surface);
            return canvas;
        }
        
        public static void UpdateCanvas(ref Canvas canvas, Surface surface)
        {
            // A surface without a polygon leaves the canvas as it is, so BuildCanvas then returns
            // it with its default position and size.
            if (surface.Polygon == null) return;
            CenterFinder.FindCenterFromSurface(surface, out var center, out var deltaSize, out var rotation);

            canvas.transform.position = center;
            canvas.transform.rotation = rotation; 
            
            // deltaSize is used as it is, unlike the ground canvas, which multiplies it by 150.
            canvas.GetComponent<RectTransform>().sizeDelta = deltaSize;
        }
    }
}
