/*
 * Surface record with GUIDs for itself and its parent, a transform, shape, type, visibility and a
 * Material string.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicSurface
	{
		public string guid;
		public string parent_guid;
		public string name;
		public string parent;
		public CeramicMatrix4x4 matrix;
		public string shape;
		public CeramicSurfaceType type;
		public bool visible;
		public string Material;
	}
}
