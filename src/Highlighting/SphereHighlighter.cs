/*
 * Singleton highlighter using half-scale sphere primitives on layer 10. Once placed, each sphere
 * is parented to its target so it moves with it.
 */
using UnityEngine;

namespace Highlighting {
	public class SphereHighlighter : BaseHighlighter {
		
		public static SphereHighlighter Instance { get; set; }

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
			var highlightion = new Highlightion {Highlighter = GameObject.CreatePrimitive(PrimitiveType.Sphere)};
			highlightion.Highlighter.name = "Sphere highlighter";
			highlightion.Highlighter.layer = 10;
			// This sets the scale through the Highlightion's transform shortcut, which is the
			// highlight object's own transform.
			highlightion.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			highlightion.Highlighter.GetComponent<MeshRenderer>().material = Material;
			highlightion.transform.position = FarAway;
			return highlightion;
		}

		public override Highlightion Set(GameObject to, Vector3? pos = null) {
			var highlightion = base.Set(to, pos);
			// Parenting happens after the base has placed the sphere at the target or given
			// position, and SetParent keeps that world placement by default.
			highlightion.transform.SetParent(to.transform);
			return highlightion;
		}
	}
}
