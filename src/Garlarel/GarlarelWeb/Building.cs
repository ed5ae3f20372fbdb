/*
 * Keeps a building's floors in one list: the first constructor stores the given list itself, not a
 * copy, and AddFloor appends a new default Floor.
 */
using System.Collections.Generic;

namespace Garlarel.GarlarelWeb
{
    public class Building
    {
        public Building(List<Floor> floors)
        {
            Floors = floors;
        }

        public Building()
        {
            Floors = new List<Floor>();
        }

        public List<Floor> Floors { get; }

        public void AddFloor()
        {
            Floors.Add(new Floor());
        }

        public void RemoveFloor(Floor floor)
        {
            Floors.Remove(floor);
        }
    }
}
