/*
 * Shows an angle as a radial-fill image with a hole image over it, placed on a screen-space canvas
 * above a world point, and registers itself with SizeDrawController in Start. SetBetweenWalls and
 * SetByPointAndDirections both orient the hole from the vector built in CalculateEulerAngles. They
 * then pick the interior angle or its 360 complement by Inverted, write it to Value and return it.
 * SetDisplayData takes a world position, moves the marker far away when the relative angle is
 * within 0.1 of 180 or 360, and otherwise turns the input field so its text is upright. Camera
 * must be set before any positioning call.
 */
using System;
using SizeDrawing.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class Angle : MonoBehaviour, ICameraNeeding, IDrawDataDisplay
    {
        public bool Inverted;

        public Transform TextPivot;
        [SerializeField]
        private Image _fillImage;
        [SerializeField]
        private Image _holeImage;
        [SerializeField]
        private Text _field;
        public Camera Camera { get; set; }
        /// <summary>
        /// Values above 360 are wrapped, so 450 becomes 90 and fills a quarter; 360 itself is kept
        /// and fills completely. The fill image is also rotated by half the angle, so 90 turns it
        /// by 45.
        /// </summary>
        public float Value
        {
            set
            {
                if (value > 360)
                {
                    value = value % 360;
                }
                _fillImage.fillAmount = value / 360f;
                _fillImage.rectTransform.localRotation = Quaternion.AngleAxis(value / 2, Vector3.forward);
            }
        }
        /// <summary>
        /// The hole gets the fill image's width minus the value on both axes, so a 100-wide fill
        /// with thickness 10 gets a 90 by 90 hole.
        /// </summary>
        public float Thickness
        {
            set
            {
                var rectValue = _fillImage.rectTransform.sizeDelta.x - value;
                _holeImage.rectTransform.sizeDelta = new Vector2(rectValue, rectValue);
            }
        }
        
        /// <summary>
        /// Endpoints of the debug line that CalculateEulerAngles stores and OnDrawGizmos draws.
        /// </summary>
        private Vector3 fromDraw;
        private Vector3 toDraw;
        [SerializeField]
        private RectTransform inputField;
        [SerializeField]
        private RectTransform inputFieldPivot;

        protected void Start()
        {
            RegisterDisplay();
        }
        public void SetOnPosition(Vector3 calcOrigin)
        {
            transform.position = PointConvertor.PositionOnScreenSpaceCanvas(Camera, calcOrigin);
        }

        public float SetBetweenWalls(Wall firs, Wall sec)
        {
            float angleValue;
            Vector3 firDir = firs.EndCorner.Position - firs.StartCorner.Position;
            Vector3 secDir = sec.EndCorner.Position - sec.StartCorner.Position;
            Vector3 eulerAngles = CalculateEulerAngles(firs.EndCorner.Position, firDir, secDir);
            // Non-inverted gives 180 minus the angle between the directions, so a straight
            // continuation (0) gives 180 and a 90 turn gives 90; inverted gives 360 minus that,
            // 180 and 270. The look vector's yaw becomes the hole's canvas z rotation, offset from
            // 180 or from 360.
            if (!Inverted)
            {
                _holeImage.rectTransform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.z, 180 - eulerAngles.y);
                angleValue = 180 + (Vector3.Angle(firDir, secDir) * -1);
            }
            else
            {
                _holeImage.rectTransform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.z, 360 - eulerAngles.y);
                angleValue = 360 - (180 + (Vector3.Angle(firDir, secDir) * -1));
            }
            Value = angleValue;
            SetOnPosition(firs.EndCorner.Position);
            return angleValue;
        }
        public float SetByPointAndDirections(Vector3 point, Vector3 directionA, Vector3 directionB)
        {
            float angleValue;
            Vector3 firDir = directionA;
            Vector3 secDir = directionB;
            Vector3 eulerAngles = CalculateEulerAngles(point, firDir, secDir);
            if (!Inverted)
            {
                _holeImage.rectTransform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.z, 180 - eulerAngles.y);
                angleValue = 180 + (Vector3.Angle(firDir, secDir) * -1);
            }
            else
            {
                _holeImage.rectTransform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.z, 360 - eulerAngles.y);
                angleValue = 360 - (180 + (Vector3.Angle(firDir, secDir) * -1));
            }
            Value = angleValue;
            // The marker is placed at SizeDrawController.LastPosition, not at point; point only
            // feeds the gizmo line.
            SetOnPosition(SizeDrawController.LastPosition);
            return angleValue;
        }

        /// <summary>
        /// Adds the unit first direction to the negated unit second direction, so +X and +Z give
        /// (1,0,-1). It returns that vector's look rotation as Euler angles and stores gizmo
        /// endpoints 100 times the vector apart.
        /// </summary>
        private Vector3 CalculateEulerAngles(Vector3 startPoint, Vector3 firDir, Vector3 secDir)
        {
            var eulerVec = (-secDir.normalized + firDir.normalized);
            var euler = Quaternion.LookRotation(eulerVec).eulerAngles;
            fromDraw = startPoint;
            toDraw = fromDraw + eulerVec * 100;
            return euler;
        }
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(fromDraw, toDraw);
        }
        public void RegisterDisplay()
        {
            SizeDrawController.RegisterDisplay(this);
        }
        public void SetDisplayData(Vector3 worldPosition)
        {
            var cal = SizeDrawMath.GetRelativeAngle(worldPosition);
            bool zero = Math.Abs(cal - 180) < 0.1f;
            bool full = Math.Abs(cal - 360) < 0.1f;
            if (zero || full)
            {
                // Near-straight or full angles are moved to a projection of a point far off the
                // floor rather than being disabled.
                SetOnPosition(new Vector3(-9999, 0, -9999));
                return;
            }
            if (Inverted)
            {
                cal = 360 - (180 + Math.Abs(cal) * -1);
            }
            // eulerAngles are in [0,360), so z strictly between 90 and 270 means the hole is
            // upside down, and the field is turned 180 to read upright.
            if (Math.Abs(_holeImage.transform.rotation.eulerAngles.z) > 90 && Math.Abs(_holeImage.transform.eulerAngles.z) < 270)
            {
                inputField.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                return;
            }
            inputField.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        public void DisposeDisplay()
        {
            SizeDrawController.DisposeDisplay(this);
        }
    }
}
