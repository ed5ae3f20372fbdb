/*
 * Converts a six-digit hex colour string into an opaque Unity Color.
 */
using System;
using UnityEngine;
using System.Globalization;

public class HelperMethods
{
	
    /// <summary>
    /// A leading "#" is stripped first, then a leading "0x", and exactly six characters must
    /// remain, or an Exception naming the string is thrown.
    /// </summary>
    public static Color Parse(string hexstring)
    {
        if (hexstring.StartsWith("#"))
        {
            hexstring = hexstring.Substring(1);
        }

        if (hexstring.StartsWith("0x"))
        {
            hexstring = hexstring.Substring(2);
        }

        if (hexstring.Length != 6)
        {
            throw new Exception(String.Format("{0} is not a valid color string.", hexstring));
        }
        
        // Each two-character pair is read as a hex byte, so "#FF8000" gives 255, 128, 0 with alpha
        // 255; a non-hex pair makes byte.Parse throw FormatException.
        var r = byte.Parse(hexstring.Substring(0, 2), NumberStyles.HexNumber);
        var g = byte.Parse(hexstring.Substring(2, 2), NumberStyles.HexNumber);
        var b = byte.Parse(hexstring.Substring(4, 2), NumberStyles.HexNumber);

        return new Color32(r, g, b, 255);
    }
}
