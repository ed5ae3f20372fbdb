/*
 * Event arguments that pair a Wall with the WallChangeMethod to apply to it.
 */
using Garlarel.RoomBuilderModule;
using System;

namespace Garlarel.LiveCanvasModule
{
    public class HandledWallMethodChanged : EventArgs
    {
        public Wall Wall;
        public WallChangeMethod Method;

        public HandledWallMethodChanged(Wall wall, WallChangeMethod method)
        {
            Wall = wall;
            Method = method;
        }
    }
}
