/*
 * Draws a UI line on a screen-space canvas from the controller's last placed point to a given
 * world position, and labels it with the length. Start registers the component as a display with
 * SizeDrawController and takes the controller's camera. The controller then calls SetDisplayData,
 * which projects both ends to canvas points and sizes, centres and rotates the line image. It also
 * turns the listed transforms by 180 degrees when this object's own z rotation lies between 90 and
 * 270 degrees, and prints the scaled world distance.
 */
using SizeDrawing.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing.Elements
{
    public class SizeDrawLine : MonoBehaviour, ICameraNeeding, IDrawDataDisplay
    {
        [SerializeField] private Image _line;
        [SerializeField] private Text _label;
        [SerializeField] private float _thickness;
        /// <summary>
        /// Each of these transforms gets a local z rotation of either 180 or 0 degrees on every
        /// SetDisplayData call.
        /// </summary>
        [SerializeField] private Transform[] RotateIfFlipped;

        private Vector2 _size;

        public Camera Camera { get; set; }

        protected void Start()
        {
            RegisterDisplay();

            Camera = SizeDrawController.Camera;

            // The height is the configured thickness and the width starts at zero, so the line has
            // no length until the first SetDisplayData call.
            _size = new Vector2(0, _thickness);
            _line.rectTransform.sizeDelta = _size;

        }

        /// <summary>
        /// Sets position of a line between two points in a world space.
        /// </summary>
        /// <param name="from">First point of a line.</param>
        /// <param name="to">Second point of a line.</param>
        protected void SetLineTransform(Vector3 from, Vector3 to)
        {
            var from_new = PointConvertor.PositionOnScreenSpaceCanvas(Camera, from);
            var to_new = PointConvertor.PositionOnScreenSpaceCanvas(Camera, to);

            // The width is the canvas distance between the ends, and the anchored position is
            // their midpoint; ends at (0,0) and (100,0) give a width of 100 centred at (50,0).
            _size.x = Vector3.Distance(from_new, to_new);
            _line.rectTransform.sizeDelta = _size;
            _line.rectTransform.anchoredPosition = ((from_new + to_new) / 2);

            // Turns the canvas direction into Euler angles. When the result carries a y rotation
            // above 0.1 degrees, it is folded into a pure z rotation of 180 minus z, so the image
            // stays flat in the canvas plane.
            Vector3 angle = (Quaternion.LookRotation(to_new - from_new, Vector3.right) * Quaternion.Euler(0, 90, 0)).eulerAngles;
            if (angle.y > 0.1f)
            {
                angle.y = 0;
                angle.z = 180 - angle.z;
            }
            _line.rectTransform.rotation = Quaternion.Euler(angle);
        }

        public void RegisterDisplay()
        {
            SizeDrawController.RegisterDisplay(this);
        }

        public void SetDisplayData(Vector3 worldPosition)
        {
            Vector3 lastPoint = SizeDrawController.LastPosition;
            SetLineTransform(lastPoint, worldPosition);
            foreach (var tr in RotateIfFlipped)
            {
                if (System.Math.Abs(transform.rotation.eulerAngles.z) > 90 && System.Math.Abs(transform.eulerAngles.z) < 270)
                {
                    tr.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                }
                else
                {
                    tr.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
            }
            // The label uses the world-space distance, not the canvas width, multiplied by
            // SizeMultiplier and formatted with FloatOutputFormat.
            _label.text = (Vector3.Distance(lastPoint, worldPosition) * SizeDrawMeasurements.SizeMultiplier).ToString(SizeDrawMeasurements.FloatOutputFormat);
        }
        public void DisposeDisplay()
        {
            SizeDrawController.DisposeDisplay(this);
        }
    }
}
