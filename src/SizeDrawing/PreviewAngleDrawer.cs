/*
 * Computes the angle between the last committed wall on the displayed floor and the preview wall,
 * and writes it into one or both Angle objects depending on the mode. PreviewWallUpdated is the
 * entry point. It records the last wall's direction and then runs the delegate chosen by
 * ChangeMode. That delegate stores the values returned by Angle.SetBetweenWalls in InnerAngle and
 * OuterAngle.
 */
using System;
using System.Linq;
using UnityEngine;
using Garlarel;

namespace SizeDrawing
{
    public class PreviewAngleDrawer
    {
        private Angle _innerAngle;
        private Angle _outerAngle;

        private Action<Wall, Wall> _angleUpdate;

        public float InnerAngle { get; private set; } = 0;
        public float OuterAngle { get; private set; } = 0;
        public Vector3 LastDirection { get; private set; }

        public PreviewAngleDrawer(SizeDrawAngleMode mode, Angle inner, Angle outer)
        {
            this._innerAngle = inner;
            this._outerAngle = outer;

            ChangeMode(mode);
        }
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

        public void PreviewWallUpdated(Wall wall)
        { 
            // Walls.Last() throws on an empty list, so this must only run once the current floor
            // has a wall. SizeDrawManager checks Count > 0 before calling.
            Wall lastWall = SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor].Walls.Last();
            LastDirection = lastWall.EndCorner.Position - lastWall.StartCorner.Position;
            _angleUpdate(wall, lastWall);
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
            // In Both mode a larger inner value is replaced by its complement to 360. For example,
            // inner 270 with outer 90 leaves inner at 360 - 270 = 90.
            if (InnerAngle > OuterAngle)
            {
                InnerAngle = 360 - InnerAngle;
            }
        }
    }
}
