/*
 * A static toggle drives build mode: changing its value raises OnBuildModeSwitched, which this
 * component handles by showing or hiding ToHide and setting PlanViewMode. Setting PlanViewMode
 * raises OnSurfacesVisionChange with the inverse value. Entering build mode makes sure a building
 * with at least one floor exists, builds the floors and clears each floor editor's canvas sizes.
 * Leaving it re-sorts the walls at every corner on every floor and then updates each floor
 * editor's room. Start must run before BuildMode is read, because the shared Toggle is only filled
 * there.
 */
using System;
using SceneSelection;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class BuildModeToggle : MonoBehaviour
    {
        /// <summary>
        /// Backing field only; writes meant to notify listeners go through PlanViewMode.
        /// </summary>
        private static bool _planViewMode;

        public static bool PlanViewMode
        {
            get => _planViewMode;
            set
            {
                _planViewMode = value;
                // Listeners get the opposite flag, so turning plan view on sends false.
                OnSurfacesVisionChange?.Invoke(!value);
            }
        }

        /// <summary>
        /// Reads the shared Toggle, so this throws until some instance's Start has assigned it.
        /// </summary>
        public static bool BuildMode => Toggle.isOn;

        /// <summary>
        /// Shared by all instances; the first Start that finds it null fills it from its own
        /// GameObject.
        /// </summary>
        public static Toggle Toggle;

        public GameObject ToHide;

        public static event Action<bool> OnBuildModeSwitched, OnSurfacesVisionChange;
        
        private void Start()
        {
            if (Toggle == null)
            {
                Toggle = gameObject.GetComponent<Toggle>();
            }

            // Reset before the listener is attached, so the initial off state does not raise a
            // switch.
            Toggle.isOn = false;
            // Invoked without a null check; the handler added on the next line keeps the event
            // non-null until OnDestroy removes it.
            Toggle.onValueChanged.AddListener(a => OnBuildModeSwitched(BuildMode));
            OnBuildModeSwitched += BuildModeSwitched;
        }

        private void OnDestroy()
        {
            OnBuildModeSwitched -= BuildModeSwitched;
        }

        private void BuildModeSwitched(bool value)
        {
            ToHide.SetActive(value);

            PlanViewMode = value;
            
            if (value)
            {
                // Entering build mode with nothing loaded creates a building with one floor, so
                // BuildFloor has something to build.
                if (SceneLoader.LoadedBuilding == null)
                {
                    SceneLoader.LoadedBuilding = new Building();
                    SceneLoader.LoadedBuilding.AddFloor();
                }
                SceneLoader.LoadedBuilding.FloorsBuilder.BuildFloor();
                
                foreach (FloorEditor floorCanvas in SceneLoader.LoadedBuilding.FloorEditors)
                {
                    floorCanvas.CanvasSizesManager.Clear();
                }
            }
            else
            {
                // Leaving build mode needs LoadedBuilding to be set; every corner on every floor
                // is sorted before any room update runs.
                foreach (Floor floor in SceneLoader.LoadedBuilding.Floors)
                {
                    foreach (WallCorner corner in floor.CornerCollection.WallCorners)
                    {
                        corner.SortWalls();
                    }
                }

                foreach (FloorEditor floorCanvas in SceneLoader.LoadedBuilding.FloorEditors)
                {
                    floorCanvas.UpdateRoom();
                }
            }
        }
    }
}
