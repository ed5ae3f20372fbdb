/*
 * Keeps the object-set panel in step with the scene selection and switches which set of a place is
 * shown. It listens to ObjectSelector's events and remembers the selected SetPart. It finds all
 * sets of that part's place in GuidDictionary.LoadedSets by PlaceGuid.
 */
using Garlarel;
using Highlighting;
using ObjectsSets.Utils;
using SceneSelection;
using UnityEngine;

namespace ObjectsSets
{
    public class ObjectSetManager : MonoBehaviour
    {
        public static ObjectSetManager Instance;
        private SetPart Selected;
        public ObjectSetView ObjectSetView;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            ObjectSelector.ObjectSelected += ObjectSelected;
            ObjectSelector.ObjectDeselected += ObjectDeselected;
        }

        private void ObjectSelected(SelectableObject obj)
        {
            var part = obj.GetComponentInChildren<SetPart>();
            // Nothing changes when the clicked object leads to the part that is already selected,
            // including when both are null.
            if (Selected != part)
            {
                Selected = part;
                if (part == null)
                {
                    ObjectSetView.Hide();
                    return;
                }

                var sets = GuidDictionary.LoadedSets[part.PlaceGuid];
                ObjectSetView.UpdateView(sets);
            }
        }

        private void ObjectDeselected()
        {
            Selected = null;
            ObjectSetView.Hide();
        }

        /// <summary>
        /// index points into the place's set array. The last step selects an object of the new set.
        /// When that object lies under a SelectableObject, this raises ObjectSelected again, which
        /// refreshes Selected and the view from the SetPart found there.
        /// </summary>
        public void SetVisible(int index)
        {
            CubeHighlighter.Instance.Unset();
            if (Selected == null) return;
            Selected.Set.Visible = false;
            var sets = GuidDictionary.LoadedSets[Selected.PlaceGuid];
            sets[index].Visible = true;
            // The current floor's room is rebuilt only when the old set or the new set is a
            // surface container.
            if (Selected.Set.SurfaceContainer || sets[index].SurfaceContainer)
            {
                var floor = FloorDisplayer.CurrFloor;
                SceneLoader.LoadedBuilding.FloorEditors[floor].UpdateRoom();
            }

            ObjectSelector.ForceSelect(sets[index].Objects[0].GetComponentInParent<SelectableObject>());
        }
    }

    /// <summary>
    /// Tags an object as part of an ObjectSet at a place; ObjectSelector highlights
    /// ObjectToHighlight when the object is chosen.
    /// </summary>
    public class SetPart : MonoBehaviour
    {
        public GameObject ObjectToHighlight;
        public ObjectSet Set;
        public string PlaceGuid;
    }
}
