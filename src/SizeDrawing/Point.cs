/*
 * Holds a world Position and, in UpdatePoint, moves its image to that position projected into
 * screen pixels by Camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class Point : MonoBehaviour, ICameraNeeding
    {
        public Camera Camera { get; set; }

        public Vector3 Position;
        [SerializeField]
        private Image _image;
        
        public void UpdatePoint()
        {
            _image.rectTransform.anchoredPosition = PointConvertor.PositionOnScreenSpaceCanvas(Camera, Position);
        }
    }
}
