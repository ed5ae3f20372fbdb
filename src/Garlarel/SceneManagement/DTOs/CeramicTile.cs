/*
 * Tile record: size, shape, tilecode, sq_price, metadata, laying pattern, set id and index.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicTile
	{
		public string name;
		public float width;
		public float height;

		public string shape;
		public string tilecode;

		public float sq_price;

		public CeramicTileMeta meta;
		public CeramicTilePattern pattern;
		public string set_id;
		public int index;
	}
}
