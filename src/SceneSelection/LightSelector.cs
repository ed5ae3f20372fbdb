/*
 * Configures the shared BaseSelector to pick LightSelectable components on layer 14, but only
 * while LightEditToggle.LightEditMode is on. A hit is highlighted with SphereHighlighter and
 * reported through OnSelected. Turning light edit off calls the static ForceDeselect, which clears
 * both the highlight and LocalSelected.
 */
using System;
using Garlarel;
using Highlighting;
using UnityEngine;

namespace SceneSelection
{
    /// <summary>
    /// Selects lights (layer 14) while light edit mode is on.
    /// </summary>
    public class LightSelector : BaseSelector<LightSelectable>
    {
        private static LightSelector _instance;
        public static event Action<LightSelectable> OnSelected;

        void Awake()
        {
            // ForceDeselect goes through this static field, so Awake must run first. If there are
            // several instances, the last one to wake is used.
            _instance = this;
        }

        protected override void Start()
        {
            Mask = 1 << 14;
            AvoidMask = LayerMask.GetMask("SelectableObject");
            Type = ObjectSelectionTypes.GetComponent;
            LightEditToggle.LineEditSwtiched += LightEditSwitched;
            base.Start();
        }

        private void LightEditSwitched(bool value)
        {
            if (!value)
            {
                ForceDeselect();
            }
        }

        /// <summary>
        /// Outside light edit mode, rays are ignored and false is returned.
        /// </summary>
        protected override bool RayMade(Ray ray) =>
            LightEditToggle.LightEditMode && base.RayMade(ray);

        protected override void LocalObjSelected(LightSelectable data, RaycastHit hit)
        {
            // A hit without the component is ignored, and the previous highlight stays.
            if (data == null)
            {
                return;
            }
            SphereHighlighter.Instance?.Set(data.gameObject);
            OnSelected?.Invoke(data);
        }

        public static void ForceDeselect()
        {
            _instance.LocalDeselect();
            LocalSelected = null;
        }

        protected override void LocalDeselect()
        {
            SphereHighlighter.Instance?.Unset();
        }
    }
}
