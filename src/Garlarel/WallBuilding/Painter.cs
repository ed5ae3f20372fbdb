/*
 * Declares a window type that refers to a black window, a surface and that surface's guid, plus a
 * 2D offset.
 */
using Garlarel.Utils;
using UnityEngine;

namespace Garlarel.WallBuilding
{
    public class Painter : AbstractWindow
    {
        #region Fields

        public BlackWindow BlackWindow;

        public string InvoluteGuid;

        public Surface Involute;

        public Vector2 Offset;

        #endregion
    }
}
