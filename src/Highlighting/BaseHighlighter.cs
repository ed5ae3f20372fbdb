/*
 * Keeps a pool of highlight objects and places them on game objects or at positions. Set and
 * SetOnPos take the first pooled Highlightion that is not busy, or ask CreateHighlighter for a new
 * one and add it to the pool. Unset hides an entry, detaches it and clears its target, so it
 * counts as free again. Subclasses supply the visual through CreateHighlighter, which returns null
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Highlighting {
	public class BaseHighlighter : MonoBehaviour {

		public static BaseHighlighter Instance { get; set; }

		public Material Material;
		
		/// <summary>
		/// Subclasses park freshly created highlighters at this point until they are placed.
		/// </summary>
		protected static Vector3 FarAway = new Vector3(99, 99, 99);
		
		protected List<Highlightion> Highlightions;

		private void Awake() {
			// The first instance becomes the singleton
			if (Instance == null) {
				Instance = this;
				return;
			}

			// Any further instance is destroyed
			Destroy(this);
		}

		private void Start() {
			// The pool exists only from Start on, so Set and Unset need Start to have run.
			Highlightions = new List<Highlightion>();
		}

		public virtual Highlightion CreateHighlighter() {
			return null;
		}

		public virtual Highlightion Set(GameObject to, Vector3? pos = null) {
			var highlightion = FindFreeHighlighter();
			highlightion.Highlighter.SetActive(true);
			highlightion.Highlighter.transform.position = pos ?? to.transform.position;
			highlightion.Highlighter.transform.rotation = to.transform.rotation;
			// Setting the target is what marks the entry busy, so the next request skips it.
			highlightion.TransformToHighlight = to.transform;
			return highlightion;
		}

		public virtual void SetOnPos(Vector3 pos) {
			// No target is set here, so this entry still counts as free and a later request can
			// take it.
			var highlighter = FindFreeHighlighter().Highlighter;
			highlighter.SetActive(true);
			highlighter.transform.position = pos;
		}

		public virtual void Unset() {
			foreach (var highlightion in Highlightions) {
				Unset(highlightion);
			}
		}

		public virtual void Unset(Transform transform) {
			foreach (var highlightion in Highlightions) {
				if (highlightion.TransformToHighlight == transform) {
					Unset(highlightion);
					// Only the first entry with this target is released.
					return;
				}
			}
		}
		
		public virtual void Unset(Highlightion highlightion) {
			highlightion.Highlighter.SetActive(false);
			highlightion.Highlighter.transform.SetParent(null);
			highlightion.TransformToHighlight = null;
		}

		private Highlightion FindFreeHighlighter() {
			Highlightion highlightion = null;
			foreach (var h in Highlightions) {
				if (!h.Busy) {
					highlightion = h;
					break;
				}
			}
			if (highlightion == null){
				highlightion = CreateHighlighter();
				Highlightions.Add(highlightion);
			}
			return highlightion;
		}
    }
}
