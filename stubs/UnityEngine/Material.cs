// Stand-in for Unity's Shader, Material and MaterialPropertyBlock: they keep the shader name and the
// property values set on them; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();

        // No GPU to refuse one: every shader runs on the stand-in renderer.
        public bool isSupported { get { return true; } }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Unity returns null for a shader that is not in the build; this stub makes and keeps
            // a shader for any name that is not empty.
            if (!s_Shaders.TryGetValue(name, out var s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id))
            {
                id = s_Names.Count;
                s_Names.Add(name);
                s_Ids[name] = id;
            }
            return id;
        }

        internal static string IdToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "#" + id; }
    }

    // Property values by name, shared by Material and MaterialPropertyBlock.
    internal class ShaderProperties
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Set(string name, object value) { values[name] = value; }
        internal bool Has(string name) { return values.ContainsKey(name); }
        internal float GetFloat(string name) { return values.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        internal Color GetColor(string name)
        {
            if (!values.TryGetValue(name, out var v)) return default;
            if (v is Vector4 w) return new Color(w.x, w.y, w.z, w.w);
            return v is Color c ? c : default;
        }
        internal Texture GetTexture(string name) { return values.TryGetValue(name, out var v) ? v as Texture : null; }
    }

    public class Material : Object
    {
        internal ShaderProperties m_Props = new ShaderProperties();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.m_Props.values) m_Props.values[kv.Key] = kv.Value;
            m_Keywords.UnionWith(source.m_Keywords);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return m_Props.GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// True only for a property that was set on this material; Unity instead asks whether the
        /// shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(string name) { return m_Props.Has(name); }

        public void SetColor(string name, Color value) { m_Props.Set(name, value); }
        public Color GetColor(string name) { return m_Props.GetColor(name); }

        public void SetFloat(string name, float value) { m_Props.Set(name, value); }
        public float GetFloat(string name) { return m_Props.GetFloat(name); }

        public void SetVector(string name, Vector4 value) { m_Props.Set(name, value); }

        public void SetTexture(string name, Texture value) { m_Props.Set(name, value); }

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }

        // Readies a pass for GL drawing; the stand-in draws nothing, so a pass of a shader is always ready.
        public bool SetPass(int pass) { return shader != null && pass >= 0; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal ShaderProperties m_Props = new ShaderProperties();

        public void Clear() { m_Props.values.Clear(); }
        public void SetColor(string name, Color value) { m_Props.Set(name, value); }
        public void SetFloat(string name, float value) { m_Props.Set(name, value); }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public void SetInt(string name, int value) { m_Props.Set(name, (float)value); }
        public void SetTexture(string name, Texture value) { m_Props.Set(name, value); }
    }
}
