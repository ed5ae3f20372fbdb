/*
 * Node and record types for polygon clipping. PolyTree is the root of a tree of PolyNodes and also
 * keeps a flat list of nodes. The other classes are singly or doubly linked records for minima,
 * scanlines, maxima, output points and joins, plus a comparer for intersection records.
 */
using System.Collections.Generic;

namespace ClipperLib {
	public class PolyTree : PolyNode {
		public void Clear() {
			// Each entry is nulled before the list is cleared, and the child list is cleared too,
			// so GetFirst returns null afterwards.
			for (var i = 0; i < m_AllPolys.Count; i++)
				m_AllPolys[i] = null;
			m_AllPolys.Clear();
			m_Childs.Clear();
		}

		public PolyNode GetFirst() {
			if (m_Childs.Count > 0)
				return m_Childs[0];
			return null;
		}

		public int Total {
			get {
				var result = m_AllPolys.Count;
				//with negative offsets, ignore the hidden outer polygon ...
				if (result > 0 && m_Childs[0] != m_AllPolys[0]) result--;
				return result;
			}
		}

		internal List<PolyNode> m_AllPolys = new List<PolyNode>();
	}

	public class IntersectNode {
		internal TEdge Edge1;
		internal TEdge Edge2;
		internal IntPoint Pt;
	}

	public class MyIntersectNodeSort : IComparer<IntersectNode> {
		public int Compare(IntersectNode node1, IntersectNode node2) {
			// This returns 1 when node2 has the larger Y, so a sort puts higher Y first: Y values
			// 5 and 9 come out as 9, then 5.
			var i = node2.Pt.Y - node1.Pt.Y;
			if (i > 0)
				return 1;
			else if (i < 0)
				return -1;
			return 0;
		}
	}

	internal class LocalMinima {
		internal long Y;
		internal TEdge LeftBound;
		internal TEdge RightBound;
		internal LocalMinima Next;
	}

	internal class Scanbeam {
		internal long Y;
		internal Scanbeam Next;
	}

	internal class Maxima {
		internal long X;
		internal Maxima Next;
		internal Maxima Prev;
	}
	
	internal class OutPt {
		internal int Idx;
		internal IntPoint Pt;
		internal OutPt Next;
		internal OutPt Prev;
	}

	internal class Join {
		internal OutPt OutPt1;
		internal OutPt OutPt2;
		internal IntPoint OffPt;
	}

}
