// Stand-in for the post-processing stack's effect renderers (UnityEngine.Rendering.PostProcessing):
// the renderer base classes, the render context and the property sheets they draw with. Blits copy
// pixels between textures; shaders are not run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true) { }
    }

    public abstract class PostProcessEffectRenderer
    {
        public virtual void Init() { }
        public abstract void Render(PostProcessRenderContext context);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }
    }

    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; } = new MaterialPropertyBlock();
    }

    public sealed class PropertySheetFactory
    {
        readonly Dictionary<Shader, PropertySheet> m_Sheets = new Dictionary<Shader, PropertySheet>();

        // One sheet per shader, made on first use.
        public PropertySheet Get(Shader shader)
        {
            if (!m_Sheets.TryGetValue(shader, out var sheet))
                m_Sheets[shader] = sheet = new PropertySheet();
            return sheet;
        }
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public RenderTextureFormat sourceFormat { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public PropertySheetFactory propertySheets { get; set; }
    }

    public static class RuntimeUtilities
    {
        // Draws the source through the sheet's shader pass; here the pixels are copied.
        public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false)
        {
            cmd.Blit(source, destination);
        }
    }
}
