/*
 * Links a distance-and-angle field pair to the floor builder's preview wall. Edits arrive through
 * ExecuteOnChange, which, once IsFieldAFloat and IsFieldBFloat both hold, turns the length
 * (divided by 1000) and the angle into a world point with CalculateCoords. It stores that point as
 * CurrentCoordinates, moves the preview wall's end there and broadcasts its X and Z through
 * CoordsFieldsShared. UpdateFromAnother receives such broadcasts and rewrites the text of a locked
 * field. The constructor adds three handlers, two of them to a static event, and Dispose removes
 * those same three, so it has to be called before the handler is dropped.
 */
using System;
using UnityEngine;

namespace SizeDrawing
{
    public class DAFieldHanlder : CoordsFieldHandler<DAFields>
    {
        public DAFieldHanlder(DAFields field) : base(field)
        {
            field.OnValueChanged += ExecuteOnChange;
            field.OnRelativeChanged += OnRelativeChanged;
            CoordsFieldsShared.UpdatedField += UpdateFromAnother;
        }
        /// <summary>
        /// Rewrites the fields for the new relative mode so they describe the same point: measured
        /// from the preview wall's start along the last direction or along +X, as CalculateCoords
        /// reads them. Without a preview wall, from the floor origin along +X.
        /// </summary>
        public void OnRelativeChanged()
        {
            Vector3 relativeDir;
            Vector3 relativePos;
            var height = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.CurrentFloor.PlaneHeight;
            if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
            {
                if (field.Relative)
                {
                    relativePos = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner.Position;
                    relativeDir = SizeDrawManager.LastDirection;
                }
                else
                {
                    relativePos = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner.Position;
                    relativeDir = Vector3.right;
                }
            }
            else
            {
                relativePos = new Vector3(0, height, 0);
                relativeDir = Vector3.right;
            }
            // The angle is taken from the reference direction to the vector pointing from the
            // reference point to the current point.
            float newAngle = Vector3.SignedAngle(relativeDir.normalized, (CurrentCoordinates - relativePos).normalized, Vector3.up);
            // The distance is written times 1000, the inverse of the division in CalculateCoords:
            // 1.5 units show as 1500. SignedAngle about up turns the same way as AngleAxis about
            // up, so an entered angle of 90 reads back as 90.
            float distance = Vector3.Distance(relativePos, CurrentCoordinates);
            this.field.SetText(distance * 1000, newAngle);
        }
        protected override void ExecuteOnChange()
        {
            base.ExecuteOnChange();
            // Text that fails either check leaves CurrentCoordinates, the preview wall and the
            // other fields unchanged.
            if (!field.IsFieldAFloat || !field.IsFieldBFloat)
            {
                return;
            }
            Vector3 calcCoords = CalculateCoords();
            // Stored before the broadcast, so a later OnRelativeChanged measures from this point.
            CurrentCoordinates = calcCoords;
            Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.UpdatePreviewWall(calcCoords);
            CoordsFieldsShared.OnUpdatedField(calcCoords.x, calcCoords.z, field.Relative);
        }

        /// <summary>
        /// Example: preview start (2,0,3), absolute mode, RValue 90 and LValue 1000 give the
        /// direction AngleAxis(90, up) * +X = (0,0,-1) and the point (2,0,2). Relative mode rotates
        /// SizeDrawManager.LastDirection instead and falls back to +X when it is zero. The
        /// direction is normalized, so only LValue sets the length.
        /// </summary>
        private Vector3 CalculateCoords()
        {
            Vector3 relativeCoords;
            Vector3 relativeDir;
            if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
            {
                var preview = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall;
                relativeCoords = preview.StartCorner.Position;
                if (!field.Relative)
                {
                    relativeDir = Quaternion.AngleAxis(field.RValue, Vector3.up) * Vector3.right;
                }
                else
                {
                    if (!SizeDrawManager.LastDirection.Equals(Vector3.zero))
                    {
                        relativeDir = Quaternion.AngleAxis(field.RValue, Vector3.up) * SizeDrawManager.LastDirection;
                    }
                    else
                    {
                        relativeDir = Quaternion.AngleAxis(field.RValue, Vector3.up) * Vector3.right;
                    }
                }
            }
            else
            {
                var height = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.CurrentFloor.PlaneHeight;
                relativeCoords = new Vector3(0, height, 0);
                relativeDir = Quaternion.AngleAxis(field.RValue, Vector3.up) * Vector3.right;
            }
            return relativeCoords + relativeDir.normalized * (field.LValue / 1000f);
        }

        public void Dispose()
        {
            field.OnValueChanged -= ExecuteOnChange;
            field.OnRelativeChanged -= OnRelativeChanged;
            CoordsFieldsShared.UpdatedField -= UpdateFromAnother;
        }

        protected override void UpdateFromAnother(float valueA, float valueB, bool relative)
        {
            // Only locked fields follow broadcasts. The field's own Relative setting, not the
            // relative argument, picks the reference point and direction.
            if (!field.Locked)
            {
                return;
            }
            Vector3 relativeCoords;
            Vector3 relativeDir;
            float newAngle;
            float distance;
            var height = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.CurrentFloor.PlaneHeight;
            // A broadcast carries only X and Z, so the point is rebuilt at the current floor's
            // plane height.
            Vector3 newValue = new Vector3(valueA, height, valueB);
            if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
            {
                if (field.Relative)
                {
                    relativeCoords = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner.Position;
                    Debug.Log(Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.LastCorner);
                    relativeDir = SizeDrawManager.LastDirection;
                }
                else
                {
                    relativeCoords = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner.Position;
                    relativeDir = Vector3.right;
                }
            }
            else
            {
                relativeCoords = new Vector3(0, height, 0);
                relativeDir = Vector3.right;
            }
            distance = Vector3.Distance(relativeCoords, newValue);
            newAngle = Vector3.SignedAngle(relativeDir.normalized, (newValue - relativeCoords).normalized, Vector3.up);
            this.field.SetText(distance * 1000, newAngle);
        }
    }
}
