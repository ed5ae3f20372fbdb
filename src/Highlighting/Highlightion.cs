/*
 * Pairs a highlight object with its current target. An entry is busy exactly while it has a
 * target.
 */
using UnityEngine;

namespace Highlighting {
	public class Highlightion {
		public GameObject Highlighter;
		public Transform TransformToHighlight;
		public bool Busy => TransformToHighlight != null;

		public Transform transform => Highlighter.transform;
	}
}
