/*
 * Room record with a transform, world and local bounding boxes, and the GUIDs of its floor and
 * ceiling.
 */
namespace Garlarel.SceneManagement.DTOs
{
    public class CeramicRoom
	{
		public string name;
		public CeramicMatrix4x4 matrix;
		public CeramicBounds world_aabb;
		public CeramicBounds local_aabb;
		public string floor_guid;
		public string ceiling_guid;
	}
}
