/*
 * Hands out ids made of "Obj" and a nine-digit, zero-padded counter that starts at a random value
 * and wraps to zero after 999999999.
 */
using UnityEngine;

namespace Garlarel
{
    public class CeramicIdProvider
    {
        private const int _maxValue = 999999999;

        private static int _lastId;

        static CeramicIdProvider()
        {
            _lastId = UnityEngine.Random.Range(0, _maxValue);
        }
        
        public static string NewId()
        {
            // The counter is raised before formatting, so a last value of 41 gives Obj000000042.
            _lastId++;

            if (_lastId > _maxValue)
            {
                _lastId = 0;
            }
                
            return $"Obj{_lastId:D9}";
        }
    }
}
