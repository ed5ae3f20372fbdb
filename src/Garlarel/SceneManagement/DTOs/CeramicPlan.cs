/*
 * Plan section of the scene: its floors and a world-space bounding box.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicPlan
	{
		public CeramicFloor[] floors;
		public CeramicBounds world_aabb;
	}
}
