/*
 * Singleton highlighter that builds empty mesh objects on layer 31. When placed, it copies the
 * target's mesh onto the highlight and nudges it slightly outward along the mesh's first normal.
 */
using UnityEngine;

namespace Highlighting {
	public class MeshHighlighter : BaseHighlighter {
		
		public static MeshHighlighter Instance { get; set; }

		private MeshFilter MeshFilter;
		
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
			var highlightion = new Highlightion();
			highlightion.Highlighter = new GameObject("Mesh highlighter") { layer = 31 };
			// The field holds only the last filter touched, so Set looks the filter up again on
			// the chosen entry.
			MeshFilter = highlightion.Highlighter.AddComponent<MeshFilter>();
			var meshRenderer = highlightion.Highlighter.AddComponent<MeshRenderer>();
			meshRenderer.material = Material;
			highlightion.Highlighter.transform.position = FarAway;
			return highlightion;
		}
		
		public override Highlightion Set(GameObject to, Vector3? pos = null) {
			var highlightion = base.Set(to, pos);
			var filter = to.GetComponent<MeshFilter>();
			MeshFilter = highlightion.Highlighter.GetComponent<MeshFilter>();
			MeshFilter.mesh = filter.mesh;
			// The first vertex normal, turned into world space, pushes the copy 0.01 units off the
			// surface; a normal of (0,1,0) raises it by 0.01. The target needs a MeshFilter and a
			// mesh with normals.
			var normal = MeshFilter.mesh.normals[0];
			normal = to.transform.TransformDirection(normal);
			highlightion.transform.position += normal * 0.01f;
			
			return highlightion;
		}
	}
}
