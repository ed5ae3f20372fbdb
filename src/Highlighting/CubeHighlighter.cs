/*
 * Singleton highlighter built from cube primitives. When placed, the cube is scaled to the
 * target's local bounds and parented to the target so it follows it.
 */
using Garlarel;
using UnityEngine;

namespace Highlighting {
	internal class CubeHighlighter : BaseHighlighter {
		
		public static CubeHighlighter Instance { get; set; }

		private void Awake() {
			// The first instance becomes the singleton
			if (Instance == null) {
				Instance = this;
				return;
			}

			// Any further instance is destroyed
			Destroy(this);
		}
		
		public override Highlightion CreateHighlighter() {
			var highlightion = new Highlightion {Highlighter = GameObject.CreatePrimitive(PrimitiveType.Cube)};
			highlightion.Highlighter.name = "Cube highlighter";
			highlightion.Highlighter.layer = 10;
			highlightion.Highlighter.GetComponent<MeshRenderer>().material = Material;
			highlightion.transform.position = FarAway;
			return highlightion;
		}

		public override Highlightion Set(GameObject to, Vector3? pos = null) {
			var highlightion = base.Set(to, pos);
			var size = PositionAndSizeFinder.CalculateLocalBounds(to).size;
			// A flat side gets a minimum of 0.01 so the cube never collapses, then 5% padding is
			// added: bounds of 2×0×1 become 2.1×0.0105×1.05.
			if (size.x == 0) size.x = 0.01f;
			if (size.y == 0) size.y = 0.01f;
			if (size.z == 0) size.z = 0.01f;
			highlightion.Highlighter.transform.localScale = size * 1.05f;
			// Parenting keeps the cube attached while the target moves, and Unset detaches it
			// again.
			highlightion.Highlighter.transform.SetParent(to.transform);
			return highlightion;
		}
	}
}
