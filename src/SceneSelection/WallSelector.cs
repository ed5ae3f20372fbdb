/*
 * Selects walls on the Wall layer and raises Selected for each hit. It does so only in edit camera
 * mode with tile edit, light edit, tile add and plan view all off. The mode checks run before any
 * raycast, and a miss raises no event.
 */
using System;
using Garlarel;
using Garlarel.UI;
using UnityEngine;

namespace SceneSelection
{
    public class WallSelector : BaseSelector<WallSelectable>
    {
        public static event Action<WallSelectable> Selected;

        protected override void Start()
        {
            Mask = LayerMask.GetMask("Wall");
            AvoidMask = LayerMask.GetMask("SelectableObject");
            Type = ObjectSelectionTypes.GetComponent;
            base.Start();
        }

        protected override bool RayMade(Ray ray) =>
            !TileEditToggle.TileEditMode && CameraModeHandler.Mode == CameraMode.Edit &&
            !LightEditToggle.LightEditMode &&
            !TileAddToggle.TileAddMode && !BuildModeToggle.PlanViewMode &&
            base.RayMade(ray);

        protected override void LocalObjSelected(WallSelectable data, RaycastHit hit)
        {
            if (Selected != null)
            {
                Selected(data);
            }
        }

        protected override void LocalDeselect()
        {
            base.LocalDeselect();
        }
    }
}
