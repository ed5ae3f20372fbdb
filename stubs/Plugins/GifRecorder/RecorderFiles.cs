// Replacement helper for the recorder plug-ins: writes a one-frame GIF89a of a solid colour and a placeholder MP4 (an 'ftyp' box only, no movie data).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LineCut.GifEncoder
{
    internal static class RecorderFiles
    {
        public static void WriteSolidGif(string path, int width, int height, Color32 color)
        {
            var lzw = new List<byte>(width * height + width * height / 100 + 4);
            for (var i = 0; i < width * height; i++)
            {
                if (i % 100 == 0)
                    lzw.Add(128);
                lzw.Add(0);
            }
            lzw.Add(129);
            using var w = new BinaryWriter(File.Create(path));
            w.Write("GIF89a".ToCharArray());
            w.Write((ushort)width);
            w.Write((ushort)height);
            w.Write(new byte[] { 0xF6, 0, 0 });
            var table = new byte[128 * 3];
            table[0] = color.r;
            table[1] = color.g;
            table[2] = color.b;
            w.Write(table);
            w.Write((byte)0x2C);
            w.Write(0);
            w.Write((ushort)width);
            w.Write((ushort)height);
            w.Write(new byte[] { 0, 7 });
            for (var i = 0; i < lzw.Count; i += 255)
            {
                var n = System.Math.Min(255, lzw.Count - i);
                w.Write((byte)n);
                w.Write(lzw.GetRange(i, n).ToArray());
            }
            w.Write(new byte[] { 0, 0x3B });
        }

        public static void WritePlaceholderMp4(string path)
        {
            File.WriteAllBytes(path, new byte[] { 0, 0, 0, 24, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m',
                0, 0, 2, 0, (byte)'i', (byte)'s', (byte)'o', (byte)'m', (byte)'m', (byte)'p', (byte)'4', (byte)'1' });
        }
    }
}
