/*
 * Turns an image stream into a Texture2D. Load reads the first four bytes to detect a BMP; BMP
 * data is decoded with an external BMP loader and re-encoded as PNG, while other data is read
 * whole as bytes. Normal maps get a texture in the first supported format from
 * Settings.PreferedNormalMapFormats, with a mip chain and high anisotropy; other types get a
 * default texture, and a failed decode there only logs a warning.
 */
using System;
using System.IO;
using Garlarel.DataManagement;
using Garlarel.Utils.Extensions;
using UnityEngine;
using UnityEngine.Experimental.Rendering;

namespace Garlarel.SceneManagement.Loading {
    public class TextureLoader : MonoBehaviour
    {
        public Settings Settings;
        public GraphicsFormatSelector FormatSelector;

        public static TextureLoader Instance { get; private set; }
        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The stream must be seekable, since Position is reset after the signature check and
        /// Length sizes the read.
        /// </summary>
        public Texture2D Load(Stream file, TextureType type) {
            if (file == null) {
                throw new ArgumentNullException(nameof(file));
            }

            byte[] buf;

            //if bytes are BMP encoded


            byte[] prefix = new byte[4];
            file.Read(prefix, 0, prefix.Length);
            // The modulo keeps the low 16 bits, which on little-endian platforms are the first two
            // bytes, and compares them with the BMP signature.
            if (BitConverter.ToUInt32(prefix, 0) % 65536 == 19778) {
                file.Position = 0;
                TELVOZO.Image.BMP.BMPLoader loader = new TELVOZO.Image.BMP.BMPLoader();
                buf = loader.LoadBMP(file).ToTexture2D().EncodeToPNG();
            }
            else {
                try {
                    file.Position = 0;
                    // Disposing the BinaryReader also disposes the stream, so the caller's stream
                    // is closed on this path but not after the BMP branch.
                    using (BinaryReader reader = new BinaryReader(file)) {
                        buf = reader.ReadBytes((int) (file.Length));
                    }

                }
                catch (IOException exception) {
                    throw new TextureLoadingException("Can't load texture.", exception);
                }
            }

            Texture2D texture;
            if (type == TextureType.Normal) {
                var format = FormatSelector.SelectSupported(Settings.PreferedNormalMapFormats);
                // 2048 and the mip count are only initial values; LoadImage replaces the size with
                // the image's own.
                texture = new Texture2D(2048, 2048, format, 11, TextureCreationFlags.MipChain);
                texture.anisoLevel = 16;
                texture.LoadImage(buf);
            }
            else {
                texture = new Texture2D(2048, 2048);
                if (!texture.LoadImage(buf))
                {
                    Debug.LogWarning("Failed to load texture " + type.ToString());
                }
            }
            
            return texture;
        }
    }

}
