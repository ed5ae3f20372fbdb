/*
 * Tile resource metadata holding only an integer WallpaperRollLength.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicResource
	{
		public int WallpaperRollLength;
	}
}
