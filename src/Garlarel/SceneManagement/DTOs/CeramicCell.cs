/*
 * Data record for one cell instance: id, position, rotation and index.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicCell
	{
		public string id;
		public CeramicVector3 position;
		public float rotation;
		public int index;
	}
}
