/*
 * Row record with id, position, type, matrix and shift; row_content maps string keys to cell
 * collections.
 */
using System.Collections.Generic;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicRow
	{
		public string id;
		public CeramicVector2 rowGrow;
		public CeramicVector3 position;
		public RowType type;
		public CeramicMatrix4x4 matrix;
		public float shift;
		public Dictionary<string, CeramicCellCollection> row_content;
	}
}
