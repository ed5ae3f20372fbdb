/*
 * Switches between inner, outer or both angle displays and keeps the last computed values.
 * ChangeMode activates the matching Angle objects and stores the update delegate. Each update
 * stores what Angle.SetBetweenWalls returns in InnerAngle or OuterAngle, with the last wall passed
 * first.
 */
using System;
using UnityEngine;
using Garlarel;

namespace SizeDrawing.Renders
{
    public class SizeDrawAngleRender
    {
        private Angle _innerAngle;
        private Angle _outerAngle;

        private Action<Wall, Wall> _angleUpdate;

        public float InnerAngle { get; private set; } = 0;
        public float OuterAngle { get; private set; } = 0;
        public Vector3 LastDirection { get; private set; }

        public SizeDrawAngleRender(SizeDrawAngleMode mode, Angle inner, Angle outer)
        {
            this._innerAngle = inner;
            this._outerAngle = outer;

            ChangeMode(mode);
        }
        /// <summary>
        /// Changing mode only switches the active objects and the stored delegate. InnerAngle and
        /// OuterAngle keep their old values until an update runs again.
        /// </summary>
        public void ChangeMode(SizeDrawAngleMode mode)
        {
            switch (mode)
            {
                case SizeDrawAngleMode.Outer:
                    _outerAngle.gameObject.SetActive(true);
                    _innerAngle.gameObject.SetActive(false);
                    _angleUpdate = OuterUpdate;
                    break;
                case SizeDrawAngleMode.Inner:
                    _outerAngle.gameObject.SetActive(false);
                    _innerAngle.gameObject.SetActive(true);
                    _angleUpdate = InnerUpdate;
                    break;
                case SizeDrawAngleMode.Both:
                    _outerAngle.gameObject.SetActive(true);
                    _innerAngle.gameObject.SetActive(true);
                    _angleUpdate = BothUpdate;
                    break;
            }
        }

        private void InnerUpdate(Wall wall, Wall lastWall)
        {
            InnerAngle = _innerAngle.SetBetweenWalls(lastWall, wall);
        }
        private void OuterUpdate(Wall wall, Wall lastWall)
        {
            OuterAngle = _outerAngle.SetBetweenWalls(lastWall, wall);
        }
        private void BothUpdate(Wall wall, Wall lastWall)
        {
            InnerUpdate(wall, lastWall);
            OuterUpdate(wall, lastWall);
            // A larger inner value becomes its complement to 360. For example, inner 300 with
            // outer 60 gives inner 60.
            if (InnerAngle > OuterAngle)
            {
                InnerAngle = 360 - InnerAngle;
            }
        }
    }
}
