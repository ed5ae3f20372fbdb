/*
 * Holds the names of the cubemap images for the scene environment.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicEnvironment
	{
		public string[] cubemap_images;
	}
}
