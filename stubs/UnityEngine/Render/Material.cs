// Stand-in for the Unity engine: Material as a property bag, and Shader with the property names it declares.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal readonly HashSet<string> properties = new HashSet<string>();
        internal string mainColor = "_Color", mainTexture = "_MainTex";

        private Shader(string shaderName)
        {
            name = shaderName;
            string[] props;
            if (shaderName.StartsWith("HDRP/LayeredLit"))
            {
                var l = new List<string> { "_LayerCount", "_LayerMaskMap", "_BaseColor", "_BaseColorMap" };
                for (int i = 0; i < 4; i++)
                    foreach (var p in new[] { "_BaseColor", "_BaseColorMap", "_NormalMap", "_MaskMap", "_Metallic", "_Smoothness" }) l.Add(p + i);
                props = l.ToArray();
                mainColor = "_BaseColor0"; mainTexture = "_BaseColorMap0";
            }
            else if (shaderName.StartsWith("HDRP/Unlit"))
            {
                props = new[] { "_UnlitColor", "_UnlitColorMap", "_EmissiveColor", "_EmissiveColorMap", "_AlphaCutoff" };
                mainColor = "_UnlitColor"; mainTexture = "_UnlitColorMap";
            }
            else if (shaderName.StartsWith("HDRP/"))
            {
                props = new[] { "_BaseColor", "_BaseColorMap", "_NormalMap", "_NormalScale", "_MaskMap", "_Metallic", "_Smoothness", "_UVBase", "_EmissiveColor", "_EmissiveColorMap", "_EmissiveIntensity", "_Ior", "_AlphaCutoff", "_SurfaceType", "_BlendMode", "_DoubleSidedEnable" };
                mainColor = "_BaseColor"; mainTexture = "_BaseColorMap";
            }
            else if (shaderName.StartsWith("Universal Render Pipeline/"))
            {
                props = new[] { "_BaseColor", "_BaseMap", "_BumpMap", "_BumpScale", "_Metallic", "_Smoothness", "_OcclusionMap", "_EmissionColor", "_EmissionMap", "_Cutoff", "_Surface" };
                mainColor = "_BaseColor"; mainTexture = "_BaseMap";
            }
            else props = new[] { "_Color", "_MainTex", "_BumpMap", "_BumpScale", "_Glossiness", "_Metallic", "_EmissionColor", "_EmissionMap", "_Cutoff" };
            properties.UnionWith(props);
        }

        /// <summary>
        /// Any non-null name gives a shader here, created and cached on first request, whereas
        /// Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (found)
            {
                if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader(name);
                return s;
            }
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector4> _st = new Dictionary<string, Vector4>();
        internal object owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _st = new Dictionary<string, Vector4>(source._st);
        }

        internal override Object InstantiateSelf() => new Material(this);
        public Shader shader { get; set; }
        private string MainColorName => shader?.mainColor ?? "_Color";
        private string MainTexName => shader?.mainTexture ?? "_MainTex";
        public Color color { get => GetColor(MainColorName); set => SetColor(MainColorName, value); }
        public Texture mainTexture { get => GetTexture(MainTexName); set => SetTexture(MainTexName, value); }

        /// <summary>
        /// A name counts as a property here if the shader declares it or if any Set call has stored
        /// a value under it, while Unity's check goes by the shader's properties alone.
        /// </summary>
        public bool HasProperty(string name) =>
            (shader != null && shader.properties.Contains(name)) || _colors.ContainsKey(name) || _floats.ContainsKey(name) ||
            _textures.ContainsKey(name) || _st.ContainsKey(name);

        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name)
        {
            if (_colors.TryGetValue(name, out var c)) return c;
            return name == MainColorName && HasProperty(name) ? Color.white : new Color(0, 0, 0, 0);
        }
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var t) ? t : null;
        private Vector4 ST(string name) => _st.TryGetValue(name, out var v) ? v : new Vector4(1, 1, 0, 0);
        public void SetTextureScale(string name, Vector2 value) { var v = ST(name); _st[name] = new Vector4(value.x, value.y, v.z, v.w); }
        public void SetTextureOffset(string name, Vector2 value) { var v = ST(name); _st[name] = new Vector4(v.x, v.y, value.x, value.y); }
    }
}
