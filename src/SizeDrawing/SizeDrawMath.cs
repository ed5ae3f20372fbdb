/*
 * Converts between world positions and the distance and angle values used while drawing. Relative
 * values are measured from the controller's LastPosition and LastDirection. Absolute values are
 * measured from SizeDrawMeasurements.OriginPoint along the world X axis. Incoming distances are
 * divided by SizeMultiplier to get world units.
 */
using System;
using UnityEngine;

namespace SizeDrawing
{
    public class SizeDrawMath
    {
        public static Vector3 WorldPointToRelative(Vector3 point)
        {
            return point - SizeDrawController.LastPosition;
        }

        public static Vector3 GetWorldPointFromRelativeAngle(float distance, float angle)
        {
            // Maps a shown angle back to a rotation: 150 becomes 30 and -150 becomes -30. Both 0
            // and 180 give 0, which means straight along LastDirection.
            angle = Math.Sign(angle) * (180f - Math.Abs(angle));
            Vector3 direction = Quaternion.AngleAxis(angle, Vector3.up) * SizeDrawController.LastDirection;

            return SizeDrawController.LastPosition + direction.normalized * (distance / SizeDrawMeasurements.SizeMultiplier);
        }
        public static Vector3 GetWorldPointFromAbsoluteAngle(float distance, float angle)
        {
            Vector3 direction = Quaternion.AngleAxis(angle, Vector3.up) * Vector3.right;

            // Example: with SizeMultiplier 100, a distance of 250 at angle 0 lands 2.5 units along
            // +X from the origin at the current height.
            return SizeDrawMeasurements.OriginPoint + direction.normalized * (distance / SizeDrawMeasurements.SizeMultiplier);
        }
        public static float GetRelativeAngle(Vector3 worldPoint)
        {
            Vector3 worldDirection = (worldPoint - SizeDrawController.LastPosition).normalized;
            float angle = Vector3.SignedAngle
            (
                SizeDrawController.LastDirection.normalized,
                worldDirection,
                Vector3.up
            );
            // A signed angle of 30 degrees from LastDirection is shown as 150, and -30 as -150. An
            // exact 0 stays 0 because Math.Sign(0) is 0.
            return Math.Sign(angle) * (180f - Math.Abs(angle));
        }
        public static float GetAbsoluteAngle(Vector3 worldPoint)
        {
            return Vector3.SignedAngle(Vector3.right, (worldPoint - SizeDrawMeasurements.OriginPoint).normalized, Vector3.up);
        }

        public static float GetRelativeDistance(Vector3 worldPoint)
        {
            return Vector3.Distance
            (
                SizeDrawController.LastPosition,
                worldPoint
            );
        }
        public static float GetAbsoluteDistance(Vector3 worldPoint)
        {
            return Vector3.Distance
            (
                SizeDrawMeasurements.OriginPoint,
                worldPoint
            );
        }
        public static Vector3 GetRelativeCoordinates(Vector3 worldPoint)
        {
            return worldPoint - SizeDrawController.LastPosition;
        }
        public static Vector3 GetWorldCoordinates(Vector3 worldPoint)
        {
            return worldPoint - SizeDrawMeasurements.OriginPoint;
        }
    }
}
