/*
 * Selects wall corners by raycast, but only while corner-edit mode is on; leaving that mode
 * deselects. A selection highlights the corner with CubeHighlighter and raises OnSelected.
 * Deselecting removes the highlight and raises OnDeselected. ForceDeselect reaches the last
 * awakened selector through a static field.
 */
using System;
using Garlarel.RoomBuilderModule.Selection;
using Highlighting;
using UnityEngine;
using SceneSelection;

public class CornerSelector : MultiSelector<CornerSelectable>
{
    private static CornerSelector _instance;
    void Awake()
    {
        _instance = this;
    }
    public static event Action<CornerSelectable> OnSelected;
    public static event Action OnDeselected;

    protected override void Start()
    {
        // Rays hit only the Corner layer, and the SelectableObject layer is passed as the avoid
        // mask.
        Mask = LayerMask.GetMask("Corner");
        AvoidMask = LayerMask.GetMask("SelectableObject");
        Type = ObjectSelectionTypes.GetComponent;
        Garlarel.CornerEditToggle.OnCornerEditModeSwitched += CornerEditModeSwitched;
        base.Start();
    }

    void CornerEditModeSwitched(bool value)
    {
        if (!value)
        {
            LocalDeselect();
        }
    }

    protected override bool RayMade(Ray ray)
    {
        // Returning false skips the base raycast, so nothing is selected outside corner-edit mode.
        if (!Garlarel.CornerEditToggle.CornerEditMode)
        {
            return false;
        }
        return base.RayMade(ray);
    }

    protected override void LocalObjSelected(CornerSelectable data, RaycastHit hit)
    {
        base.LocalObjSelected(data, hit);
        CubeHighlighter.Instance.Set(data.gameObject, null);

        OnSelected?.Invoke(data);
    }

    public static void ForceDeselect()
    {
        // A selector must have run Awake first; otherwise _instance is null.
        _instance.LocalDeselect();
    }

    protected override void LocalDeselect() {
        CubeHighlighter.Instance.Unset();
        OnDeselected?.Invoke();
        base.LocalDeselect();
    }
}
