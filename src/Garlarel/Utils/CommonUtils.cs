/*
 * Formats byte counts for display and splits a long into a quotient and remainder by int.MaxValue.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public class CommonUtils
    {
        /// <summary>
        /// Walks from the largest unit down to the first power not above the count. B is the
        /// fallback for zero or negative input. For example, 1500 stops at 10^3 and prints 1.5,
        /// rounded to a whole number, with kB. Since the input is an int, units above GB are never
        /// chosen.
        /// </summary>
        public static string ReadableByteCount(int byteCount)
        {
            string[] metrics = { "EB", "PB", "TB", "GB", "MB", "kB", "B" };
            float[] powers = {
            Mathf.Pow(10, 18), Mathf.Pow(10, 15),
            Mathf.Pow(10, 12), Mathf.Pow(10, 9),
            Mathf.Pow(10, 6), Mathf.Pow(10, 3),
            Mathf.Pow(10, 0)
            };
            var index = 0;
            while (index < powers.Length - 1 && powers[index] > byteCount) index++;

            return string.Format("{0:0.}{1}", byteCount / powers[index], metrics[index]);
        }

        /// <summary>
        /// The divisor is int.MaxValue, so value equals quotient * int.MaxValue + reminder. For
        /// example, 5,000,000,000 gives 2 and 705,032,706. A negative value gives a negative
        /// remainder.
        /// </summary>
        public static void LongToInts(long value, out int quotient, out int reminder)
        {
            quotient = (int)(value / int.MaxValue);
            reminder = (int)(value % int.MaxValue);
        }
    }
}
