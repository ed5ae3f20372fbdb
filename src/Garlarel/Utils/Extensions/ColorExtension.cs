/*
 * Returns a copy of a color with any of its r, g, b or a channels replaced. A channel passed as
 * null keeps its value, so With(a: 0.5f) changes only the alpha.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Garlarel.Utils.Extensions
{
    public static class ColorExtension
    {
        public static Color With(this Color color, float? r = null, float? g = null, float? b = null, float? a = null)
        {
            return new Color
            {
                r = r ?? color.r,
                g = g ?? color.g,
                b = b ?? color.b,
                a = a ?? color.a
            };
        }
    }
}
