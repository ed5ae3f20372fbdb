/*
 * Orbit camera: Start creates a holder object and parents the camera 8 units above it, so rotating
 * the holder swings the camera around the holder's position, which SetRotationCenter moves. Each
 * unfrozen frame applies keypad zoom, WASD rotation, mouse orbit while the right button is held,
 * and scroll zoom when the static PossibleToZoom allows. Zooming shifts the camera along the
 * holder's local y axis. ArrowInputFieldHandler.LockedByOutside is set on right-button press and
 * cleared on release.
 */
using UnityEngine;

namespace Garlarel.CameraScripts
{
    public class RotateAroundCamera : AbstractCamera
    {
        public float Sensitivity;
        private float CheckingAngle;
        /// <summary>
        /// Static, so SetRotationCenter can reach it without an instance; before Start it is null
        /// and that call does nothing.
        /// </summary>
        public static GameObject Holder;
        private readonly Vector3 StartPos = new Vector3(0, 8, 0);
        private Vector3 Zoom = new Vector3(0, 0, 0);
        public static bool PossibleToZoom;

        public static void SetRotationCenter(Vector3 pos)
        {
            if (Holder != null)
                Holder.transform.position = pos;
        }

        // Start is called before the first frame update
        void Start()
        {
            Holder = new GameObject("CameraHolder");
            this.transform.SetParent(Holder.transform);
            this.transform.localPosition = StartPos;
            PossibleToZoom = true;
        }


        protected override void UpdateMethod()
        {
            KeyboardZoom();
            KeyboardRotation();
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                ArrowInputFieldHandler.LockedByOutside = true;
            }

            // The camera orbits while the right button is held.
            if (Input.GetKey(KeyCode.Mouse1))
            {
                MouseRotation();
            }

            if (PossibleToZoom)
            {
                MouseZoom();
            }

            if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                ArrowInputFieldHandler.LockedByOutside = false;
            }
        }

        private void KeyboardRotation()
        {
            Vector3 euler = Holder.transform.rotation.eulerAngles;
            float angle = Time.deltaTime * Sensitivity;
            if (Input.GetKey(KeyCode.W))
            {
                euler.x += angle;
            }

            if (Input.GetKey(KeyCode.S))
            {
                euler.x -= angle;
            }

            if (Input.GetKey(KeyCode.A))
            {
                euler.y += angle;
            }

            if (Input.GetKey(KeyCode.D))
            {
                euler.y -= angle;
            }
            LimitsCheck(ref euler);

            Holder.transform.rotation = Quaternion.Euler(euler);
        }

        private void KeyboardZoom()
        {
            if (Input.GetKey(KeyCode.KeypadPlus))
            {
                // Plus moves the camera toward the holder and minus moves it away; with both held
                // minus wins, being checked last.
                Zoom.y = -Time.deltaTime * Sensitivity * 0.1f;
            }

            if (Input.GetKey(KeyCode.KeypadMinus))
            {
                Zoom.y = Time.deltaTime * Sensitivity * 0.1f;
            }

            transform.localPosition += Zoom;
            // Zoom is reset so each step applies only once.
            Zoom.y = 0;
        }

        private void MouseRotation()
        {
            Vector3 euler = Holder.transform.rotation.eulerAngles;
            euler.x -= Input.GetAxis("Mouse Y") * Time.deltaTime * Sensitivity * 6;
            euler.y += Input.GetAxis("Mouse X") * Time.deltaTime * Sensitivity * 6;
            LimitsCheck(ref euler);

            Holder.transform.rotation = Quaternion.Euler(euler);
        }

        private void MouseZoom()
        {
            // Scrolling up gives a positive delta and moves the camera toward the holder.
            Zoom.y = -Input.mouseScrollDelta.y * Time.deltaTime * Sensitivity;
            transform.localPosition += Zoom;
            Zoom.y = 0;
        }

        private void LimitsCheck(ref Vector3 euler)
        {
            // Pins holder pitch to within 0.01 degrees of level, so only yaw really changes: x=5
            // maps to 85 and becomes 0.01, and x=355 maps to 95 and becomes 359.99.
            CheckingAngle = Mathf.Abs((euler.x - 450.0f) % 360.0f);
            if (CheckingAngle > 90.01)
            {
                euler.x += CheckingAngle - 90.01f;
            }

            if (CheckingAngle < 89.99)
            {
                euler.x += CheckingAngle - 89.99f;
            }
        }
    }
}
