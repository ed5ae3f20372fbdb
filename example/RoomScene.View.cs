/*
 * Points the camera straight down and wires the walk-through buttons, object selection and
 * dragging, and the object-set list, whose item prefab is registered as SetItem.
 */
using Garlarel;
using Garlarel.Preview;
using Garlarel.RoomBuilderModule.Buttons;
using ObjectsSets;
using SceneSelection;
using UnityEngine;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    // The room designer's view and object UI: walk-through buttons, Enter deactivator, object selection,
    // dragging and the object-set panel.
    public partial class RoomScene
    {
        public ToObserverButton ToObserver;
        public BackToEditModeButton BackToEdit;
        public ObjectSetView SetView;

        partial void WireViewAndObjects()
        {
            // Euler(90, 0, 0) turns the camera's forward from +Z to -Y, giving a top-down view.
            Camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            var view = Obj("ViewButtons");
            var toObserver = Obj("ToObserver", view.transform);
            ToObserver = Add<ToObserverButton>(toObserver);
            var backToEdit = Obj("BackToEdit", view.transform);
            BackToEdit = Add<BackToEditModeButton>(backToEdit);
            Add<OnEnterDeactivator>(view);

            var objects = Obj("ObjectEditing");
            // The build-mode wiring has already activated its SelectRaycaster, so this check finds
            // that one.
            if (Object.FindObjectOfType<SelectRaycaster>() == null)
                Add<SelectRaycaster>(objects);
            Add<ObjectSelector>(objects);
            Add<ObjectMouseMover>(objects);
            var sets = Obj("ObjectSets", objects.transform);
            var item = Obj("Item", sets.transform);
            item.AddComponent<Button>();
            Add<Image>(Obj("Image", item.transform)).gameObject.SetActive(true);
            var content = Obj("Content", sets.transform);
            item.SetActive(true);
            StandIn.Host.RegisterPrefab("SetItem", item);
            // FindObjectOfType finds the PreviewGenerator on PreviewCamera only because Build
            // activated that object before calling this method.
            SetView = Add<ObjectSetView>(sets, ("Content", content), ("ItemTemplate", item),
                ("PreviewGenerator", Object.FindObjectOfType<PreviewGenerator>()));
            Add<ObjectSetManager>(objects, ("ObjectSetView", SetView));
            // Content is activated here with the roots, after Item has already been activated and
            // registered.
            foreach (var go in new[] { view, toObserver, backToEdit, objects, content, sets })
                go.SetActive(true);
        }
    }
}
