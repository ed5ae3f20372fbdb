// Stand-in for the Unity engine: Mesh data with real Recalculate* methods, and SubMeshDescriptor.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public struct SubMeshDescriptor
    {
        public SubMeshDescriptor(int indexStart, int indexCount, MeshTopology topology = MeshTopology.Triangles)
        {
            this.indexStart = indexStart; this.indexCount = indexCount; this.topology = topology;
            baseVertex = 0; firstVertex = 0; vertexCount = 0; bounds = default;
        }
        public int indexStart { get; set; }
        public int indexCount { get; set; }
        public MeshTopology topology { get; set; }
        public int baseVertex { get; set; }
        public int firstVertex { get; set; }
        public int vertexCount { get; set; }
        public Bounds bounds { get; set; }
    }
}

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private sealed class Sub
        {
            public int[] indices = new int[0];
            public MeshTopology topology = MeshTopology.Triangles;
            public int baseVertex;
        }
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector4[] _tangents = new Vector4[0];
        private readonly Vector2[][] _uvs = new Vector2[8][];
        private List<Sub> _subs = new List<Sub> { new Sub() };
        private Bounds _bounds;
        internal object owner;
        internal Vector3[] VerticesRef => _vertices;

        public Mesh() { }

        public IndexFormat indexFormat { get; set; }
        public int vertexCount => _vertices.Length;
        public Bounds bounds { get => _bounds; set => _bounds = value; }

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set
            {
                int n = value?.Length ?? 0;
                _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (_normals.Length != 0) Array.Resize(ref _normals, n);
                if (_tangents.Length != 0) Array.Resize(ref _tangents, n);
                for (int i = 0; i < _uvs.Length; i++)
                    if (_uvs[i] != null && _uvs[i].Length != 0) Array.Resize(ref _uvs[i], n);
                RecalculateBounds();
            }
        }
        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => SetChannel(ref _normals, value, "normals"); }
        public Vector4[] tangents { get => (Vector4[])_tangents.Clone(); set => SetChannel(ref _tangents, value, "tangents"); }
        public Vector2[] uv { get => GetUV(0); set => SetUVs(0, value); }

        private Vector2[] GetUV(int ch) => _uvs[ch] == null ? new Vector2[0] : (Vector2[])_uvs[ch].Clone();

        private bool SetChannel<T>(ref T[] field, T[] value, string what)
        {
            if (value == null || value.Length == 0)
            {
                field = new T[0];
                return true;
            }
            if (value.Length != _vertices.Length)
            {
                Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return false;
            }
            field = (T[])value.Clone();
            return true;
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices?.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals?.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => SetUVs(channel, uvs?.ToArray());
        public void SetUVs(int channel, Vector2[] uvs)
        {
            if (channel < 0 || channel > 7) throw new ArgumentOutOfRangeException(nameof(channel));
            var a = _uvs[channel] ?? new Vector2[0];
            if (SetChannel(ref a, uvs, "uv")) _uvs[channel] = a;
        }

        public int subMeshCount
        {
            get => _subs.Count;
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
                var list = new List<Sub>();
                for (int i = 0; i < value; i++) list.Add(i < _subs.Count ? _subs[i] : new Sub());
                _subs = list;
            }
        }

        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                for (int i = 0; i < _subs.Count; i++)
                    if (_subs[i].topology == MeshTopology.Triangles) all.AddRange(GetTriangles(i));
                return all.ToArray();
            }
            set
            {
                subMeshCount = 1;
                SetTriangles(value ?? new int[0], 0);
            }
        }

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) =>
            SetIndices(triangles, 0, triangles?.Length ?? 0, MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) =>
            SetIndices(triangles, 0, triangles?.Count ?? 0, MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0) =>
            SetIndices(indices, 0, indices?.Length ?? 0, topology, submesh, calculateBounds, baseVertex);
        public void SetIndices(List<int> indices, int indicesStart, int indicesLength, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0) =>
            SetIndices(indices?.ToArray(), indicesStart, indicesLength, topology, submesh, calculateBounds, baseVertex);
        public void SetIndices(int[] indices, int indicesStart, int indicesLength, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            if (submesh < 0 || submesh >= _subs.Count)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            indices = indices ?? new int[0];
            if (indicesStart < 0 || indicesLength < 0 || indicesStart + indicesLength > indices.Length)
                throw new ArgumentOutOfRangeException(nameof(indicesLength));
            int per = topology == MeshTopology.Triangles ? 3 : topology == MeshTopology.Quads ? 4 : topology == MeshTopology.Lines ? 2 : 1;
            if (indicesLength % per != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of " + per + ".");
                return;
            }
            var copy = new int[indicesLength];
            Array.Copy(indices, indicesStart, copy, 0, indicesLength);
            foreach (int ix in copy)
                if (ix + baseVertex < 0 || ix + baseVertex >= _vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indicesLength + ", VertexCount: " + _vertices.Length);
                    return;
                }
                else if (indexFormat == IndexFormat.UInt16 && ix + baseVertex > 65535)
                {
                    Debug.LogError("Failed setting triangles. Index buffer format is UInt16 and indices reference vertices beyond 65535.");
                    return;
                }
            var s = new Sub { indices = copy, topology = topology, baseVertex = baseVertex };
            var list = new List<Sub>(_subs);
            list[submesh] = s;
            _subs = list;
            if (calculateBounds) RecalculateBounds();
        }

        /// <summary>
        /// The index count is ignored in this stub and no index buffer is sized; only the format is
        /// stored, unlike Unity, which allocates the buffer.
        /// </summary>
        public void SetIndexBufferParams(int indexCount, IndexFormat format) => indexFormat = format;

        private Sub SubAt(int submesh)
        {
            if (submesh < 0 || submesh >= _subs.Count) throw new IndexOutOfRangeException("Specified sub mesh is out of range. Must be greater or equal to 0 and less than subMeshCount.");
            return _subs[submesh];
        }
        public int[] GetIndices(int submesh, bool applyBaseVertex = true)
        {
            var s = SubAt(submesh);
            var r = (int[])s.indices.Clone();
            if (applyBaseVertex && s.baseVertex != 0) for (int i = 0; i < r.Length; i++) r[i] += s.baseVertex;
            return r;
        }
        public int[] GetTriangles(int submesh, bool applyBaseVertex = true)
        {
            var s = SubAt(submesh);
            var ix = GetIndices(submesh, applyBaseVertex);
            if (s.topology == MeshTopology.Triangles) return ix;
            if (s.topology != MeshTopology.Quads) return new int[0];
            var r = new int[ix.Length / 4 * 6];
            for (int q = 0, k = 0; q + 3 < ix.Length; q += 4)
            {
                r[k++] = ix[q]; r[k++] = ix[q + 1]; r[k++] = ix[q + 2];
                r[k++] = ix[q]; r[k++] = ix[q + 2]; r[k++] = ix[q + 3];
            }
            return r;
        }

        public SubMeshDescriptor GetSubMesh(int index)
        {
            var s = SubAt(index);
            int start = 0;
            for (int i = 0; i < index; i++) start += _subs[i].indices.Length;
            var d = new SubMeshDescriptor(start, s.indices.Length, s.topology) { baseVertex = s.baseVertex };
            if (s.indices.Length > 0)
            {
                int min = int.MaxValue, max = int.MinValue;
                foreach (int ix in s.indices) { min = Math.Min(min, ix); max = Math.Max(max, ix); }
                d.firstVertex = min + s.baseVertex;
                d.vertexCount = max - min + 1;
                d.bounds = BoundsOf(s.indices, s.baseVertex);
            }
            return d;
        }

        private Bounds BoundsOf(IEnumerable<int> idx, int baseVertex)
        {
            bool any = false;
            Vector3 mn = default, mx = default;
            foreach (int i in idx)
            {
                var v = _vertices[i + baseVertex];
                if (!any) { mn = mx = v; any = true; continue; }
                mn = new Vector3(Math.Min(mn.x, v.x), Math.Min(mn.y, v.y), Math.Min(mn.z, v.z));
                mx = new Vector3(Math.Max(mx.x, v.x), Math.Max(mx.y, v.y), Math.Max(mx.z, v.z));
            }
            return any ? new Bounds((mn + mx) * 0.5f, mx - mn) : new Bounds(Vector3.zero, Vector3.zero);
        }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored here: every vertex channel is dropped either way, whereas
        /// Unity keeps the attribute layout when it is true.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _tangents = new Vector4[0];
            for (int i = 0; i < _uvs.Length; i++) _uvs[i] = null;
            _subs = new List<Sub> { new Sub() };
            _bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            var all = new int[_vertices.Length];
            for (int i = 0; i < all.Length; i++) all[i] = i;
            _bounds = BoundsOf(all, 0);
        }

        internal IEnumerable<(int, int, int)> Tris()
        {
            for (int s = 0; s < _subs.Count; s++)
            {
                var sub = _subs[s];
                var t = sub.topology == MeshTopology.Triangles && sub.baseVertex == 0 ? sub.indices : GetTriangles(s);
                for (int i = 0; i + 2 < t.Length; i += 3) yield return (t[i], t[i + 1], t[i + 2]);
            }
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            foreach (var (a, b, c) in Tris())
            {
                var f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        public void RecalculateTangents()
        {
            int cnt = _vertices.Length;
            var uv = _uvs[0] != null && _uvs[0].Length == cnt ? _uvs[0] : new Vector2[cnt];
            var nrm = _normals.Length == cnt ? _normals : new Vector3[cnt];
            var t1 = new Vector3[cnt];
            var t2 = new Vector3[cnt];
            foreach (var (a, b, c) in Tris())
            {
                Vector3 e1 = _vertices[b] - _vertices[a], e2 = _vertices[c] - _vertices[a];
                float s1 = uv[b].x - uv[a].x, s2 = uv[c].x - uv[a].x, q1 = uv[b].y - uv[a].y, q2 = uv[c].y - uv[a].y;
                float det = s1 * q2 - s2 * q1;
                if (Math.Abs(det) < 1e-20f) continue;
                float r = 1f / det;
                var sdir = (e1 * q2 - e2 * q1) * r;
                var tdir = (e2 * s1 - e1 * s2) * r;
                t1[a] += sdir; t1[b] += sdir; t1[c] += sdir;
                t2[a] += tdir; t2[b] += tdir; t2[c] += tdir;
            }
            var res = new Vector4[cnt];
            for (int i = 0; i < cnt; i++)
            {
                var nv = nrm[i];
                var t = (t1[i] - nv * Vector3.Dot(nv, t1[i])).normalized;
                if (Vector3.Dot(t, t) < 0.5f)
                {
                    var axis = Math.Abs(nv.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0);
                    t = (axis - nv * Vector3.Dot(nv, axis)).normalized;
                    if (Vector3.Dot(t, t) < 0.5f) t = new Vector3(1, 0, 0);
                }
                float w = Vector3.Dot(Vector3.Cross(nv, t), t2[i]) < 0f ? -1f : 1f;
                res[i] = new Vector4(t.x, t.y, t.z, w);
            }
            _tangents = res;
        }

        internal override Object InstantiateSelf() => Copy();
        internal Mesh Copy()
        {
            var m = new Mesh
            {
                name = name, indexFormat = indexFormat, _vertices = _vertices, _normals = _normals, _tangents = _tangents,
                _subs = new List<Sub>(_subs), _bounds = _bounds
            };
            Array.Copy(_uvs, m._uvs, _uvs.Length);
            return m;
        }
    }
}
