/*
 * Doorway record: GUID, width, height, a wall string, a position value and its rectangular
 * surfaces.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicDoorway
	{
		public string guid;
		public float width;
		public float height;
		public string wall;
		public float position;
		public CeramicRectSurface[] surfaces;
	}
}
