/*
 * Wall segment with start and end points, left and right offsets, a GUID, and a WallIds per side
 * holding an id, a scene GUID and a shov value.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class WallIds
	{
		public string id;
		public string scene_guid;
		public float shov;
	}

	public class CeramicWall
	{
		public CeramicVector3 start;
		public CeramicVector3 end;
		public float leftOffset;
		public float rightOffset;
		public WallIds forward;
		public WallIds backward;
		public string guid;
	}
}
