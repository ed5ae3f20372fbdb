// Stand-in for the Unity engine: MeshFilter, Renderer, MeshRenderer and LineRenderer.
using System;

namespace UnityEngine
{
    internal static class RenderUtil
    {
        public static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public static Vector3 Point(Matrix4x4 m, Vector3 p) => (Vector3)(m * new Vector4(p.x, p.y, p.z, 1f));
        public static Vector3 Dir(Matrix4x4 m, Vector3 d) => (Vector3)(m * new Vector4(d.x, d.y, d.z, 0f));
        public static Bounds Transform(Bounds b, Matrix4x4 m)
        {
            Vector4 c0 = m.GetColumn(0), c1 = m.GetColumn(1), c2 = m.GetColumn(2);
            Vector3 e = b.extents;
            var ext = new Vector3(
                Math.Abs(c0.x) * e.x + Math.Abs(c1.x) * e.y + Math.Abs(c2.x) * e.z,
                Math.Abs(c0.y) * e.x + Math.Abs(c1.y) * e.y + Math.Abs(c2.y) * e.z,
                Math.Abs(c0.z) * e.x + Math.Abs(c1.z) * e.y + Math.Abs(c2.z) * e.z);
            return new Bounds(Point(m, b.center), ext * 2f);
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _shared;
        public Mesh sharedMesh { get => _shared; set => _shared = value; }
        public Mesh mesh
        {
            get
            {
                if (_shared != null && ReferenceEquals(_shared.owner, this)) return _shared;
                var m = _shared != null ? _shared.Copy() : new Mesh();
                if (_shared != null) m.name = _shared.name + " Instance";
                m.owner = this;
                _shared = m;
                return m;
            }
            set => _shared = value;
        }
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                var a = (Material[])_materials.Clone();
                if (a.Length == 0) a = new Material[1];
                a[0] = value;
                _materials = a;
            }
        }
        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set => _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material material
        {
            get
            {
                if (_materials.Length == 0) return null;
                Own(0);
                return _materials[0];
            }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++) Own(i);
                return (Material[])_materials.Clone();
            }
            set => sharedMaterials = value;
        }
        private void Own(int i)
        {
            var m = _materials[i];
            if (m == null || ReferenceEquals(m.owner, this)) return;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            copy.owner = this;
            var a = (Material[])_materials.Clone();
            a[i] = copy;
            _materials = a;
        }

        public virtual Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return RenderUtil.Transform(mesh.bounds, transform.localToWorldMatrix);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public int positionCount
        {
            get => _positions.Length;
            set
            {
                var a = (Vector3[])_positions.Clone();
                Array.Resize(ref a, Math.Max(0, value));
                _positions = a;
            }
        }
        public void SetPositions(Vector3[] positions)
        {
            var a = (Vector3[])_positions.Clone();
            Array.Copy(positions, a, Math.Min(positions.Length, a.Length));
            _positions = a;
        }
        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 P(Vector3 p) => useWorldSpace ? p : transform.TransformPoint(p);
                Vector3 mn = P(_positions[0]), mx = mn;
                foreach (var p in _positions) { mn = RenderUtil.Min(mn, P(p)); mx = RenderUtil.Max(mx, P(p)); }
                float w = Math.Max(startWidth, endWidth) * widthMultiplier;
                return new Bounds((mn + mx) * 0.5f, mx - mn + new Vector3(w, w, w));
            }
        }
    }
}
