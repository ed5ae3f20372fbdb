/*
 * A named set, identified by a GUID string, listing item strings.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicObjectSet
	{
		public string name;
		public string guid;
		public string[] items;
	}
}
