/*
 * Child placement within a sample: master id, position, rotation and its own nested children.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicSampleChild
	{
		public string master_id;
		public CeramicVector3 position;
		public float rotation;
		public CeramicSampleChild[] children;
	}
}
