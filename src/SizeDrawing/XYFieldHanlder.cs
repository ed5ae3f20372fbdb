/*
 * Links an X/Z coordinate field pair to the preview wall. ExecuteOnChange turns the field values
 * divided by 1000 into a world point at the floor's plane height. In relative mode it offsets that
 * point by the preview wall's start, then moves the preview wall's end there and broadcasts X and
 * Z. UpdateFromAnother writes broadcast points into locked fields. OnRelativeChanged converts the
 * text between absolute and start-relative values. Dispose removes the three handlers the
 * constructor adds.
 */
using UnityEngine;

namespace SizeDrawing
{
    public class XYFieldHanlder : CoordsFieldHandler<XYFields>
    {
        public XYFieldHanlder(XYFields field) : base(field)
        {
            // Runs before any handler is added, so the preview wall starts at the fields' initial
            // values when both hold floats.
            ExecuteOnChange();
            field.OnValueChanged += ExecuteOnChange;
            field.OnRelativeChanged += OnRelativeChanged;
            CoordsFieldsShared.UpdatedField += UpdateFromAnother;
        }
        public void OnRelativeChanged()
        {
            // Switching to relative subtracts the preview start and switching back adds it. With a
            // start of (2,0,3), absolute text 5000 and 4000 becomes 3000 and 1000.
            if (field.Relative)
            {
                Vector3 newValue = new Vector3(field.LValue / 1000f, 0, field.RValue / 1000f);
                Garlarel.WallCorner fCorner = null;
                if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
                {
                    fCorner = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner;
                }
                if (fCorner != null)
                {
                    newValue -= fCorner.Position;
                }
                this.field.SetText(newValue.x * 1000, newValue.z * 1000);
                return;
            }
            Vector3 point = new Vector3(field.LValue / 1000f, 0, field.RValue / 1000f);
            Garlarel.WallCorner startCorner = null;
            if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
            {
                startCorner = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner;
            }
            if (startCorner != null)
            {
                point += startCorner.Position;
            }
            this.field.SetText(point.x * 1000, point.z * 1000);
        }
        protected override void ExecuteOnChange()
        {
            base.ExecuteOnChange();
            if (!field.IsFieldAFloat || !field.IsFieldBFloat)
            {
                return;
            }
            Vector3 calcCoords = CalculateCoords();
            Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.UpdatePreviewWall(calcCoords);
            CoordsFieldsShared.OnUpdatedField(calcCoords.x, calcCoords.z, field.Relative);
        }

        private Vector3 CalculateCoords()
        {
            var height = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.CurrentFloor.PlaneHeight;
            Vector3 newValue = new Vector3(field.LValue / 1000f, height, field.RValue / 1000f);
            if (field.Relative)
            {
                Garlarel.WallCorner firCorner = null;
                if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
                {
                    firCorner = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner;
                }
                if (firCorner != null)
                {
                    // In relative mode only the start's X and Z are added; Y stays the plane height.
                    newValue += new Vector3(firCorner.Position.x, 0, firCorner.Position.z);
                }
            }
            CurrentCoordinates = newValue;
            return newValue;
        }

        public void Dispose()
        {
            field.OnValueChanged -= ExecuteOnChange;
            field.OnRelativeChanged -= OnRelativeChanged;
            CoordsFieldsShared.UpdatedField -= UpdateFromAnother;
        }
        protected override void UpdateFromAnother(float valueA, float valueB, bool relative)
        {
            if (!field.Locked)
            {
                return;
            }
            // In absolute mode X and Z go in times 1000 unchanged. In relative mode the preview
            // start is subtracted first, so (5,4) with a start at x 2, z 3 writes 3000 and 1000.
            if (!field.Relative)
            {
                this.field.SetText(valueA * 1000, valueB * 1000);
                return;
            }
            var height = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.CurrentFloor.PlaneHeight;
            Vector3 receivedValue = new Vector3(valueA, height, valueB);
            Garlarel.WallCorner firCorner = null;
            if (Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall != null)
            {
                firCorner = Garlarel.SceneLoader.LoadedBuilding.FloorsBuilder.PreviewWall.StartCorner;
            }
            if (firCorner != null)
            {
                receivedValue -= firCorner.Position;
            }
            this.field.SetText(receivedValue.x * 1000, receivedValue.z * 1000);
        }
    }
}
