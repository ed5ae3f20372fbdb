using System.Collections.Generic;
using UnityEngine;

namespace TELVOZO.Image.BMP
{

    public class BMPImage
    {
        public BMPFileHeader header;
        public BitmapInfoHeader info;

        /// <summary>
        /// Contains the color table in the form of an array of RGBQUAD values or 3-byte RGB triples. RGBQUAD not used at well, just 3bytes RGB in boThe number of entries in the array depends on the value of the biBitCount member.
        /// </summary>
        public List<Color32> palette;

        public Color32[] imageData;

        /// <summary>
        /// imageData must hold exactly absWidth times absHeight pixels, in row order from the
        /// bottom, as SetPixels32 expects.
        /// </summary>
        public Texture2D ToTexture2D() {
            var tx = new Texture2D(info.absWidth, info.absHeight);
            tx.SetPixels32(imageData);
            tx.Apply();
            return tx;
        }

        /// <summary>
        /// Default masks pick red, green and blue from a 32-bit pixel; the zero alpha mask means no
        /// alpha channel.
        /// </summary>
        public uint rMask = 0x00FF0000;
        public uint gMask = 0x0000FF00;
        public uint bMask = 0x000000FF;
        public uint aMask = 0x00000000;

    }
}
