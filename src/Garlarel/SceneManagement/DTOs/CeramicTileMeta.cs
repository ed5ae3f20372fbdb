/*
 * Metadata wrapper for a tile, holding its Resource entry.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicTileMeta
	{
		public CeramicResource Resource;
	}
}
