/*
 * Root of the scene data. Materials, tiles, samples, rows and sets are dictionaries keyed by
 * string; objects, surfaces, boxes, lights, areas and painters are arrays. The plan, ground
 * position and environment are single entries.
 */
using System.Collections.Generic;

namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicScene
	{
		public Dictionary<string, CeramicMaterial> materials;
		public CeramicObject[] objects;
		public CeramicSurface[] surfaces;
		public CeramicBox[] boxes;
		public CeramicLight[] lights;
		public Dictionary<string, CeramicTile> tiles;
		public CeramicArea[] areas;
		public Dictionary<string, CeramicSample> samples;
		public CeramicPainter[] painters;
		public Dictionary<string, CeramicRow[]> rows;
		public CeramicPlan plan;
		public Dictionary<string, CeramicObjectSet[]> sets;
		public CeramicVector3 ground_position;
		public CeramicEnvironment environment;
	}
}
