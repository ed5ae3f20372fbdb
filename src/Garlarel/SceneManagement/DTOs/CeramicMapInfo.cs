/*
 * Names a texture file and its texel scale; material setup uses only the file-name part of
 * filename as the lookup key.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicMapInfo
	{
		public float texelScale;
		public string filename;
	}
}
