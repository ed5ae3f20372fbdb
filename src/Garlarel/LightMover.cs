/*
 * Drags a selected light with the mouse on a horizontal plane, moving it by each frame's cursor
 * change while the left button is held.
 */
using SceneSelection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    public class LightMover : BaseMouseMover
    {

        protected override void Start()
        {
            base.Start();
            Plane = new Plane(Vector3.up, Vector3.zero);
            LightSelector.OnSelected += LightSelected;
        }

        private void LightSelected(LightSelectable light)
        {
            // The plane passes through the light, so the light moves without changing height.
            Plane.SetNormalAndPosition(Vector3.up, light.transform.position);
            StartCoroutine(LightMove(light.transform));
        }

        private IEnumerator LightMove(Transform lightTrans)
        {
            var start = GetMousePoint();

            while (Input.GetKey(KeyCode.Mouse0))
            {
                var pos = GetMousePoint();
                // Only the change since the last frame is added, so the light keeps its offset
                // from the grab point.
                var diff = pos - start;
                start = pos;
                lightTrans.position += diff;
                
                yield return null;
            }
        }
    }

}
