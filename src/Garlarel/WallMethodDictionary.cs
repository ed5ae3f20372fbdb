/*
 * Shared static map from each wall to its change method. Change overwrites an existing entry but
 * never adds a wall, so new walls must be put into Methods directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    public class WallMethodDictionary
    {
        public static Dictionary<Wall, RoomBuilderModule.WallChangeMethod> Methods = new Dictionary<Wall, RoomBuilderModule.WallChangeMethod>();

        public static void Change(Wall wall, RoomBuilderModule.WallChangeMethod method)
        {
            if(Methods.ContainsKey(wall))
                Methods[wall] = method;
        }
    }
}
