/*
 * Painter record with ids and GUIDs for itself and its parent, shape and involute strings, and an
 * offset vector.
 */
namespace Garlarel.SceneManagement.DTOs
{
    public class CeramicPainter
	{
		public string id;
		public string parent_id;
		public string guid;
		public string parent_guid;
		public string involute;
		public string shape;
		public CeramicVector3 offset;
	}
}
