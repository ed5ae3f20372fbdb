/*
 * Groups cell instances together with one shared cellGrow vector.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicCellCollection
	{
		public CeramicVector2 cellGrow;
		public CeramicCell[] instances;
	}
}
