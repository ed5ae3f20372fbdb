// Replacement for the TextureScale helper of the RalreZaTools plug-in: resamples a Texture2D in place (bilinear).
using UnityEngine;

namespace RalreZaTools
{
    public static class TextureScale
    {
        public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
        {
            int w = tex.width, h = tex.height;
            var src = tex.GetPixels();
            var dst = new Color[newWidth * newHeight];
            for (var y = 0; y < newHeight; y++)
            {
                var sy = Mathf.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0, h - 1);
                int y0 = (int)sy, y1 = Mathf.Min(y0 + 1, h - 1);
                for (var x = 0; x < newWidth; x++)
                {
                    var sx = Mathf.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0, w - 1);
                    int x0 = (int)sx, x1 = Mathf.Min(x0 + 1, w - 1);
                    var bottom = Color.LerpUnclamped(src[y0 * w + x0], src[y0 * w + x1], sx - x0);
                    var top = Color.LerpUnclamped(src[y1 * w + x0], src[y1 * w + x1], sx - x0);
                    dst[y * newWidth + x] = Color.LerpUnclamped(bottom, top, sy - y0);
                }
            }
            tex.Reinitialize(newWidth, newHeight);
            tex.SetPixels(dst);
            tex.Apply();
        }
    }
}
