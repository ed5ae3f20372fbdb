using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// The corners of one floor.
    /// </summary>
    public class CornerCollection
    {
        public List<WallCorner> WallCorners;

        public CornerCollection()
        {
            WallCorners = new List<WallCorner>();
        }

        /// <summary>
        /// Returns the first corner at the position, or null when there is none.
        /// </summary>
        public WallCorner GetWallCornerOfPos(Vector3 position)
        {
            foreach (var corner in WallCorners)
            {
                if (corner.Position == position)
                {
                    return corner;
                }
            }
            return null;
        }

        public void Remove(WallCorner corner)
        {
            WallCorners.Remove(corner);
        }
    }
}
