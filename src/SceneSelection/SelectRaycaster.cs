/*
 * On each left click that is not over a UI element, casts a ray from the main camera through the
 * mouse and hands it to every subscribed selector. The camera is cached in Start.
 */
using System;
using Garlarel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SceneSelection
{
    public class SelectRaycaster : MonoBehaviour
    {
        private Camera Camera;
        public static event Func<Ray, bool> RayCasted;

        private void Start()
        {
            Camera = Camera.main;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Mouse0) && !EventSystem.current.IsPointerOverGameObject())
            {
                var ray = Camera.ScreenPointToRay(Input.mousePosition);
                RayCasted(ray);
            }
        }
    }
}
