/*
 * Reports the first visible set among the SetPart components on an object and its children,
 * together with that set's place guid. When no set is visible it returns false and both outputs
 * are null.
 */
using UnityEngine;

namespace ObjectsSets.Utils
{
    public static class CurrentSetFinder
    {
        public static bool FindByObject(GameObject gameObject, out string placeGuid, out ObjectSet set)
        {
            var parts = gameObject.GetComponentsInChildren<SetPart>();
            foreach (var part in parts)
            {
                if (part.Set.Visible)
                {
                    set = part.Set;
                    placeGuid = part.PlaceGuid;
                    return true;
                }
            }

            placeGuid = null;
            set = null;
            return false;
        }
    }
}
