/*
 * Holds a shared toggle for corner editing mode and raises an event when it changes. While the
 * mode is on, the Delete key removes the selected corner from the displayed floor and rebuilds
 * that floor.
 */
using SceneSelection;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class CornerEditToggle : MonoBehaviour
    {
        /// <summary>
        /// Static, so the first instance to wake claims it and later instances reuse it.
        /// </summary>
        public static Toggle Toggle;

        public static bool CornerEditMode { get
            {
                // Reads false until a toggle has been registered.
                if (Toggle == null)
                    return false;
                return Toggle.isOn;
            }
        }

        public static event Action<bool> OnCornerEditModeSwitched;

        private void Awake()
        {
            if (Toggle == null)
                Toggle = gameObject.GetComponent<Toggle>();
            Toggle.isOn = false;
            Toggle.onValueChanged.AddListener((bool a) => { OnCornerEditModeSwitched.Invoke(CornerEditMode); });
        }

        private void Update()
        {
            if(CornerEditMode && Input.GetKeyDown(KeyCode.Delete))
            {
                if (CornerSelector.LocalSelected == null)
                    return;
                var sel = CornerSelector.LocalSelected;
                // The selection is kept in a local and cleared before the corner is removed.
                CornerSelector.ForceDeselect();
                var corner = sel.Corner;
                // Uses the floor at the index that FloorDisplayer currently shows.
                var floor = SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor];
                RoomBuilderModule.CornerRemover.Remove(corner, floor);

                // After the removal, every corner on the floor re-sorts its walls, and then the
                // whole floor is rebuilt so that walls and rooms reflect the change.
                foreach (var wallCorner in floor.CornerCollection.WallCorners)
                {
                    wallCorner.SortWalls();
                }

                SceneLoader.LoadedBuilding.FloorsBuilder.BuildFloor();
            }
        }
    }
}
