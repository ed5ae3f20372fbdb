// Stand-in for the Unity engine: textures with real pixel stores (bottom-left origin), sprites, image files and Graphics.DrawMesh.
using System;
using System.IO;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    internal sealed class PixelBuffer
    {
        public int width, height;
        public readonly bool hdr;
        private byte[] _b;
        private float[] _f;
        private Color _fill;

        public PixelBuffer(int w, int h, bool hdr)
        {
            width = Math.Max(w, 0); height = Math.Max(h, 0); this.hdr = hdr;
        }
        public void Fill(Color c) { _b = null; _f = null; _fill = c; }
        public PixelBuffer Clone() => new PixelBuffer(width, height, hdr) { _b = (byte[])_b?.Clone(), _f = (float[])_f?.Clone(), _fill = _fill };
        private void Materialize()
        {
            if (_b != null || _f != null) return;
            int n = width * height;
            if (hdr) { _f = new float[n * 4]; for (int i = 0; i < n; i++) WriteF(i, _fill); }
            else { _b = new byte[n * 4]; var c = B(_fill); for (int i = 0; i < n; i++) Array.Copy(c, 0, _b, i * 4, 4); }
        }
        private static byte Q(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        private static byte[] B(Color c) => new[] { Q(c.r), Q(c.g), Q(c.b), Q(c.a) };
        private void WriteF(int i, Color c) { _f[i * 4] = c.r; _f[i * 4 + 1] = c.g; _f[i * 4 + 2] = c.b; _f[i * 4 + 3] = c.a; }
        public Color Get(int i)
        {
            if (_f != null) return new Color(_f[i * 4], _f[i * 4 + 1], _f[i * 4 + 2], _f[i * 4 + 3]);
            if (_b != null) return new Color(_b[i * 4] / 255f, _b[i * 4 + 1] / 255f, _b[i * 4 + 2] / 255f, _b[i * 4 + 3] / 255f);
            return hdr ? _fill : Get32(_fill);
        }
        private static Color Get32(Color c) => new Color(Q(c.r) / 255f, Q(c.g) / 255f, Q(c.b) / 255f, Q(c.a) / 255f);
        public void Set(int i, Color c)
        {
            Materialize();
            if (_f != null) WriteF(i, c);
            else { _b[i * 4] = Q(c.r); _b[i * 4 + 1] = Q(c.g); _b[i * 4 + 2] = Q(c.b); _b[i * 4 + 3] = Q(c.a); }
        }
        public Color Get(int x, int y) => Get(y * width + x);
        public void Set(int x, int y, Color c) => Set(y * width + x, c);
        public Color32 Get32(int i)
        {
            if (_b != null) return new Color32(_b[i * 4], _b[i * 4 + 1], _b[i * 4 + 2], _b[i * 4 + 3]);
            var c = Get(i);
            return new Color32(Q(c.r), Q(c.g), Q(c.b), Q(c.a));
        }
        public void Set32(int i, Color32 c)
        {
            Materialize();
            if (_b != null) { _b[i * 4] = c.r; _b[i * 4 + 1] = c.g; _b[i * 4 + 2] = c.b; _b[i * 4 + 3] = c.a; }
            else WriteF(i, new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f));
        }
        public Color[] GetAll()
        {
            var r = new Color[width * height];
            for (int i = 0; i < r.Length; i++) r[i] = Get(i);
            return r;
        }
        public void CopyTo(PixelBuffer dst, int sx, int sy, int w, int h, int dx, int dy)
        {
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int ax = sx + x, ay = sy + y, bx = dx + x, by = dy + y;
                    if (ax < 0 || ay < 0 || ax >= width || ay >= height || bx < 0 || by < 0 || bx >= dst.width || by >= dst.height) continue;
                    dst.Set(bx, by, Get(ax, ay));
                }
        }
    }

    public class Texture : Object
    {
        internal PixelBuffer pixels = new PixelBuffer(0, 0, false);
        internal override Object InstantiateSelf()
        {
            var t = (Texture)base.InstantiateSelf();
            t.pixels = pixels.Clone();
            if (t is Cubemap c) c.faces = Array.ConvertAll(c.faces, f => f.Clone());
            return t;
        }
        public virtual int width { get => pixels.width; set => throw new Exception("Not allowed to set width on this texture type"); }
        public virtual int height { get => pixels.height; set => throw new Exception("Not allowed to set height on this texture type"); }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        internal static bool IsHdr(TextureFormat f) => f == TextureFormat.RHalf || f == TextureFormat.RGHalf || f == TextureFormat.RGBAHalf ||
            f == TextureFormat.RFloat || f == TextureFormat.RGFloat || f == TextureFormat.RGBAFloat || f == TextureFormat.BC6H || f == TextureFormat.RGB9e5Float;
        internal static bool IsHdr(GraphicsFormat f) => f.ToString().Contains("Float") || f.ToString().Contains("16_") || f.ToString().Contains("16A16_");
    }

    public class Texture2D : Texture
    {
        private TextureFormat _format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// The linear and mipChain arguments are ignored and only one level of pixels is kept,
        /// unlike Unity, which allocates a mip chain when one is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            _format = textureFormat;
            pixels = new PixelBuffer(width, height, IsHdr(textureFormat));
        }
        public Texture2D(int width, int height, GraphicsFormat format, int mipCount, TextureCreationFlags flags)
        {
            _format = IsHdr(format) ? TextureFormat.RGBAHalf : format.ToString().Contains("DXT5") ? TextureFormat.DXT5 : format.ToString().Contains("DXT1") ? TextureFormat.DXT1 : format.ToString().Contains("BC7") ? TextureFormat.BC7 : TextureFormat.RGBA32;
            pixels = new PixelBuffer(width, height, IsHdr(format));
        }

        public TextureFormat format => _format;

        internal void Reset(int w, int h, TextureFormat fmt)
        {
            _format = fmt;
            pixels = new PixelBuffer(w, h, IsHdr(fmt));
        }
        public bool Reinitialize(int width, int height) { Reset(width, height, _format); return true; }

        private int Wrap(int v, int n)
        {
            if (n <= 0) return 0;
            if (wrapMode == TextureWrapMode.Clamp) return Math.Clamp(v, 0, n - 1);
            if (wrapMode == TextureWrapMode.Mirror) { int p = ((v % (2 * n)) + 2 * n) % (2 * n); return p < n ? p : 2 * n - 1 - p; }
            if (wrapMode == TextureWrapMode.MirrorOnce) { int a = v < 0 ? -v - 1 : v; return Math.Min(a, n - 1); }
            return ((v % n) + n) % n;
        }
        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? new Color(0, 0, 0, 0) : pixels.Get(Wrap(x, width), Wrap(y, height));
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            var a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            var b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels.Set(x, y, color);
        }
        public Color[] GetPixels() => pixels.GetAll();
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels.Set(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < width * height; i++) pixels.Set32(i, colors[i]);
        }
        public void Apply() { }
        /// <summary>
        /// Both overloads do nothing. Pixels written with SetPixel or SetPixels are visible to
        /// GetPixel at once, and makeNoLongerReadable never takes effect. In Unity, Apply uploads
        /// to the GPU, can rebuild mipmaps and can drop the CPU copy so later reads throw.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var src = RenderTexture.active?.pixels;
            // With no active RenderTexture, the read comes from a new screen-sized buffer with
            // every pixel (0,0,0,0), so the target gets transparent black. Unity reads what was
            // rendered to the screen.
            if (src == null) src = new PixelBuffer(Screen.width, Screen.height, false);
            src.CopyTo(pixels, (int)source.x, (int)source.y, (int)source.width, (int)source.height, destX, destY);
        }

        public byte[] GetRawTextureData()
        {
            // Every format is packed as uncompressed bytes per pixel for one level. DXT, BC and
            // half or float formats fall to the four-byte RGBA case. Unity returns the stored data
            // as is, including compressed blocks and mip levels.
            int bpp = _format == TextureFormat.RGB24 ? 3 : _format == TextureFormat.Alpha8 || _format == TextureFormat.R8 ? 1 : 4, n = width * height;
            var r = new byte[n * bpp];
            for (int i = 0; i < n; i++)
            {
                var c = pixels.Get32(i);
                byte[] px = _format switch
                {
                    TextureFormat.RGB24 => new[] { c.r, c.g, c.b },
                    TextureFormat.Alpha8 => new[] { c.a },
                    TextureFormat.R8 => new[] { c.r },
                    TextureFormat.ARGB32 => new[] { c.a, c.r, c.g, c.b },
                    TextureFormat.BGRA32 => new[] { c.b, c.g, c.r, c.a },
                    _ => new[] { c.r, c.g, c.b, c.a }
                };
                Array.Copy(px, 0, r, i * bpp, bpp);
            }
            return r;
        }
    }

    public sealed class Cubemap : Texture
    {
        internal PixelBuffer[] faces = new PixelBuffer[6];
        public Cubemap(int width, DefaultFormat format, TextureCreationFlags flags) : this(width, format == DefaultFormat.HDR ? TextureFormat.RGBAHalf : TextureFormat.RGBA32, (flags & TextureCreationFlags.MipChain) != 0) { }
        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            pixels = new PixelBuffer(width, width, IsHdr(textureFormat));
            for (int i = 0; i < 6; i++) faces[i] = new PixelBuffer(width, width, pixels.hdr);
        }
        public TextureFormat format { get; }
        /// <summary>
        /// The miplevel argument is ignored; each face holds a single level.
        /// </summary>
        public void SetPixels(Color[] colors, CubemapFace face, int miplevel = 0)
        {
            var f = faces[(int)face];
            if (colors == null || colors.Length < f.width * f.height) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < f.width * f.height; i++) f.Set(i, colors[i]);
        }
        public Color[] GetPixels(CubemapFace face, int miplevel = 0) => faces[(int)face].GetAll();
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth; this.format = format;
            pixels = new PixelBuffer(width, height, format.ToString().Contains("Float") || format.ToString().Contains("Half") || format == RenderTextureFormat.DefaultHDR || format == RenderTextureFormat.ARGB64);
        }
        public override int width { get => pixels.width; set => pixels = new PixelBuffer(value, pixels.height, pixels.hdr); }
        public override int height { get => pixels.height; set => pixels = new PixelBuffer(pixels.width, value, pixels.hdr); }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (tex == null || data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            bool jpg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            // For DXT1 or DXT5 targets the format is kept but the pixels are stored uncompressed,
            // whereas Unity compresses the loaded image. markNonReadable is ignored here, so the
            // texture stays readable.
            var fmt = tex.format == TextureFormat.DXT1 || tex.format == TextureFormat.DXT5 ? tex.format : jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            tex.Reset(img.Width, img.Height, fmt);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int o = ((img.Height - 1 - y) * img.Width + x) * 4;
                    tex.pixels.Set32(y * img.Width + x, new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]));
                }
            return true;
        }

        private static bool HasAlpha(TextureFormat f) => f != TextureFormat.RGB24 && f != TextureFormat.RGB565 && f != TextureFormat.DXT1 &&
            f != TextureFormat.R8 && f != TextureFormat.RFloat && f != TextureFormat.RHalf && f != TextureFormat.BC4;

        private static byte[] Encode(Texture2D tex, bool alpha, Action<StbImageWriteSharp.ImageWriter, byte[], StbImageWriteSharp.ColorComponents, Stream> write)
        {
            int w = tex.width, h = tex.height, comps = alpha ? 4 : 3;
            var buf = new byte[w * h * comps];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = tex.pixels.Get32(y * w + x);
                    int o = ((h - 1 - y) * w + x) * comps;
                    buf[o] = c.r; buf[o + 1] = c.g; buf[o + 2] = c.b;
                    if (alpha) buf[o + 3] = c.a;
                }
            using var ms = new MemoryStream();
            write(new StbImageWriteSharp.ImageWriter(), buf, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
            return ms.ToArray();
        }
        public static byte[] EncodeToPNG(this Texture2D tex) =>
            Encode(tex, HasAlpha(tex.format), (wr, b, c, s) => wr.WritePng(b, tex.width, tex.height, c, s));
        public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) =>
            Encode(tex, false, (wr, b, c, s) => wr.WriteJpg(b, tex.width, tex.height, c, s, Math.Clamp(quality, 1, 100)));
        public static byte[] EncodeToTGA(this Texture2D tex) =>
            Encode(tex, HasAlpha(tex.format), (wr, b, c, s) => wr.WriteTga(b, tex.width, tex.height, c, s));
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is drawn; Unity queues the mesh to render with the material for the current
        /// frame.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
    }
}
