// Stand-in for the Unity engine: Color, Color32 and ColorUtility.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public partial struct Color : IEquatable<Color>, IFormattable
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);
        public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);
        public static Color HSVToRGB(float H, float S, float V, bool hdr)
        {
            Color c = white;
            if (S == 0f)
            {
                c.r = V; c.g = V; c.b = V;
                return c;
            }
            if (V == 0f) return black;
            float h6 = H * 6f;
            int sector = (int)Math.Floor(h6);
            float t = h6 - sector;
            float p = V * (1f - S), q = V * (1f - S * t), u = V * (1f - S * (1f - t));
            switch (sector)
            {
                case -1: c.r = V; c.g = p; c.b = q; break;
                case 0: c.r = V; c.g = u; c.b = p; break;
                case 1: c.r = q; c.g = V; c.b = p; break;
                case 2: c.r = p; c.g = V; c.b = u; break;
                case 3: c.r = p; c.g = q; c.b = V; break;
                case 4: c.r = u; c.g = p; c.b = V; break;
                case 5: c.r = V; c.g = p; c.b = q; break;
                case 6: c.r = V; c.g = u; c.b = p; break;
            }
            if (!hdr)
            {
                c.r = Mathf.Clamp01(c.r); c.g = Mathf.Clamp01(c.g); c.b = Mathf.Clamp01(c.b);
            }
            return c;
        }
        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
            float min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
            V = max;
            if (max == 0f)
            {
                H = 0f;
                S = 0f;
                return;
            }
            float delta = max - min;
            S = delta / max;
            if (delta == 0f)
            {
                H = 0f;
                return;
            }
            if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r) H = 4f + (rgbColor.r - rgbColor.g) / delta;
            else if (rgbColor.g > rgbColor.r) H = 2f + (rgbColor.b - rgbColor.r) / delta;
            else H = (rgbColor.g - rgbColor.b) / delta;
            H /= 6f;
            if (H < 0f) H += 1f;
        }
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float b) => new Color(a.r * b, a.g * b, a.b * b, a.a * b);
        public static bool operator ==(Color lhs, Color rhs) => (Vector4)lhs == (Vector4)rhs;
        public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);
        /// <summary>
        /// Components are compared with ==, so a NaN component never equals itself; Unity's Equals
        /// uses float.Equals, where NaN matches NaN.
        /// </summary>
        public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
        public override bool Equals(object other) => other is Color c && Equals(c);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() => ToString(null, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F3";
            formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
            return $"RGBA({r.ToString(format, formatProvider)}, {g.ToString(format, formatProvider)}, {b.ToString(format, formatProvider)}, {a.ToString(format, formatProvider)})";
        }
    }

    [Serializable]
    public partial struct Color32 : IFormattable
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        private static byte ToByte(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public override string ToString() => ToString(null, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
            return $"RGBA({r.ToString(format, formatProvider)}, {g.ToString(format, formatProvider)}, {b.ToString(format, formatProvider)}, {a.ToString(format, formatProvider)})";
        }
    }

    public static partial class ColorUtility
    {
        private static readonly Dictionary<string, uint> Named = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", 0xff0000ff }, { "cyan", 0x00ffffff }, { "blue", 0x0000ffff }, { "darkblue", 0x0000a0ff },
            { "lightblue", 0xadd8e6ff }, { "purple", 0x800080ff }, { "yellow", 0xffff00ff }, { "lime", 0x00ff00ff },
            { "fuchsia", 0xff00ffff }, { "white", 0xffffffff }, { "silver", 0xc0c0c0ff }, { "grey", 0x808080ff },
            { "black", 0x000000ff }, { "orange", 0xffa500ff }, { "brown", 0xa52a2aff }, { "maroon", 0x800000ff },
            { "green", 0x008000ff }, { "olive", 0x808000ff }, { "navy", 0x000080ff }, { "teal", 0x008080ff },
            { "aqua", 0x00ffffff }, { "magenta", 0xff00ffff }
        };
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color();
            if (string.IsNullOrEmpty(htmlString)) return false;
            uint rgba;
            if (htmlString[0] == '#')
            {
                string hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    string wide = "";
                    foreach (char ch in hex) wide += new string(ch, 2);
                    hex = wide;
                }
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba)) return false;
            }
            else if (!Named.TryGetValue(htmlString, out rgba))
            {
                return false;
            }
            color = new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
            return true;
        }
    }
}
