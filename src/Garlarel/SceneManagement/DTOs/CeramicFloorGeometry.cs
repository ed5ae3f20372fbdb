/*
 * Wraps the array of walls that make up a floor's geometry.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicFloorGeometry
	{
		public CeramicWall[] walls;
	}
}
