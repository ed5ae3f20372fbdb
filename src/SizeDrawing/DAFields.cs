/*
 * Distance-and-angle pair of input fields on AbstractFields. The two relative-mode overrides write
 * a wall's length times 1000 into the left field and an angle into the right, each with one
 * decimal. ValueChanged passes user edits on as OnValueChanged, which DAFieldHanlder subscribes
 * to.
 */
using System;
using System.Linq;
using Garlarel;
using UnityEngine;
using UnityEngine.UI;

namespace SizeDrawing
{
    public class DAFields : AbstractFields
    {
        public event Action OnValueChanged;
        protected override void RelativeModeOff(Wall wall)
        {
            // Measures from the wall start, with the wall's heading from +X around the up axis, as
            // DAFieldHanlder reads the fields back.
            var relativeDir = wall.EndCorner.Position - wall.StartCorner.Position;
            float distance = Vector3.Distance(wall.StartCorner.Position, wall.EndCorner.Position);
            float relativeAngle = Vector3.SignedAngle(Vector3.right, relativeDir, Vector3.up);
            // One decimal: a length of 2.34567 is written as "2345.7".
            _lField.text = string.Format("{0:0.0}", distance * 1000);
            _rField.text = string.Format("{0:0.0}", relativeAngle);
        }

        /// <summary>
        /// In relative mode the angle is the signed turn about up from the current floor's last
        /// wall to the preview wall, so a last wall along +X and a preview wall along -Z give 90.
        /// With no walls on the floor it takes SizeDrawManager.InnerAngle.
        /// </summary>
        protected override void RelativeModeOn(Wall wall)
        {
            float distance = Vector3.Distance(wall.EndCorner.Position, wall.StartCorner.Position);
            float inAngle = 0;
            if (SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor].Walls.Count > 0)
            {
                var last = SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor].Walls.Last();
                var lastDir = last.EndCorner.Position - last.StartCorner.Position;
                var preview = SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall;
                var previewDir = preview.EndCorner.Position - preview.StartCorner.Position;
                inAngle = Vector3.SignedAngle(lastDir, previewDir, Vector3.up);
            }
            else
            {
                inAngle = SizeDrawManager.InnerAngle;
            }
            _lField.text = string.Format("{0:0.0}", distance * 1000);
            _rField.text = string.Format("{0:0.0}", inAngle);
        }

        protected override void ValueChanged(string value)
        {
            // Nothing is raised while the pair is Locked or while TextEdit is false.
            if(Locked || !TextEdit)
            {
                return;
            }
            OnValueChanged?.Invoke();
        }

        /// <summary>
        /// A mode switch goes through the same gate as a text edit, so it also raises
        /// OnValueChanged when allowed.
        /// </summary>
        protected override void RelativeValueChanged(bool value)
        {
            ValueChanged(null);
        }
    }
}
