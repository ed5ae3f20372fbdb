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

    public HSBColor(float h, float s, float b, float a = 1f)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public HSBColor(Color col)
    {
        this = FromColor(col);
    }

    public static HSBColor FromColor(Color color)
    {
        var max = Math.Max(color.r, Math.Max(color.g, color.b));
        var min = Math.Min(color.r, Math.Min(color.g, color.b));
        var delta = max - min;
        float hue = 0;
        if (delta > 0)
        {
            if (max == color.r)
                hue = (color.g - color.b) / delta;
            else if (max == color.g)
                hue = 2 + (color.b - color.r) / delta;
            else
                hue = 4 + (color.r - color.g) / delta;
            hue /= 6;
            if (hue < 0)
                hue += 1;
        }
        return new HSBColor(hue, max > 0 ? delta / max : 0, max, color.a);
    }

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
