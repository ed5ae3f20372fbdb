/*
 * Named tile pattern: grow vectors, gap and the parts it is made of.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicTilePattern
	{
		public string name;
		public CeramicVector2 cellGrow;
		public CeramicVector2 rowGrow;
		public float gap;
		public CeramicTilePatternPart[] children;
	}
}
