/*
 * Selects surfaces only in tile edit mode and highlights the chosen surface's mesh. It ignores
 * clicks that first meet a selectable object within 100 units. Switching tile edit mode either way
 * clears the highlight and the selection.
 */
using Garlarel;
using Highlighting;
using UnityEngine;

namespace SceneSelection
{
    public class SurfaceSelector : BaseSelector<SelectableSurface>
    {
        protected override void Start()
        {
            Mask = LayerMask.GetMask("Surface");
            AvoidMask = LayerMask.GetMask("SelectableObject");
            Type = ObjectSelectionTypes.GetComponent;
            base.Start();
            TileEditToggle.TileEditSwitched += TileEditSwitch;
        }

        protected override bool RayMade(Ray ray) =>
            TileEditToggle.TileEditMode && base.RayMade(ray);

        protected override void LocalObjSelected(SelectableSurface data, RaycastHit hit) =>
            MeshHighlighter.Instance.Set(data.gameObject);

        protected override void LocalDeselect() =>
            MeshHighlighter.Instance.Unset();

        private void TileEditSwitch(bool value)
        {
            LocalDeselect();
            LocalSelected = null;
        }
    }
}
