/*
 * Singleton highlighter whose pool entries are half-scale capsule primitives on layer 10 with the
 * shared material. Each is parked at the far-away point until placed, and placing it uses the base
 * behaviour.
 */
using UnityEngine;

namespace Highlighting {
	public class CapsuleHighlighter : BaseHighlighter {
	
		/// <summary>
		/// This hides the base Instance, so BaseHighlighter.Instance and
		/// CapsuleHighlighter.Instance are separate slots.
		/// </summary>
		public static CapsuleHighlighter Instance { get; set; }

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
			var highlightion = new Highlightion {Highlighter = GameObject.CreatePrimitive(PrimitiveType.Capsule)};
			highlightion.Highlighter.name = "Capsule highlighter";
			highlightion.Highlighter.layer = 10;
			highlightion.Highlighter.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			highlightion.Highlighter.GetComponent<MeshRenderer>().material = Material;
			highlightion.transform.position = FarAway;
			return highlightion;
		}
	}
}
