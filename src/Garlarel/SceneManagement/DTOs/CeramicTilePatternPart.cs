/*
 * One part of a tile pattern: id, name, position and rotation.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicTilePatternPart
	{
		public string id;
		public string name;
		public CeramicVector3 position;
		public float rotation;
	}
}
