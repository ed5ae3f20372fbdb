/*
 * Supplies the shared tolerance as a power of ten: Get() is about 0.001 and Get(2) about 0.01.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class Epsilon
    {
        private const float _single = 0.1f;
        
        public static float Get(int digitsAfterDot = 3)
        {
            return Mathf.Pow(_single, digitsAfterDot);
        }
    }
}
