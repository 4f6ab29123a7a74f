// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer),
// MeshFilter and Mesh: they keep their materials and settings; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Renderers keep their materials, property blocks and bounds in memory. As in Unity, reading
    /// material or materials gives the renderer its own copies named with " (Instance)", and bounds
    /// come from the mesh or sprite box.
    /// </summary>
    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Visible here means enabled on an active object, whereas Unity's isVisible means that
        /// some camera would draw the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        Material[] m_Materials = new Material[0];
        bool[] m_Instanced = new bool[0];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) sharedMaterials = new[] { value }; else { m_Materials[0] = value; m_Instanced[0] = false; } }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = new bool[m_Materials.Length]; }
        }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { Instance(0); return sharedMaterial; }
            set { sharedMaterial = value; if (m_Instanced.Length > 0) m_Instanced[0] = true; }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return sharedMaterials; }
            set { sharedMaterials = value; for (int i = 0; i < m_Instanced.Length; i++) m_Instanced[i] = true; }
        }

        void Instance(int i)
        {
            if (i >= m_Materials.Length || m_Instanced[i] || m_Materials[i] == null) return;
            var copy = new Material(m_Materials[i]);
            copy.name = m_Materials[i].name + " (Instance)";
            m_Materials[i] = copy;
            m_Instanced[i] = true;
        }

        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block = properties == null ? null : new MaterialPropertyBlock();
            if (properties != null) foreach (var kv in properties.m_Props.values) m_Block.m_Props.values[kv.Key] = kv.Value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (m_Block != null) foreach (var kv in m_Block.m_Props.values) dest.m_Props.values[kv.Key] = kv.Value;
        }

        // World-space box of what is drawn: the mesh or sprite through the transform, else the position.
        public Bounds bounds
        {
            get
            {
                var local = LocalBounds();
                return local.HasValue ? BoundsUtil.ToWorld(transform, local.Value) : new Bounds(transform.position, Vector3.zero);
            }
        }

        internal virtual Bounds? LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : null;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds? LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : null; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        internal override Bounds? LocalBounds()
        {
            if (sprite == null) return null;
            float ppu = sprite.pixelsPerUnit, w = sprite.rect.width, h = sprite.rect.height;
            var centre = new Vector3((w / 2f - sprite.pivot.x) / ppu, (h / 2f - sprite.pivot.y) / ppu, 0f);
            return new Bounds(centre, new Vector3(w / ppu, h / ppu, 0f));
        }
    }

    internal static class BoundsUtil
    {
        // The same bits (a box set again is the same box).
        internal static bool Same(Bounds a, Bounds b) { return Transform.Same(a.center, b.center) && Transform.Same(a.extents, b.extents); }

        // The axis-aligned world box around a local box carried through a transform.
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 min = Vector3.zero, max = Vector3.zero;
            Vector3 center = local.center, extents = local.extents;
            for (int i = 0; i < 8; i++)
            {
                var c = center + Vector3.Scale(extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                var w = t.TransformPoint(c);
                min = i == 0 ? w : Vector3.Min(min, w);
                max = i == 0 ? w : Vector3.Max(max, w);
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }
    }
}
