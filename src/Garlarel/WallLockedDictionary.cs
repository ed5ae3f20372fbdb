/*
 * Shared static map of lock flags per wall. Change only updates walls already present and ignores
 * unknown ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    public static class WallLockedDictionary
    {
        public static Dictionary<Wall, bool> Locks = new Dictionary<Wall, bool>();

        public static void Change(Wall wall, bool value)
        {
            if(Locks.ContainsKey(wall))
                Locks[wall] = value;
        }
    }
}
