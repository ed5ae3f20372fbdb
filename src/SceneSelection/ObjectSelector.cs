/*
 * Selects SelectableObject components from clicks on the SelectableObject layer, except in tile
 * edit mode. It highlights them and announces selection and deselection through static events.
 * Awake stores the instance that ForceSelect uses.
 */
using System;
using Garlarel;
using Highlighting;
using ObjectsSets;
using UnityEngine;

namespace SceneSelection
{
    public class ObjectSelector : BaseSelector<SelectableObject>
    {
        public static event Action<SelectableObject> ObjectSelected;
        public static event Action ObjectDeselected;
        private static ObjectSelector Instance;

        private void Awake() => Instance = this;

        protected override void Start()
        {
            Mask = LayerMask.GetMask("SelectableObject");
            Type = ObjectSelectionTypes.GetComponentInParent;
            base.Start();
        }

        protected override bool RayMade(Ray ray) =>
            !TileEditToggle.TileEditMode && base.RayMade(ray);

        /// <summary>
        /// Runs the selection hook with an empty hit; it skips the raycast and leaves LocalSelected
        /// unchanged.
        /// </summary>
        public static void ForceSelect(SelectableObject obj) => 
            Instance.LocalObjSelected(obj, new RaycastHit());

        protected override void LocalObjSelected(SelectableObject data, RaycastHit hit)
        {
            // With no subscriber, or no object hit, neither the highlight nor the event happens.
            if (ObjectSelected != null && data != null)
            {
                var part = data.GetComponentInChildren<SetPart>();
                // A set part is highlighted through its ObjectToHighlight; any other object is
                // highlighted as a whole.
                if (part != null)
                    CubeHighlighter.Instance.Set(part.ObjectToHighlight);
                else CubeHighlighter.Instance.Set(data.gameObject);
                ObjectSelected(data);
            }
        }

        protected override void LocalDeselect()
        {
            // Deselection also unhighlights only while some handler listens.
            if (ObjectDeselected != null)
            {
                CubeHighlighter.Instance.Unset();
                ObjectDeselected();
            }
        }
    }
}
