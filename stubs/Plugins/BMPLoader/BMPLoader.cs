// Replacement for the BMP loader class of the TELVOZO.Image.BMP plug-in: decodes 1/4/8/16/24/32-bit BMP files (RLE4/RLE8, bit fields) into BMPImage.
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using UnityEngine;

namespace TELVOZO.Image.BMP
{
    public class BMPLoader
    {
        public BMPImage LoadBMP(Stream aData)
        {
            var r = new BinaryReader(aData);
            var start = aData.Position;
            var img = new BMPImage();
            img.header.magic = r.ReadUInt16();
            if (img.header.magic != 0x4D42)
                return null;
            img.header.filesize = r.ReadUInt32();
            img.header.reserved = r.ReadUInt32();
            img.header.offset = r.ReadUInt32();
            var info = new BitmapInfoHeader { size = r.ReadUInt32() };
            var core = info.size == 12;
            if (core)
            {
                info.width = r.ReadInt16();
                info.height = r.ReadInt16();
                info.nColorPlanes = r.ReadUInt16();
                info.nBitsPerPixel = r.ReadUInt16();
            }
            else
            {
                info.width = r.ReadInt32();
                info.height = r.ReadInt32();
                info.nColorPlanes = r.ReadUInt16();
                info.nBitsPerPixel = r.ReadUInt16();
                info.compressionMethod = (BMPComressionMode)r.ReadUInt32();
                info.rawImageSize = r.ReadUInt32();
                info.xPPM = r.ReadInt32();
                info.yPPM = r.ReadInt32();
                info.nPaletteColors = r.ReadUInt32();
                info.nImportantColors = r.ReadUInt32();
            }
            img.info = info;
            var mode = info.compressionMethod;
            var bitFields = mode == BMPComressionMode.BI_BITFIELDS || mode == BMPComressionMode.BI_ALPHABITFIELDS;
            if (!core && (info.size >= 52 || bitFields))
            {
                img.rMask = r.ReadUInt32();
                img.gMask = r.ReadUInt32();
                img.bMask = r.ReadUInt32();
                if (info.size >= 56 || mode == BMPComressionMode.BI_ALPHABITFIELDS)
                    img.aMask = r.ReadUInt32();
            }
            else if (info.nBitsPerPixel == 16)
            {
                img.rMask = 0x7C00;
                img.gMask = 0x03E0;
                img.bMask = 0x001F;
            }
            if (mode != BMPComressionMode.BI_RGB && mode != BMPComressionMode.BI_RLE8 && mode != BMPComressionMode.BI_RLE4 && !bitFields)
                return null;
            aData.Position = start + 14 + info.size + (info.size == 40 && bitFields ? (mode == BMPComressionMode.BI_ALPHABITFIELDS ? 16 : 12) : 0);
            img.palette = new List<Color32>();
            var bpp = info.nBitsPerPixel;
            var colors = bpp <= 8 ? (info.nPaletteColors == 0 ? 1 << bpp : (int)info.nPaletteColors) : 0;
            for (var i = 0; i < colors; i++)
            {
                var c = r.ReadBytes(core ? 3 : 4);
                img.palette.Add(new Color32(c[2], c[1], c[0], 255));
            }
            aData.Position = start + img.header.offset;
            int w = info.absWidth, h = info.absHeight;
            var pixels = new Color32[w * h];
            var rows = new int[h];
            for (var y = 0; y < h; y++)
                rows[y] = info.height > 0 ? y : h - 1 - y;
            if (mode == BMPComressionMode.BI_RLE8 || mode == BMPComressionMode.BI_RLE4)
                ReadRle(r, img, pixels, w, h, rows, mode == BMPComressionMode.BI_RLE4);
            else
            {
                var stride = (w * bpp + 31) / 32 * 4;
                for (var y = 0; y < h; y++)
                {
                    var row = r.ReadBytes(stride);
                    for (var x = 0; x < w; x++)
                        pixels[rows[y] * w + x] = ReadPixel(img, row, x, bpp);
                }
            }
            img.imageData = pixels;
            return img;
        }

        private static Color32 ReadPixel(BMPImage img, byte[] row, int x, int bpp)
        {
            switch (bpp)
            {
                case 1:
                case 2:
                case 4:
                case 8:
                    var bit = x * bpp;
                    var index = (row[bit / 8] >> (8 - bpp - bit % 8)) & ((1 << bpp) - 1);
                    return index < img.palette.Count ? img.palette[index] : new Color32(0, 0, 0, 255);
                case 24:
                    return new Color32(row[x * 3 + 2], row[x * 3 + 1], row[x * 3], 255);
                default:
                    var v = bpp == 16 ? (uint)(row[x * 2] | row[x * 2 + 1] << 8) : (uint)(row[x * 4] | row[x * 4 + 1] << 8 | row[x * 4 + 2] << 16 | row[x * 4 + 3] << 24);
                    return new Color32(Channel(v, img.rMask), Channel(v, img.gMask), Channel(v, img.bMask), img.aMask == 0 ? (byte)255 : Channel(v, img.aMask));
            }
        }

        private static byte Channel(uint value, uint mask)
        {
            if (mask == 0)
                return 0;
            var bits = BitOperations.PopCount(mask);
            var max = (1UL << bits) - 1;
            return (byte)(((value & mask) >> BitOperations.TrailingZeroCount(mask)) * 255UL / max);
        }

        private static void ReadRle(BinaryReader r, BMPImage img, Color32[] pixels, int w, int h, int[] rows, bool four)
        {
            int x = 0, y = 0;
            void Put(int index)
            {
                if (x < w && y < h)
                    pixels[rows[y] * w + x] = index < img.palette.Count ? img.palette[index] : new Color32(0, 0, 0, 255);
                x++;
            }
            while (y < h && r.BaseStream.Position < r.BaseStream.Length)
            {
                int count = r.ReadByte(), value = r.ReadByte();
                if (count > 0)
                {
                    for (var i = 0; i < count; i++)
                        Put(four ? (i % 2 == 0 ? value >> 4 : value & 15) : value);
                }
                else if (value == 0)
                {
                    x = 0;
                    y++;
                }
                else if (value == 1)
                    break;
                else if (value == 2)
                {
                    x += r.ReadByte();
                    y += r.ReadByte();
                }
                else
                {
                    var bytes = r.ReadBytes(four ? (value + 1) / 2 : value);
                    for (var i = 0; i < value; i++)
                        Put(four ? (i % 2 == 0 ? bytes[i / 2] >> 4 : bytes[i / 2] & 15) : bytes[i]);
                    if (bytes.Length % 2 == 1)
                        r.ReadByte();
                }
            }
        }
    }
}
