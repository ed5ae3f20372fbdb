/*
 * Small static helpers for filtering lists and for intersecting two lines in the horizontal XZ
 * plane.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CommonTools
{
    /// <summary>
    /// Returns the argument itself, not the list element, when some element Equals it; otherwise
    /// returns default. some must be non-null because Equals is called on it.
    /// </summary>
    public static T GetFirstOrDefault<T>(T some, List<T> someList)
    {
        foreach (var objItem in someList)
        {
            if (some.Equals(objItem))
            {
                return some;
            }
        }

        return default;
    }

    /// <summary>
    /// Treats both segments as infinite lines z = c·x + k and returns their crossing at y 0.
    /// Example: (0,0)-(2,2) gives c1 1, k1 0, and (0,2)-(2,0) gives c2 -1, k2 2, so x = 2/2 = 1 and
    /// z = 1. Parallel lines, or a line with equal x at both ends, make the float divisions give
    /// infinity or NaN.
    /// </summary>
    public static Vector3 FindIntersection(Vector3 firstStart, Vector3 firstEnd, Vector3 secondStart, Vector3 secondEnd)
    {
        float k1 = (firstEnd.x * firstStart.z - firstStart.x * firstEnd.z) / (firstEnd.x - firstStart.x);
        float k2 = (secondEnd.x * secondStart.z - secondStart.x * secondEnd.z) / (secondEnd.x - secondStart.x);
        float c1 = (firstEnd.z - firstStart.z) / (firstEnd.x - firstStart.x);
        float c2 = (secondEnd.z - secondStart.z) / (secondEnd.x - secondStart.x);
        var x = (k2 - k1) / (c1 - c2);
        var z = c1 * x + k1;

        return new Vector3(x, 0, z);
    }

    /// <summary>
    /// Appends to listTo without clearing it; every item must be non-null for Equals.
    /// </summary>
    public static void AddInListExcept<T>(List<T> listFrom, List<T> listTo, T except)
    {
        foreach (var item in listFrom)
        {
            if(!item.Equals(except))
                listTo.Add(item);
        }
    }

    public static List<T> GetListExcept<T>(List<T> listFrom, T except)
    {
        var listTo = new List<T>();
        foreach (var item in listFrom)
        {
            if (!item.Equals(except))
                listTo.Add(item);
        }

        return listTo;
    }
}
