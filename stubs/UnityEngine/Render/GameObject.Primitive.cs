// Stand-in for the Unity engine: GameObject.CreatePrimitive with built meshes, colliders and a default material.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject
    {
        private static readonly Dictionary<PrimitiveType, Mesh> primitiveMeshes = new Dictionary<PrimitiveType, Mesh>();
        private static Material defaultMaterial;

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            if (!primitiveMeshes.TryGetValue(type, out var mesh) || mesh == null) primitiveMeshes[type] = mesh = BuildPrimitive(type);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            // The default material here is always built from the Standard shader, whereas Unity
            // gives a primitive the active render pipeline's default material, which under URP or
            // HDRP uses another shader.
            if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial;
            switch (type)
            {
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                default: go.AddComponent<MeshCollider>().sharedMesh = mesh; break;
            }
            return go;
        }

        private sealed class MeshBuild
        {
            public readonly List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
            public readonly List<Vector2> uv = new List<Vector2>();
            public readonly List<int> t = new List<int>();
            public int Add(Vector3 p, Vector3 nr, Vector2 u) { v.Add(p); n.Add(nr); uv.Add(u); return v.Count - 1; }
            public void Tri(int a, int b, int c)
            {
                var f = Vector3.Cross(v[b] - v[a], v[c] - v[a]);
                if (Vector3.Dot(f, n[a] + n[b] + n[c]) < 0f) (b, c) = (c, b);
                t.Add(a); t.Add(b); t.Add(c);
            }
            public void Quad(int a, int b, int c, int d) { Tri(a, b, c); Tri(a, c, d); }
            public void Grid(Vector3 origin, Vector3 du, Vector3 dv, Vector3 nr, int cells)
            {
                int s = v.Count;
                for (int j = 0; j <= cells; j++)
                    for (int i = 0; i <= cells; i++)
                        Add(origin + du * ((float)i / cells) + dv * ((float)j / cells), nr, new Vector2((float)i / cells, (float)j / cells));
                for (int j = 0; j < cells; j++)
                    for (int i = 0; i < cells; i++)
                    {
                        int a = s + j * (cells + 1) + i;
                        Quad(a, a + 1, a + cells + 2, a + cells + 1);
                    }
            }
            public void Revolve(List<(float r, float y, float nr, float ny)> profile, int slices)
            {
                int s = v.Count;
                for (int p = 0; p < profile.Count; p++)
                    for (int i = 0; i <= slices; i++)
                    {
                        double a = 2 * Math.PI * i / slices;
                        float cx = (float)Math.Cos(a), sz = (float)Math.Sin(a);
                        var (r, y, nr, ny) = profile[p];
                        Add(new Vector3(r * cx, y, r * sz), new Vector3(nr * cx, ny, nr * sz).normalized, new Vector2((float)i / slices, (float)p / (profile.Count - 1)));
                    }
                for (int p = 0; p + 1 < profile.Count; p++)
                    for (int i = 0; i < slices; i++)
                    {
                        int a = s + p * (slices + 1) + i, b = a + slices + 1;
                        Quad(a, a + 1, b + 1, b);
                    }
            }
        }

        private static Mesh BuildPrimitive(PrimitiveType type)
        {
            var m = new MeshBuild();
            var prof = new List<(float, float, float, float)>();
            void Hemi(float yOff, int from, int to, int rings)
            {
                for (int k = from; k <= to; k++)
                {
                    double phi = -Math.PI / 2 + Math.PI * k / rings;
                    float c = (float)Math.Cos(phi), s = (float)Math.Sin(phi);
                    prof.Add((0.5f * c, 0.5f * s + yOff, c, s));
                }
            }
            switch (type)
            {
                case PrimitiveType.Cube:
                    for (int i = 0; i < 3; i++)
                        for (int sgn = -1; sgn <= 1; sgn += 2)
                        {
                            Vector3 nrm = Collider.Axis(i) * sgn, u = Collider.Axis((i + 1) % 3), w = Collider.Axis((i + 2) % 3);
                            m.Grid(nrm * 0.5f - u * 0.5f - w * 0.5f, u, w, nrm, 1);
                        }
                    break;
                // Sphere, capsule and cylinder meshes are made here by revolving a profile, so
                // their vertex counts and layout differ from Unity's built-in primitive meshes;
                // only the cube's 24 vertices and the plane's 11 by 11 grid match in count.
                case PrimitiveType.Sphere: Hemi(0f, 0, 16, 16); m.Revolve(prof, 24); break;
                case PrimitiveType.Capsule: Hemi(-0.5f, 0, 8, 16); Hemi(0.5f, 8, 16, 16); m.Revolve(prof, 24); break;
                case PrimitiveType.Cylinder:
                    prof.AddRange(new[] { (0f, -1f, 0f, -1f), (0.5f, -1f, 0f, -1f), (0.5f, -1f, 1f, 0f), (0.5f, 1f, 1f, 0f), (0.5f, 1f, 0f, 1f), (0f, 1f, 0f, 1f) });
                    m.Revolve(prof, 20);
                    break;
                case PrimitiveType.Plane: m.Grid(new Vector3(5, 0, -5), new Vector3(-10, 0, 0), new Vector3(0, 0, 10), new Vector3(0, 1, 0), 10); break;
                default: m.Grid(new Vector3(-0.5f, -0.5f, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, -1), 1); break;
            }
            var mesh = new Mesh { name = type.ToString() };
            mesh.SetVertices(m.v);
            mesh.SetNormals(m.n);
            mesh.SetUVs(0, m.uv);
            mesh.SetTriangles(m.t, 0);
            mesh.RecalculateTangents();
            return mesh;
        }
    }
}
