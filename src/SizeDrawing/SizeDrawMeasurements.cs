/*
 * Holds the scale between entered distances and world units. It also gives the origin for absolute
 * measurements, at (0, CurrentHeight, 0) from the controller.
 */
using UnityEngine;

namespace SizeDrawing
{
    public class SizeDrawMeasurements : MonoBehaviour
    {
        [SerializeField] private float _sizeMultiplier;
        public static string FloatOutputFormat { get; private set; } = "0.00";
        public static SizeDrawMeasurements Instance { get; private set; }

        /// <summary>
        /// Reads Instance, so it throws until the first Start has run.
        /// </summary>
        public static float SizeMultiplier
        {
            get
            {
                return Instance._sizeMultiplier;
            }
        }
        public static Vector3 OriginPoint
        {
            get
            {
                return new Vector3(0, SizeDrawController.CurrentHeight, 0);
            }
        }

        private void Start()
        {
            // The duplicate object is destroyed and Instance stays with the first.
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            Instance = this;
        }
    }
}
