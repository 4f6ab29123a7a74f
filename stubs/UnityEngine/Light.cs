// Stand-in for Unity's lights and lighting settings (Light, LightmapSettings, LightProbes,
// RenderSettings, QualitySettings): the values set are kept; nothing is lit.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Only Point is defined; Unity's LightType also has Spot (0), Directional (1) and area types,
    /// which a Light here cannot be given.
    /// </summary>
    public enum LightType { Point = 2 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
    }

    public sealed class LightProbes : Object
    {
        // Probe tetrahedra are a lighting bake; there is nothing to build here.
        public static void TetrahedralizeAsync() { }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.NonDirectional;
        public static LightProbes lightProbes { get; set; }
    }

    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static DefaultReflectionMode defaultReflectionMode { get; set; } = DefaultReflectionMode.Skybox;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }
}
