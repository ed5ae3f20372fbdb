/*
 * Keeps a building's floors, one FloorEditor per floor, and its boxes, and stacks new floors
 * vertically. Each AddFloor asks GetNextFloorHeight for the new floor's base, registers the floor
 * and its editor, makes it current in FloorsBuilder and shows its index. The gap stored in
 * NextFloorHeight is used by the following AddFloor. ChangeFloor cycles the current floor through
 * the list and, outside plan view, shows only that floor.
 */
using System.Collections.Generic;
using Garlarel;
using Garlarel.RoomBuilderModule.Parts;
using Garlarel.SceneManagement.Loading;
using UnityEngine;

    public class Building
    {
        #region Dependencies
        public Plane BuildingPlane;
        public FloorsBuilder FloorsBuilder;
        #endregion

        #region Data
        public List<FloorEditor> FloorEditors;
        public List<Floor> Floors;
        public List<Box> Boxes;
        /// <summary>
        /// Gap above the highest floor for the next AddFloor; null means the 2.75 default. Each
        /// AddFloor sets it and GetNextFloorHeight clears it when read.
        /// </summary>
        private float? NextFloorHeight;
        /// <summary>
        /// The current floor's plane, or the horizontal plane through the origin when no floor is
        /// current.
        /// </summary>
        public Plane Plane => FloorsBuilder.CurrentFloor != null ? FloorsBuilder.CurrentFloor.Plane : BuildingPlane;
        #endregion    

        #region Constructor
        public Building()
        {
            FloorsBuilder = new FloorsBuilder();
            FloorEditors = new List<FloorEditor>();
            Floors = new List<Floor>();
            Boxes = new List<Box>();

            BuildingPlane = new Plane(Vector3.up, Vector3.zero);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// nextFloorHeight is not applied to this floor: it is stored after the height is computed
        /// and spaces the floor added after it.
        /// </summary>
        public void AddFloor(Floor floor, float nextFloorHeight)
        {
            floor.SetHeight(GetNextFloorHeight());
            Floors.Add(floor);
            FloorEditors.Add(new FloorEditor(floor));
            FloorsBuilder.ChangeFloor(floor);
            // Checked because FloorDisplayer sets Instance only in its Start.
            if (FloorDisplayer.Instance != null)
            {
                FloorDisplayer.Instance.UpdateText(Floors.Count - 1);
            }
            NextFloorHeight = nextFloorHeight;
        }

        public void AddFloor()
        {
            float height = GetNextFloorHeight();
            // The new floor is 2.75 tall with a 0.2 slab, and the next floor will sit 2.75 above
            // the highest one.
            float slab = 0.2f;
            float heightOfRoom = 2.75f; 
            var floor = new Floor(heightOfRoom, slab);
            NextFloorHeight = heightOfRoom;
            floor.SetHeight(height);
            Floors.Add(floor);
            FloorEditors.Add(new FloorEditor(floor));
            FloorsBuilder.ChangeFloor(floor);
            FloorDisplayer.Instance.UpdateText(Floors.Count - 1);
        }

        /// <summary>
        /// Returns 0 for the first floor. Otherwise it starts at the first floor's height plus the
        /// last floor's slab, raises that to the highest floor height, then adds NextFloorHeight
        /// (clearing it) or 2.75. Example: one floor at 0 with slab 0.2 and NextFloorHeight 2.75
        /// gives max(0.2, 0) + 2.75 = 2.95; with a second floor at 2.95 the next is 2.95 + 2.75 =
        /// 5.7.
        /// </summary>
        private float GetNextFloorHeight()
        {
            float height;
            if (Floors.Count > 0)
            {
                // A floor's height is the y of the point on its plane nearest the origin.
                height = Floors[0].Plane.ClosestPointOnPlane(Vector3.zero).y;
                height += Floors[Floors.Count - 1].Slab;
                foreach (var floor in Floors)
                {
                    var floorHeight = floor.Plane.ClosestPointOnPlane(Vector3.zero).y;
                    if (floorHeight > height)
                    {
                        height = floorHeight;
                    }
                }

                if (NextFloorHeight != null)
                {
                    height += NextFloorHeight.Value;
                    NextFloorHeight = null;
                }
                else
                {
                    height += 2.75f;
                }
            }
            else
            {
                height = 0;
            }

            return height;
        }

        /// <summary>
        /// Both directions wrap: up from the last floor goes to index 0, and down from index 0 goes
        /// to the last. If the current floor is not in the list, IndexOf gives -1, so up picks
        /// index 0 and down picks the last floor.
        /// </summary>
        public void ChangeFloor(bool up)
        {
            var currIndex = Floors.IndexOf(FloorsBuilder.CurrentFloor);
            int nextIndex;
            if (up)
            {
                nextIndex = (currIndex + 1) % Floors.Count;
            } else
            {
                nextIndex = currIndex - 1;
                if (nextIndex < 0)
                {
                    nextIndex = Floors.Count - 1;
                }
            }

            // Outside plan view the editors come from SceneLoader.LoadedBuilding, not from this
            // instance. Only the target floor is made visible and rebuilt; every other floor is
            // hidden and its size labels cleared. The current floor is then set directly rather
            // than through FloorsBuilder.ChangeFloor.
            if (!BuildModeToggle.PlanViewMode)
            {
                var loadedBuilding = SceneLoader.LoadedBuilding;
                foreach (var editor in loadedBuilding.FloorEditors)
                {
                    if (editor.Floor == Floors[nextIndex])
                    {
                        FloorEditing.FloorHider.SetFloorVisibility(editor.Floor, true);
                        editor.UpdateRoom();
                    }
                    else
                    {
                        FloorEditing.FloorHider.SetFloorVisibility(editor.Floor, false);
                        editor.CanvasSizesManager.Clear();
                    }
                }
                FloorsBuilder.CurrentFloor = Floors[nextIndex];
            } else
            {
                FloorsBuilder.ChangeFloor(Floors[nextIndex]);
            }
            // Shows the zero-based index.
            FloorDisplayer.Instance.UpdateText(nextIndex);
            
        } 
        #endregion
    }
