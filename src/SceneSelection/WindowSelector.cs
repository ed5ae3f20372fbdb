/*
 * Picks SelectableWindow components hit on layers 15 to 17 while TileEditToggle.TileEditMode is
 * on, and highlights the pick with MeshHighlighter. Any tile-edit switch, on or off, clears both
 * the highlight and LocalSelected.
 */
using Garlarel;
using Highlighting;
using UnityEngine;

namespace SceneSelection
{
    /// <summary>
    /// Selects black, green and yellow windows (layers 15 to 17) in tile-edit mode.
    /// </summary>
    public class WindowSelector : BaseSelector<SelectableWindow>
    {
        protected override void Start()
        {
            // The three layer bits add up to 32768 + 65536 + 131072 = 229376.
            Mask = (1 << 15) | (1 << 16) | (1 << 17);
            AvoidMask = LayerMask.GetMask("SelectableObject");
            Type = ObjectSelectionTypes.GetComponent;
            base.Start();
            TileEditToggle.TileEditSwitched += TileEditSwitch;
        }

        protected override bool RayMade(Ray ray) =>
            TileEditToggle.TileEditMode && base.RayMade(ray);

        /// <summary>
        /// MeshHighlighter.Instance is used without a null check, so it must exist before a window
        /// is picked.
        /// </summary>
        protected override void LocalObjSelected(SelectableWindow data, RaycastHit hit) =>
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
