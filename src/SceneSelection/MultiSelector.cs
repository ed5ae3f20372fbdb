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
            // Holding left Ctrl adds to the list; otherwise the list is cleared first so only the
            // new pick remains.
            if (Input.GetKey(KeyCode.LeftControl))
            {
                // LocalSelected still holds the previous pick here, since the base class assigns
                // it after this call.
                Selected.Add(LocalSelected);
                return;
            }

            LocalDeselect();
            Selected.Add(LocalSelected);
        }

        protected override void LocalDeselect()
        {
            Selected.Clear();
        }
    }
}
