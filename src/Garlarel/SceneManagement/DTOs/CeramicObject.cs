/*
 * Scene object record linking a mesh name and material names to a parent by string id or optional
 * GUID, with visibility and a transform.
 */
using System;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicObject
	{
		public string id;
		public string name;
		public string parent;
		public string parent_id;
		public Guid? guid;
		public Guid? parent_guid;
		public string mesh;
		public string[] materials;
		public bool visible;
		public CeramicMatrix4x4 matrix;
	}
}
