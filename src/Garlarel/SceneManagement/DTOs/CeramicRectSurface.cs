/*
 * Rectangular doorway surface: GUID, width, height and a dir vector.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicRectSurface
	{
		public string guid;
		public float width;
		public float height;
		public CeramicVector4 dir;
	}
}
