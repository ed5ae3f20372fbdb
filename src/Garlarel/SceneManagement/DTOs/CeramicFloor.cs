/*
 * One floor of the plan: wall geometry, height and slab values, rooms keyed by string, and
 * doorways.
 */
using System.Collections.Generic;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicFloor
	{
		public CeramicFloorGeometry geometry;
		public float height;
		public float slab;
		public Dictionary<string, CeramicRoom> rooms;
		public CeramicDoorway[] doorways;
	}
}
