/*
 * Draws an arc between two walls on a screen-space canvas and labels it with the angle between
 * them in degrees. SetBetweenWalls takes both walls' start-to-end vectors, computes the shown
 * value from Modifier and secModifier, gets the arc's start and end headings from CalculateAngle,
 * and places the marker at the first wall's end corner. Start must run before Thickness or
 * SetBetweenWalls, since both use the arc renderer it fetches, and Camera must be set before any
 * positioning call.
 */
using ProceduralToolkit;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    [RequireComponent(typeof(UIArcRenderer))]
    public class AltAngle : MonoBehaviour, ICameraNeeding
    {
        [SerializeField]
        private Text _field;
        public Camera Camera { get; set; }

        private UIArcRenderer _arcRenderer;
        public float Modifier = -1;
        public float secModifier = 180;

        public void Start()
        {
            _arcRenderer = GetComponent<UIArcRenderer>();
        }
        public float Thickness { set => _arcRenderer.SetLineWidth(value); }
        public void SetOnPosition(Vector3 calcOrigin)
        {
            transform.position = PointConvertor.PositionOnScreenSpaceCanvas(Camera, calcOrigin);
        }
        public float SetBetweenWalls(Wall firs, Wall sec)
        {
            Vector3 firDir = firs.EndCorner.Position - firs.StartCorner.Position;
            Vector3 secDir = sec.EndCorner.Position - sec.StartCorner.Position;
            // With the default values the result is 180 - angle, the interior angle, as in Angle.
            float angleValue = secModifier + (Vector3.Angle(firDir, secDir) * Modifier);
            float firSpecAngle = CalculateAngle(firs.StartCorner.Position, firs.EndCorner.Position, false);
            float secSpecAngle = CalculateAngle(sec.EndCorner.Position, sec.StartCorner.Position, false);
            // Headings measured to +Z differ by more than 180 when the walls straddle the -Z
            // direction, so both are remeasured to -Z and shifted by -180: 170 and -170 become
            // -190 and -170, a gap of 20 instead of 340.
            if (Math.Abs(firSpecAngle - secSpecAngle) > 180)
            {
                firSpecAngle = CalculateAngle(firs.StartCorner.Position, firs.EndCorner.Position, true) -180f;
                secSpecAngle = CalculateAngle(sec.EndCorner.Position, sec.StartCorner.Position, true) -180f;
            }
            _arcRenderer.SetStartAngle(-firSpecAngle);
            _arcRenderer.SetEndAngle(-secSpecAngle);
            // The cast truncates toward zero, so 89.9 is shown as "89" while the full value is
            // returned.
            _field.text = ((int)angleValue).ToString();
            SetOnPosition(firs.EndCorner.Position);
            return angleValue;
        }
        /// <summary>
        /// Returns the signed angle in degrees, about the up axis, that turns the flattened vector
        /// from vectorB to vectorA onto +Z, or onto -Z when inverted.
        /// </summary>
        public float CalculateAngle(Vector3 vectorA, Vector3 vectorB, bool inverted)
        {

            if (!inverted)
            {
                return Vector3.SignedAngle(Vector3.ProjectOnPlane(vectorA - vectorB, Vector3.up), Vector3.forward, Vector3.up);
            }
            else
            {
                return Vector3.SignedAngle(Vector3.ProjectOnPlane(vectorA - vectorB, Vector3.up), Vector3.back, Vector3.up);
            }
        }

        /// <summary>
        /// Sorts an angle into four bins: [0,90) gives 0, [90,180] gives 1, [-90,0) gives 3, and
        /// anything else, such as -120 or 200, gives 2.
        /// </summary>
        public int CalculateHalfplane(float angle)
        {
            if (angle >= 0 && angle < 90)
            {
                return 0;
            }
            if (angle >= 90 && angle <= 180)
            {
                return 1;
            }
            if (angle < 0 && angle >= -90)
            {
                return 3;
            }
            else
            {
                return 2;
            }
        }

        
    }
}
