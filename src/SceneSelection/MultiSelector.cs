/*
 * Keeps a list of hit items. A hit with left Control held adds to the list, any other hit replaces
 * the list with that one item, and a miss clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SceneSelection
{
    public class MultiSelector<T> : BaseSelector<T>
    {
        public List<T> Selected;

        protected override void LocalObjSelected(T data, RaycastHit hitinfo)
        {
            base.LocalObjSelected(data, hitinfo);
            if (Input.GetKey(KeyCode.LeftControl))
            {
                Selected.Add(data);
                return;
            }

            LocalDeselect();
            Selected.Add(data);
        }

        protected override void LocalDeselect()
        {
            Selected.Clear();
        }
    }
}
