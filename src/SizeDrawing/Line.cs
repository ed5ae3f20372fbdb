/*
 * Draws a measurement line as a stretched UI image between two world points projected to screen
 * space. Start sets the image height to _thickness. UpdateLine sets its width to the projected
 * distance, centres it at the midpoint and rotates it along the segment. SetDisplayData labels it
 * with the world distance from SizeDrawController.LastPosition, scaled by
 * SizeDrawMeasurements.SizeMultiplier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class Line : MonoBehaviour, ICameraNeeding
    {
        public Camera Camera { get; set; }
        [SerializeField]
        private Image _line;
        [SerializeField]
        private Text _label;
        [SerializeField]
        private float _thickness;
        private Vector3 _fromPos;
        private Vector3 _toPos;
        private Vector2 _size;

        private void Start()
        {
            _size = new Vector2(0, _thickness);
            _line.rectTransform.sizeDelta = _size;
        }
        public void UpdateLine(Vector3 from, Vector3 to)
        {
            _fromPos = PointConvertor.PositionOnScreenSpaceCanvas(Camera, from);
            _toPos = PointConvertor.PositionOnScreenSpaceCanvas(Camera, to);
            _size.x = Vector3.Distance(_fromPos, _toPos);
            _line.rectTransform.sizeDelta = _size;
            _line.rectTransform.anchoredPosition = (_fromPos + _toPos) / 2;
            // The screen depth takes part in the direction as well. Results with a y angle above
            // 0.1 are folded to y 0 with z mirrored, so a z of 30 becomes 150.
            Vector3 euler = (Quaternion.LookRotation(_toPos - _fromPos, Vector3.right) * Quaternion.Euler(0, 90f, 0)).eulerAngles;
            if (euler.y > 0.1f)
            {
                euler.y = 0;
                euler.z = (180 - euler.z);
            }
            DebugLabel.AddLine("Quaternion: " + euler.ToString());
            _line.rectTransform.rotation = Quaternion.Euler(euler);
        }

        public void SetDisplayData(Vector3 worldPosition)
        {
            // Line z rotations strictly between 90 and 270 turn the label 180 so its text stays
            // upright.
            if (Math.Abs(transform.rotation.eulerAngles.z) > 90 && Math.Abs(transform.eulerAngles.z) < 270)
            {
                _label.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }
            else
            {
                _label.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            // Printed with the default float formatting, with no rounding.
            _label.text = (Vector3.Distance(SizeDrawController.LastPosition, worldPosition) * SizeDrawMeasurements.SizeMultiplier).ToString();
        }
    }
}
