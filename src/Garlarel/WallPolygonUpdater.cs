/*
 * Refreshes a wall's floor points, then one face at the floor's height: the front polygon and
 * frame when the oriented wall is codirectional, otherwise the back.
 */
using UnityEngine;
namespace Garlarel
{
    public static class WallPolygonUpdater
    {
        public static void UpdatePolygon(OrientedWall data)
        {
            data.Source.WallPoints.FloorPoints = WallPointsGenerator.GeneratePoints(data.Source);
            if (data.Codirectional)
            {
                WallPolygonFinder.FindPolygon(data.Source, data.Source.Floor.Height, out data.Source.Front.Polygon,
                    out data.Source.Front.CoordinateSystem, true);
            }
            else
            {
                WallPolygonFinder.FindPolygon(data.Source, data.Source.Floor.Height, out data.Source.Back.Polygon,
                    out data.Source.Back.CoordinateSystem, false);
            }
        }
    }
}
