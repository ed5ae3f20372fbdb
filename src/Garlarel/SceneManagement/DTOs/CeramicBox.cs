/*
 * Data record for a box entry in the scene: parent links, transform matrix, shape, height, type,
 * and the ids of its front and back surfaces and holes.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicBox
	{
		public string id;
		public string parent_id;
		public string name;
		public string parent;
		public CeramicMatrix4x4 matrix;
		public string shape;
		public float height;
		public string front_surface_id;
		public string front_hole_id;
		public string back_surface_id;
		public string back_hole_id;
		public int type;
	}
}
