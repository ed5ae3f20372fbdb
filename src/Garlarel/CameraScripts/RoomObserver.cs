/*
 * Free-flying observer camera, driven each unfrozen frame by keyboard movement and right-mouse
 * look. Start adds a small sphere collider and a gravity-free Rigidbody with rotation frozen.
 * HandleInputs moves the camera only by setting that body's velocity, so movement goes through the
 * physics engine. HandleObserving rotates the transform directly while the right button is held,
 * with the cursor locked for the drag, and LimitsCheck clamps the pitch.
 */
using UnityEngine;
using UnityEngine.XR;

namespace Garlarel.CameraScripts
{
    public class RoomObserver : AbstractCamera
    {
        public SphereCollider Coll;
        public float MouseSensitivity = 50;
        public float MoveSensitivity = 100;
        private Rigidbody Rigidbody;
        private Vector3 Move = new Vector3();

        private void Start()
        {
            // Coll is replaced by a freshly added collider, so a value assigned in the inspector
            // does not survive Start.
            Coll = gameObject.AddComponent<SphereCollider>();
            Coll.center = Vector3.zero;
            Coll.radius = 0.2f;
            Rigidbody = gameObject.AddComponent<Rigidbody>();
            Rigidbody.useGravity = false;
            // Frozen rotation keeps collisions from spinning the camera; only HandleObserving
            // turns it.
            Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        }

        protected override void UpdateMethod()
        {
            HandleInputs();
            HandleObserving();
        }

        private void HandleInputs()
        {
            Move = Vector3.zero;

            #region Moving
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                Move += GetMoveVector(transform.forward);
            }

            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                Move -= GetMoveVector(transform.forward);
            }

            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                Move -= GetMoveVector(transform.right);
            }

            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                Move += GetMoveVector(transform.right);
            }

            if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.PageDown))
            {
                Move -= Vector3.up;
            }

            if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.PageUp))
            {
                Move += Vector3.up;
            }

            // Normalizing keeps diagonal or combined keys at one speed, and opposite keys cancel
            // to zero; e.g. MoveSensitivity 100 times the default 0.02 fixed step gives a target
            // of 2 units per second.
            Move = Move.normalized * MoveSensitivity * Time.fixedDeltaTime;
            // Moving halfway to the target each frame smooths starts, and after release the
            // velocity halves every frame rather than stopping at once.
            Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, Move, 0.5f);
            #endregion
        }

        /// <summary>
        /// Flattens a direction onto the ground plane and renormalizes it, so pitch never slows
        /// travel; a forward pointing straight down gives zero.
        /// </summary>
        private Vector3 GetMoveVector(Vector3 dir)
        {
            Vector3 horizontal = dir;
            horizontal.y = 0;
            horizontal.Normalize();
            return horizontal;
        }

        private void HandleObserving()
        {
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                Cursor.lockState = CursorLockMode.Locked;
            }

            if (Input.GetKey(KeyCode.Mouse1))
            {
               Vector3 euler = transform.rotation.eulerAngles; ;
               euler.x -= Input.GetAxis("Mouse Y") * Time.fixedDeltaTime * MouseSensitivity * 6;
               euler.y += Input.GetAxis("Mouse X") * Time.fixedDeltaTime * MouseSensitivity * 6 ;
               euler.z = 0;
               LimitsCheck(ref euler);
               gameObject.transform.rotation = Quaternion.Euler(euler);
            }
            else if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                Cursor.lockState = CursorLockMode.None;
            }
            



        }

        /// <summary>
        /// Keeps pitch within 80 degrees of level: x=85 maps to 5 and is pulled back to 80, and
        /// x=275 maps to 175 and is pushed to 280.
        /// </summary>
        private void LimitsCheck(ref Vector3 euler)
        {
            float UpCheckingAngle = Mathf.Abs((euler.x - 450.0f) % 360.0f);
            if (UpCheckingAngle > 170)
            {
                euler.x += UpCheckingAngle - 170;
            }
            if (UpCheckingAngle < 10)
            {
                euler.x += UpCheckingAngle - 10f;
            }
        }
    }
}
