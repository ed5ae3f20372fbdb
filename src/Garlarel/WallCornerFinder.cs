/*
 * Turns a picked world position into a WallCorner, reusing an existing one where possible. The
 * position is first rounded to the grid when grid snap is on. When ortho snap is on, it is then
 * pulled onto the x or z of existing corners lying within OrthoPixelDistance pixels on screen.
 * After that, any stored corner closer than 0.01 is returned instead of a new one.
 */
using UnityEngine;
namespace Garlarel
{
    public static class WallCornerFinder
    {
        /// <summary>
        /// Screen tolerance in pixels for OrthoCheck; being public static, a change affects every
        /// later call.
        /// </summary>
        public static float OrthoPixelDistance = 20;
        public static WallCorner HandlePosition(Vector3 pos, CornerCollection cornerCollection, bool addInCornerList = true)
        {
            WallCorner maybeWallCorner = null;

            if (GridSnapToggle.Accept)
            {
                float xStep = GridSnapToggle.XStep;
                float yStep = GridSnapToggle.YStep;

                // Example: with XStep 0.5, x 1.3 becomes 0.5 * Round(2.6) = 1.5; YStep rounds
                // world z, and height is left as given.
                pos.x = xStep * Mathf.Round(pos.x / xStep);
                pos.z = yStep * Mathf.Round(pos.z / yStep);
            }

            if (OrthoSnapToggle.Accept)
            {
                // Each corner is tested against the position as already adjusted by earlier
                // corners, so a later corner can override an earlier snap.
                foreach (WallCorner existingCorner in cornerCollection.WallCorners)
                {
                    pos = OrthoCheck(existingCorner.Position, pos);
                }
            }

            foreach (WallCorner corner in cornerCollection.WallCorners)
            {
                if (Vector3.Distance(corner.Position, pos) < 0.01f) //избежания дублирования углов, если координаты совпадают
                {
                    maybeWallCorner = corner;
                    break;
                }
            }

            if (maybeWallCorner == null) //создание, если не создано
            {
                maybeWallCorner = new WallCorner(pos);
                // With addInCornerList false the corner is returned but not stored, so a repeated
                // call for the same point makes another corner.
                if (addInCornerList)
                {
                    cornerCollection.WallCorners.Add(maybeWallCorner);
                }
            }

            return maybeWallCorner;
        }

        private static Vector3 OrthoCheck(Vector3 existingP, Vector3 newP)
        {
            Vector3 existingInPx = Camera.main.WorldToScreenPoint(existingP);
            Vector3 newInPx = Camera.main.WorldToScreenPoint(newP);

            Vector3 result = newP;
            // Closeness in screen y aligns world z, and closeness in screen x aligns world x.
            if (Mathf.Abs(existingInPx.y - newInPx.y) <= OrthoPixelDistance)
            {
                result.z = existingP.z;
            }
            if (Mathf.Abs(existingInPx.x - newInPx.x) <= OrthoPixelDistance)
            {
                result.x = existingP.x;
            }

            return result;
        }
    }
}
