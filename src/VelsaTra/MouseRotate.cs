using UnityEngine;
using UnityEngine.EventSystems;

namespace VelsaTra
{
    /// <summary>
    /// Turns the shown item about its rotator's axis while the left mouse button drags outside the UI.
    /// </summary>
    public class MouseRotate : MonoBehaviour
    {
        public static MouseRotate Instance;

        public GameObject TargetObject;
        public ObjectRotator rotator;

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            if (TargetObject == null || rotator == null)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Mouse0) && (EventSystem.current == null || !EventSystem.current.IsPointerOverGameObject()))
            {
                rotator._isRotating = true;
                rotator._mouseReference = Input.mousePosition;
            }
            if (!Input.GetKey(KeyCode.Mouse0))
            {
                rotator._isRotating = false;
                return;
            }
            if (!rotator._isRotating)
            {
                return;
            }
            rotator._mouseOffset = Input.mousePosition - rotator._mouseReference;
            rotator._mouseReference = Input.mousePosition;
            // A drag to the right turns the front of the item to the right.
            float angle = -rotator._mouseOffset.x * rotator._sensitivity;
            rotator._rotation = rotator.rotaionAxis == ObjectRotator.RotaionAxis.X ? new Vector3(angle, 0, 0)
                : rotator.rotaionAxis == ObjectRotator.RotaionAxis.Z ? new Vector3(0, 0, angle) : new Vector3(0, angle, 0);
            TargetObject.transform.Rotate(rotator._rotation);
        }
    }
}
