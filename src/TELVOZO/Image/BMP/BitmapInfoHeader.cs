using UnityEngine;

namespace TELVOZO.Image.BMP
{
    /// <summary>
    /// Field order and types follow the BITMAPINFOHEADER layout; reordering them changes what a
    /// sequential read maps to each field.
    /// </summary>
    public struct BitmapInfoHeader
    {

        /// <summary>
        /// The size, in bytes, required by the structure.
        /// </summary>
        public uint size;

        /// <summary>
        /// Specifies the width of the bitmap, in pixels.
        /// </summary>
        public int width;

        /// <summary>
        /// Specifies the height of the bitmap, in pixels. If height is positive the image is bottom-up. If height is negative the image is top-down.
        /// </summary>
        public int height;

        /// <summary>
        /// Specifies the number of planes for the target device. This value must be set to 1.
        /// </summary>
        public ushort nColorPlanes;

        /// <summary>
        /// Specifies the number of bits per pixel. This value must be 1, 4, 8, 16, 24, or 32.
        /// </summary>
        public ushort nBitsPerPixel;

        /// <summary>
        /// Specifies the type of compression for a compressed bottom-up bitmap (top-down DIBs cannot be compressed).
        /// </summary>
        public BMPComressionMode compressionMethod;

        /// <summary>
        /// Specifies the size, in bytes, of the image. This value may be set to zero for uncompressed bitmaps.
        /// </summary>
        public uint rawImageSize;

        /// <summary>
        /// Specifies the horizontal resolution, in pixels-per-meter, of the target device for the bitmap.
        /// </summary>
        public int xPPM;

        /// <summary>
        /// Specifies the vertical resolution, in pixels-per-meter, of the target device for the bitmap.
        /// </summary>
        public int yPPM;

        /// <summary>
        /// Specifies the number of color indices in the color table that are actually used by the bitmap. If this value is zero, the bitmap uses the maximum number of colors corresponding to the value of the biBitCount member for the compression mode specified by biCompression.
        /// </summary>
        public uint nPaletteColors;

        /// <summary>
        /// Specifies the number of color indices that are considered important for displaying the bitmap. If this value is zero, all colors are important.
        /// </summary>
        public uint nImportantColors;



        /// <summary>
        /// Height may be negative for top-down images, so texture sizes must use these absolute
        /// values.
        /// </summary>
        public int absWidth {
            get {
                return Mathf.Abs( width);
            }
        }

        public int absHeight {
            get {
                return Mathf.Abs(height);
            }
        }
    }

}
