/*
 * Pairs each element of a sequence with its zero-based position, lazily. Nothing is enumerated
 * until the result is iterated, and each new iteration starts the index again at zero.
 */
using System.Collections.Generic;

namespace Garlarel.Utils.Extensions
{
    public static class IEnumerableExtension
    {
        public static IEnumerable<(int index, T value)> Enumerate<T>(this IEnumerable<T> ienumerable)
        {
            var index = 0;
            foreach (var value in ienumerable)
            {
                yield return (index, value);
                index++;
            }
        }
    }
}
