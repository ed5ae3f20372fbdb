/*
 * Sample record with a master id and rotation, grow vectors, and a tree of child placements.
 */
namespace Garlarel.SceneManagement.DTOs
{
    public class CeramicSample
	{
		public string master_id;
		public CeramicVector2 cellGrow;
		public CeramicVector2 rowGrow;
		public float master_rotation;
		public CeramicSampleChild[] children;
	}
}
