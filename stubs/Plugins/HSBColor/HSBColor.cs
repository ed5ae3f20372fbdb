// Replacement for the HSBColor plug-in struct (colour-picker sample): hue, saturation, brightness and alpha in 0..1, with real HSB/RGB conversion.
using System;
using UnityEngine;

[Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public Color ToColor()
    {
        if (s <= 0)
            return new Color(b, b, b, a);
        var sector = (h - MathF.Floor(h)) * 6;
        var i = (int)sector;
        var f = sector - i;
        var p = b * (1 - s);
        var q = b * (1 - s * f);
        var t = b * (1 - s * (1 - f));
        switch (i)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }
}
