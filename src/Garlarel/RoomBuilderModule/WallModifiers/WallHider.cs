/*
 * Hides a wall's renderer and child objects while the main camera faces the same way as
 * WallDirection, and shows them again once it doesn't. WorkMode flips between two states, starting
 * in WaitToHide. The static Disabled flag blocks hiding for every wall and forces hidden walls
 * back on.
 */
using System;
using UnityEngine;

namespace Garlarel.RoomBuilderModule.WallModifiers
{
    public class WallHider : MonoBehaviour
    {
        public MeshRenderer MR;
        public Vector3 WallDirection;

        public static bool Disabled;

        private Action WorkMode;

        private void Start()
        {
            WorkMode = WaitToHide;
        }

        private void Update()
        {
            WorkMode();

            if (MR != null)
            {
                Debug.DrawLine(MR.transform.position, MR.transform.position + WallDirection * 100);
                // Editor-only debug rays for the wall direction and the camera's forward.
                Debug.DrawLine(Camera.main.transform.position, Camera.main.transform.position + Camera.main.transform.forward * 100, Color.red);
            }
        }

        private void WaitToShow()
        {
            // A dot product of exactly 0, a perpendicular view, counts as showing.
            if (Vector3.Dot(Camera.main.transform.forward, WallDirection) <= 0 || Disabled)
            {
                WorkMode = WaitToHide;

                TurnChilds(true);
                TurnMR(true);
            }
        }

        private void WaitToHide()
        {
            if (Disabled) return;

            // Example: camera forward (0,0,1) with WallDirection (0,0,1) gives a dot of 1, so the
            // wall is hidden.
            if (Vector3.Dot(Camera.main.transform.forward, WallDirection) > 0)
            {
                WorkMode = WaitToShow;

                TurnChilds(false);
                TurnMR(false);
            }
        }

        private void TurnChilds(bool value)
        {
            int children = transform.childCount;

            for (int i = 0; i < children; i++)
            {
                transform.GetChild(i).gameObject.SetActive(value);
            }
        }

        private void TurnMR(bool value)
        {
            if (MR != null)
            {
                MR.enabled = value;
            }
        }
    }
}
