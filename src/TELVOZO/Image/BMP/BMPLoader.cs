using System;
using UnityEngine;

namespace TELVOZO.Image.BMP
{
    /// <summary>
    /// Enumeration that represents the possible compression
    /// modes of a bitmap.
    /// </summary>
    public enum BMPComressionMode
    {
        BI_RGB = 0x000,
        BI_RLE8 = 0x001,
        BI_RLE4 = 0x002,
        BI_BITFIELDS = 0x003,
        BI_JPEG = 0x004,
        BI_PNG = 0x005,
        BI_ALPHABITFIELDS = 0x006,
        BI_CMYK = 0x00B,
        BI_CMYKRLE8 = 0x00C,
        BI_CMYKRLE4 = 0x00D
    }

    /// <summary>
    /// Represents a bitmap file header.
    /// </summary>
    public struct BMPFileHeader
    {
        /// <summary>
        /// The header fields follow the fixed on-disk field order of the bitmap header.
        /// </summary>
        public UInt16 magic;
        public UInt32 filesize;
        public UInt32 reserved;
        public UInt32 offset;
    }
}
