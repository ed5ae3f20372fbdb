/*
 * Lets a KeyValuePair be deconstructed into two variables, as in foreach (var (key, value) in
 * dictionary).
 */
using System.Collections.Generic;

namespace Garlarel.Utils.Extensions
{
    public static class KeyValuePairExtension
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> tuple, out TKey key, out TValue value)
        {
            key = tuple.Key;
            value = tuple.Value;
        }
    }
}
