/*
 * Base class for click selectors. Each subclass sets Mask, AvoidMask and Type, then calls Start,
 * which picks the component lookup and subscribes to SelectRaycaster's clicks. LocalSelected is
 * static, so every selector of the same T shares it. The virtual hooks let subclasses highlight or
 * raise events.
 */
using System;
using Garlarel;
using Selection;
using UnityEngine;

namespace SceneSelection
{
    public class BaseSelector<T> : MonoBehaviour
    {
        protected LayerMask Mask;
        protected LayerMask AvoidMask;
        protected ObjectSelectionTypes Type;
        private Func<RaycastHit, T> GetFunc;
        public static T LocalSelected;

        protected virtual void Start()
        {
            switch (Type)
            {
                case ObjectSelectionTypes.GetComponent:
                    GetFunc = GetInObj;
                    break;
                case ObjectSelectionTypes.GetComponentInParent:
                    GetFunc = GetInParent;
                    break;
            }

            SelectRaycaster.RayCasted += RayMade;
        }

        private void OnDestroy()
        {
            SelectRaycaster.RayCasted -= RayMade;
        }

        protected virtual bool RayMade(Ray ray)
        {
            // A hit on AvoidMask within 100 units swallows the click, and the selection and
            // LocalSelected stay as they were.
            if (Physics.Raycast(ray, out var avoidHitInfo, 100, AvoidMask))
                return false;
            if (Physics.Raycast(ray, out var hitInfo, 1000, Mask))
            {
                // data is null when the lookup finds no T on the hit collider's object (or its
                // parents). LocalSelected is updated after the hook, so inside the hook it still
                // holds the previous selection.
                var data = GetFunc(hitInfo);

                LocalObjSelected(data, hitInfo);
                LocalSelected = data;
                return true;
            }

            if (LocalSelected != null)
                LocalDeselect();
            LocalSelected = default;
            return false;
        }

        private T GetInParent(RaycastHit hitInfo) =>
            hitInfo.collider.gameObject.GetComponentInParent<T>();

        private T GetInObj(RaycastHit hitInfo) =>
            hitInfo.collider.gameObject.GetComponent<T>();

        protected virtual void LocalObjSelected(T data, RaycastHit hitinfo)
        {
        }

        protected virtual void LocalDeselect()
        {
        }
    }

    public class CornerSelectable : MonoBehaviour
    {
        public WallCorner Corner;
    }
}
